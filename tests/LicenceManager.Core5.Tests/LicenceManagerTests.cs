using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DicomObjects;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace LicenceManager.Core5.Tests
{
	// Runs the forms shown under Xvfb, as root (the administrator under Mono), on a licence folder of its own.
	public class LicenceManagerTests : IDisposable
	{
		/// <summary>
		/// xUnit builds a new instance for each test, so every test gets a fresh random folder.
		/// </summary>
		private readonly string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
		private readonly string logFile = Path.Combine(Environment.CurrentDirectory, "DicomObjects.log");
		/// <summary>
		/// Dispose stops these timers; otherwise a timer from one test would keep handling the
		/// forms of later tests.
		/// </summary>
		private readonly List<Timer> timers = new List<Timer>();
		private readonly List<string> messages = new List<string>();

		public LicenceManagerTests()
		{
			Directory.CreateDirectory(folder);
			// Set before any form opens, so listing and deleting licences use this folder and not
			// the shared application data one.
			Environment.SetEnvironmentVariable("DICOMOBJECTS_LICENCE_DIR", folder);
			// Removes the previous test's log so its lines cannot satisfy a Contains check; a
			// missing file is not an error.
			File.Delete(logFile);
		}

		public void Dispose()
		{
			timers.ForEach(t => t.Dispose());
			// ToList takes a copy because disposing a form removes it from OpenForms during
			// enumeration.
			foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
				form.Dispose();
			Directory.Delete(folder, true);
		}

		private string AddLicence(string type, DateTime expiry)
		{
			string file = Path.Combine(folder, type + ".lic");
			File.WriteAllLines(file, new[] { type, expiry.ToString("yyyy-MM-dd") });
			return file;
		}

		// From now on, every form of that type that opens is handed to handle, on this thread's message loop.
		private void WhenOpen(string typeName, Action<Form> handle)
		{
			Timer timer = new Timer { Interval = 100 };
			timer.Tick += (sender, e) =>
			{
				// The Visible filter skips forms that are not shown. The timer keeps running, so
				// any form still open on the next tick is handled again.
				foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == typeName && f.Visible).ToList())
					handle(form);
			};
			timers.Add(timer);
			timer.Start();
		}

		// Mono's message box keeps its text in a private field.
		private void AnswerMessageBoxes(DialogResult answer)
		{
			WhenOpen("MessageBoxForm", box =>
			{
				messages.Add((string)box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box));
				// Setting DialogResult closes the modal box, which lets the button handler that
				// showed it continue.
				box.DialogResult = answer;
			});
		}

		/// <summary>
		/// Searches nested containers; Single throws unless exactly one control has that name.
		/// </summary>
		private static T Find<T>(Control parent, string name) where T : Control => (T)parent.Controls.Find(name, true).Single();

		private MainForm ShowMainForm()
		{
			MainForm form = new MainForm();
			form.Show();
			return form;
		}

		private static List<ListViewItem> Rows(MainForm form) => Find<ListView>(form, "licenseList").Items.Cast<ListViewItem>().ToList();

		[Fact]
		public void StartListsInstalledLicences()
		{
			string valid = AddLicence("Full", DateTime.Today.AddYears(1));
			string expired = AddLicence("Viewer", DateTime.Today.AddDays(-1));

			MainForm form = ShowMainForm();

			// Sorting by type removes any dependence on the order Directory.GetFiles returns.
			List<ListViewItem> rows = Rows(form).OrderBy(r => r.Text).ToList();
			Assert.Equal(2, rows.Count);
			// The columns are the type, the expiry in long date format, and the path of the
			// licence file.
			Assert.Equal(new[] { "Full", DateTime.Today.AddYears(1).ToString("D"), valid }, rows[0].SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text));
			Assert.Equal(new[] { "Viewer", DateTime.Today.AddDays(-1).ToString("D"), expired }, rows[1].SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text));
			// Green for a licence that runs for another year, red for one that expired yesterday.
			Assert.Equal(Color.Green, rows[0].ForeColor);
			Assert.Equal(Color.Red, rows[1].ForeColor);
			Assert.EndsWith("(Assembly version " + DicomGlobal.FileVersion + ")", form.Text);
			Assert.Equal("MachineID = " + DicomLicence.MachineId, Find<Label>(form, "machineID").Text);
			Assert.Contains("MachineID " + DicomLicence.MachineId + " worked out from machine name " + Environment.MachineName, File.ReadAllText(logFile));
		}

		[Fact]
		public void GetNewLicenceOpensDialogAndRefillsList()
		{
			MainForm form = ShowMainForm();
			Assert.Empty(Rows(form));
			LicenceDialog opened = null;
			// Adds a licence while the dialog is open, so the row seen afterwards proves the list
			// was reloaded after the dialog closed.
			WhenOpen("LicenceDialog", dialog =>
			{
				opened = (LicenceDialog)dialog;
				AddLicence("Full", DateTime.Today.AddYears(1));
				dialog.Close();
			});

			Find<Button>(form, "GetLicenseBTN").PerformClick();

			Assert.NotNull(opened.Icon);
			Assert.NotNull(Find<PictureBox>(opened, "pictureBox1").Image);
			Assert.Equal("Full", Rows(form).Single().Text);
		}

		[Theory]
		[InlineData(DialogResult.Yes)]
		[InlineData(DialogResult.No)]
		public void DeleteSelectedLicenceOnlyWhenConfirmed(DialogResult answer)
		{
			string kept = AddLicence("Full", DateTime.Today.AddYears(1));
			string selected = AddLicence("Viewer", DateTime.Today.AddYears(1));
			MainForm form = ShowMainForm();
			Rows(form).Single(r => r.Text == "Viewer").Selected = true;
			AnswerMessageBoxes(answer);

			Find<Button>(form, "DeleteSelectedBTN").PerformClick();

			// Exactly one confirmation is shown, whichever answer is given.
			Assert.Equal(new[] { "Are you really sure?" }, messages);
			bool deleted = answer == DialogResult.Yes;
			Assert.Equal(!deleted, File.Exists(selected));
			Assert.True(File.Exists(kept));
			Assert.Equal(deleted ? new[] { "Full" } : new[] { "Full", "Viewer" }, Rows(form).Select(r => r.Text).OrderBy(t => t));
			// The log line carries the machine ID and the assembly file version that Deactivate
			// received.
			Assert.Equal(deleted, File.ReadAllText(logFile).Contains("Deactivated Viewer licence " + selected + " on machine " + DicomLicence.MachineId + ", version " + DicomGlobal.FileVersion));
		}

		[Fact]
		public void DeActivateAllLicencesRemovesEveryLicence()
		{
			AddLicence("Full", DateTime.Today.AddYears(1));
			AddLicence("Viewer", DateTime.Today.AddDays(-1));
			MainForm form = ShowMainForm();

			Find<Button>(form, "DeActivateAllLicenseBTN").PerformClick();

			Assert.Empty(Directory.GetFiles(folder));
			Assert.Empty(Rows(form));
		}

		private LicenceDialog ShowLicenceDialog()
		{
			LicenceDialog dialog = new LicenceDialog();
			dialog.Show();
			// Answering OK dismisses each warning or error box shown during a click, so
			// PerformClick can return.
			AnswerMessageBoxes(DialogResult.OK);
			return dialog;
		}

		[Fact]
		public void OnLineActivationNeedsAllFieldsAndIsRefused()
		{
			LicenceDialog dialog = ShowLicenceDialog();
			dialog.AuthorisationString.Text = "KEY";
			dialog.CustomerInfo1.Text = "Site";

			dialog.ActivateOnLine.PerformClick();
			// With Customer Info 2 empty, a single warning appears and the dialog stays open.
			Assert.Equal(new[] { "Please enter Licence Key, Customer Info 1 and 2" }, messages);
			Assert.True(dialog.Visible);

			dialog.CustomerInfo2.Text = "Contact";
			dialog.ActivateOnLine.PerformClick();
			Assert.StartsWith("Error activating licence Online - Activation refused", messages.Last());
			Assert.False(dialog.Visible);
		}

		[Fact]
		public void OffLineActivationNeedsKeyAndTokenAndIsRefused()
		{
			LicenceDialog dialog = ShowLicenceDialog();
			dialog.ActivationTabs.SelectedTab = dialog.OffLine;
			Assert.Equal(DicomLicence.MachineId, dialog.MachineID.Text);
			dialog.licenceKeyText.Text = "KEY";

			dialog.ActivateOffLine.PerformClick();
			dialog.licenceKeyText.Text = "";
			dialog.LicenseToken.Text = "TOKEN";
			dialog.ActivateOffLine.PerformClick();
			// A key without a token and a token without a key each give the same warning.
			Assert.Equal(new[] { "Please enter Licence Key and Licence Token", "Please enter Licence Key and Licence Token" }, messages);
			Assert.True(dialog.Visible);

			dialog.licenceKeyText.Text = "KEY";
			dialog.ActivateOffLine.PerformClick();
			Assert.StartsWith("Error activating licence Offline - Activation refused", messages.Last());
			Assert.False(dialog.Visible);
		}
	}
}
