// Stand-in for the DicomObjects library, which is not used here: see README.md.
using System;
using System.Diagnostics;
using System.IO;
using Microsoft.Win32;

namespace DicomObjects
{
	public static class DicomGlobal
	{
		public enum Tracing { All }

		private const string RegistryKey = @"Software\DicomObjects";
		private static string logFile;

		public static string FileVersion => FileVersionInfo.GetVersionInfo(typeof(DicomGlobal).Assembly.Location).FileVersion;

		public static void SetRegWord(string name, int value)
		{
			using (RegistryKey key = Registry.CurrentUser.CreateSubKey(RegistryKey))
				key.SetValue(name, value, RegistryValueKind.DWord);
		}

		internal static int GetRegWord(string name)
		{
			using (RegistryKey key = Registry.CurrentUser.OpenSubKey(RegistryKey))
				return key?.GetValue(name) is int value ? value : 0;
		}

		public static void LogToFile(string directory, Tracing level)
		{
			logFile = Path.Combine(directory, "DicomObjects.log");
		}

		internal static void Log(string message)
		{
			if (logFile != null)
				File.AppendAllText(logFile, DateTime.Now.ToString("s") + " " + message + Environment.NewLine);
		}
	}
}
