// Stand-in for the DicomObjects library, which is not used here: see README.md.
// Installed licences are *.lic files (first line the type, second the expiry as yyyy-MM-dd) in
// the folder named by DICOMOBJECTS_LICENCE_DIR, else DicomObjects under the common application
// data folder. Activation stands in for the licence server, so it always refuses.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace DicomObjects
{
	public class DicomLicence
	{
		public string Type { get; private set; }
		public DateTime Expiry { get; private set; }
		public string Source { get; private set; }

		public static string MachineId
		{
			get
			{
				string name = Environment.MachineName;
				using (SHA256 sha = SHA256.Create())
				{
					string id = BitConverter.ToString(sha.ComputeHash(Encoding.UTF8.GetBytes(name)), 0, 4).Replace("-", "");
					if (DicomGlobal.GetRegWord("LogMachineIDInfo") == 1)
						DicomGlobal.Log("MachineID " + id + " worked out from machine name " + name);
					return id;
				}
			}
		}

		public static IEnumerable<DicomLicence> InstalledLicences
		{
			get
			{
				string folder = Environment.GetEnvironmentVariable("DICOMOBJECTS_LICENCE_DIR")
					?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "DicomObjects");
				List<DicomLicence> licences = new List<DicomLicence>();
				if (Directory.Exists(folder))
				{
					foreach (string file in Directory.GetFiles(folder, "*.lic"))
					{
						string[] lines = File.ReadAllLines(file);
						licences.Add(new DicomLicence { Type = lines[0], Expiry = DateTime.ParseExact(lines[1], "yyyy-MM-dd", CultureInfo.InvariantCulture), Source = file });
					}
				}
				return licences;
			}
		}

		public void Deactivate(string machineId, string version)
		{
			File.Delete(Source);
			DicomGlobal.Log("Deactivated " + Type + " licence " + Source + " on machine " + machineId + ", version " + version);
		}

		public static void DeactivateAll(string machineId, string version)
		{
			foreach (DicomLicence licence in InstalledLicences)
				licence.Deactivate(machineId, version);
		}

		public static DicomLicence ActivateOnLine(string licenceKey, string customerInfo1, string customerInfo2, out string message)
		{
			throw new InvalidOperationException("Activation refused: the licence server is not available to this stand-in");
		}

		public static DicomLicence ActivateOffLine(string licenceKey, string licenceToken, out string message)
		{
			throw new InvalidOperationException("Activation refused: this stand-in cannot verify a licence token");
		}
	}
}
