/*
 * Shows the licences installed on this machine in a list, and lets an administrator get a new one,
 * deactivate the selected one or deactivate all of them. Load stops the app at once unless the
 * user holds the Administrator role. Otherwise it turns on logging and fills the list. FillBox is
 * the only refresh path: it rebuilds the list from DicomLicence.InstalledLicences, and each button
 * handler calls it after its action. Each row keeps its DicomLicence in Tag, and the delete
 * handler reads it back from there.
 */
using DicomObjects;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Security.Principal;
using System.Windows.Forms;

namespace LicenceManager.Core5
{
	public class MainForm : Form
	{
		private System.ComponentModel.IContainer components;

		private System.Windows.Forms.PictureBox pictureBox1;
		private System.Windows.Forms.Label mode;
		private System.Windows.Forms.Label machineID;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.ListView licenseList;
		private System.Windows.Forms.ColumnHeader licenceType;
		private System.Windows.Forms.ColumnHeader expiry;
		private System.Windows.Forms.ColumnHeader LicenceSource;
		private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
		private System.Windows.Forms.ToolStripMenuItem licenseDetailsToolStripMenuItem;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
		private System.Windows.Forms.ToolStripMenuItem deleteLicenseToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem deActivateAllLicensesToolStripMenuItem;
		private System.Windows.Forms.Button GetLicenseBTN;
		private System.Windows.Forms.Button DeleteSelectedBTN;
		private System.Windows.Forms.Button DeActivateAllLicenseBTN;

		public MainForm()
		{
			InitializeComponent();
		}

		private void MainForm_Load( object sender, EventArgs e )
		{
			WindowsPrincipal principal = new WindowsPrincipal( WindowsIdentity.GetCurrent() );
			// The role check comes before any registry or licence call, so a non-administrator
			// only ever sees the message box; the return keeps the rest of Load from running after
			// Close.
			if( ! principal.IsInRole(WindowsBuiltInRole.Administrator) )
			{
				MessageBox.Show("Please Run the Licence Manager as Administrator");
				Close();
				Application.Exit();
				return;
			}
			Text = Text +  " (Assembly version " + DicomGlobal.FileVersion + ")";
			// Writes the LogMachineIDInfo registry word as 1 and sends all tracing to log files in
			// the current working directory, before FillBox reads the machine ID.
			DicomGlobal.SetRegWord("LogMachineIDInfo",1);
			DicomGlobal.LogToFile(Environment.CurrentDirectory, DicomGlobal.Tracing.All);
			FillBox();
		}

		#region FillBox
		private void FillBox()
		{
			// Clearing first keeps repeated calls after each action from duplicating rows.
			licenseList.Items.Clear();
			mode.Text = Environment.Is64BitProcess ? "64 bit mode" : "32 bit mode";
			machineID.Text = "MachineID = " +  DicomLicence.MachineId;
			foreach( DicomLicence lic in DicomLicence.InstalledLicences )
			{
				ListViewItem item = new ListViewItem(lic.Type.ToString());
				// Tag holds the licence object so the delete handler can act on the row without
				// querying again.
				item.Tag = lic;
				item.SubItems.Add(lic.Expiry.ToString("D"));
				item.SubItems.Add(lic.Source);
				// A licence that expired yesterday shows red; one that expires tomorrow shows
				// green.
				item.ForeColor = lic.Expiry < DateTime.Now ? System.Drawing.Color.Red : System.Drawing.Color.Green;
				licenseList.Items.Add(item);
			}
		}
		#endregion

		#region GetLicence
		private void GetLicenseBTN_Click( object sender, EventArgs e )
		{
			LicenceDialog dlg = new LicenceDialog();
			dlg.ShowDialog();
			// The list refreshes however the dialog was closed, since its result is not checked.
			FillBox();
		}
		#endregion

		#region DeleteSelected
		private void DeleteSelectedBTN_Click( object sender, EventArgs e )
		{
			if( licenseList.SelectedItems.Count > 0 )
			{
				try
				{
					// Only the first selected row is used; if its Tag is not a DicomLicence, the
					// cast gives null and the confirm prompt is skipped.
					DicomLicence lic = licenseList.SelectedItems[0].Tag as DicomLicence;
					if( lic != null && MessageBox.Show("Are you really sure?","Delete Selected?", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.Yes )
					{
						// Passes this machine's ID and the library file version; an exception here
						// or from the refresh is caught below.
						lic.Deactivate(DicomLicence.MachineId,DicomGlobal.FileVersion);
						FillBox();
					}
				}
				catch( Exception ex )
				{
					MessageBox.Show("Error Deleting Selected Licence - " + ex.Message);
				}
			}
		}
		#endregion DeleteSelected

		#region DeactivateAll
		private void DeActivateAllLicenseBTN_Click( object sender, EventArgs e )
		{
			// An empty list means nothing is called, and unlike delete there is no confirmation
			// prompt.
			if( licenseList.Items.Count > 0 )
			{
				try
				{
					DicomLicence.DeactivateAll(DicomLicence.MachineId,DicomGlobal.FileVersion);
					FillBox();
				}
				catch( Exception ex )
				{
					MessageBox.Show("Error Deactivating all Licences - " + ex.Message);
				}
			}
		}
		#endregion

		#region  Designer generated code
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.mode = new System.Windows.Forms.Label();
            this.machineID = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.licenseList = new System.Windows.Forms.ListView();
            this.licenceType = new System.Windows.Forms.ColumnHeader();
            this.expiry = new System.Windows.Forms.ColumnHeader();
            this.LicenceSource = new System.Windows.Forms.ColumnHeader();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.licenseDetailsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.deleteLicenseToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.deActivateAllLicensesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.GetLicenseBTN = new System.Windows.Forms.Button();
            this.DeleteSelectedBTN = new System.Windows.Forms.Button();
            this.DeActivateAllLicenseBTN = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.contextMenuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = global::LicenceManager.Core5.Properties.Resources.MC200;
            this.pictureBox1.Location = new System.Drawing.Point(12, 12);
            this.pictureBox1.MaximumSize = new System.Drawing.Size(180, 90);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(180, 85);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBox1.TabIndex = 0;
            this.pictureBox1.TabStop = false;
            // 
            // mode
            // 
            this.mode.AutoSize = true;
            this.mode.Location = new System.Drawing.Point(678, 12);
            this.mode.Name = "mode";
            this.mode.Size = new System.Drawing.Size(110, 25);
            this.mode.TabIndex = 1;
            this.mode.Text = "32 bit mode";
            // 
            // machineID
            // 
            this.machineID.AutoSize = true;
            this.machineID.Location = new System.Drawing.Point(590, 90);
            this.machineID.Name = "machineID";
            this.machineID.Size = new System.Drawing.Size(202, 25);
            this.machineID.TabIndex = 1;
            this.machineID.Text = "MachineID = ABCDEF89";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(12, 130);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(139, 25);
            this.label2.TabIndex = 2;
            this.label2.Text = "Current Licences";
            // 
            // licenseList
            // 
            this.licenseList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.licenceType,
            this.expiry,
            this.LicenceSource});
            this.licenseList.FullRowSelect = true;
            this.licenseList.GridLines = true;
            this.licenseList.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.licenseList.Location = new System.Drawing.Point(16, 166);
            this.licenseList.Name = "licenseList";
            this.licenseList.Size = new System.Drawing.Size(772, 186);
            this.licenseList.TabIndex = 3;
            this.licenseList.UseCompatibleStateImageBehavior = false;
            this.licenseList.View = System.Windows.Forms.View.Details;
            // 
            // licenceType
            // 
            this.licenceType.Text = "Licence Type";
            this.licenceType.Width = 275;
            // 
            // expiry
            // 
            this.expiry.Text = "Expiry Date";
            this.expiry.Width = 275;
            // 
            // LicenceSource
            // 
            this.LicenceSource.Text = "Source of Licence";
            this.LicenceSource.Width = 215;
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.ImageScalingSize = new System.Drawing.Size(24, 24);
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.licenseDetailsToolStripMenuItem,
            this.toolStripSeparator1,
            this.deleteLicenseToolStripMenuItem,
            this.deActivateAllLicensesToolStripMenuItem});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(271, 106);
            // 
            // licenseDetailsToolStripMenuItem
            // 
            this.licenseDetailsToolStripMenuItem.Name = "licenseDetailsToolStripMenuItem";
            this.licenseDetailsToolStripMenuItem.Size = new System.Drawing.Size(270, 32);
            this.licenseDetailsToolStripMenuItem.Text = "Licence Details";
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(267, 6);
            // 
            // deleteLicenseToolStripMenuItem
            // 
            this.deleteLicenseToolStripMenuItem.Name = "deleteLicenseToolStripMenuItem";
            this.deleteLicenseToolStripMenuItem.Size = new System.Drawing.Size(270, 32);
            this.deleteLicenseToolStripMenuItem.Text = "Delete Licence";
            // 
            // deActivateAllLicensesToolStripMenuItem
            // 
            this.deActivateAllLicensesToolStripMenuItem.Name = "deActivateAllLicensesToolStripMenuItem";
            this.deActivateAllLicensesToolStripMenuItem.Size = new System.Drawing.Size(270, 32);
            this.deActivateAllLicensesToolStripMenuItem.Text = "De-Activate All Licences";
            // 
            // GetLicenseBTN
            // 
            this.GetLicenseBTN.Location = new System.Drawing.Point(16, 378);
            this.GetLicenseBTN.Name = "GetLicenseBTN";
            this.GetLicenseBTN.Size = new System.Drawing.Size(161, 48);
            this.GetLicenseBTN.TabIndex = 4;
            this.GetLicenseBTN.Text = "Get  New Licence";
            this.GetLicenseBTN.UseVisualStyleBackColor = true;
            this.GetLicenseBTN.Click += new System.EventHandler(this.GetLicenseBTN_Click);
            // 
            // DeleteSelectedBTN
            // 
            this.DeleteSelectedBTN.Location = new System.Drawing.Point(265, 378);
            this.DeleteSelectedBTN.Name = "DeleteSelectedBTN";
            this.DeleteSelectedBTN.Size = new System.Drawing.Size(220, 48);
            this.DeleteSelectedBTN.TabIndex = 4;
            this.DeleteSelectedBTN.Text = "Delete Selected Licence";
            this.DeleteSelectedBTN.UseVisualStyleBackColor = true;
            this.DeleteSelectedBTN.Click += new System.EventHandler(this.DeleteSelectedBTN_Click);
            // 
            // DeActivateAllLicenseBTN
            // 
            this.DeActivateAllLicenseBTN.Location = new System.Drawing.Point(573, 378);
            this.DeActivateAllLicenseBTN.Name = "DeActivateAllLicenseBTN";
            this.DeActivateAllLicenseBTN.Size = new System.Drawing.Size(215, 48);
            this.DeActivateAllLicenseBTN.TabIndex = 4;
            this.DeActivateAllLicenseBTN.Text = "De-Activate All Licences";
            this.DeActivateAllLicenseBTN.UseVisualStyleBackColor = true;
            this.DeActivateAllLicenseBTN.Click += new System.EventHandler(this.DeActivateAllLicenseBTN_Click);
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(10F, 25F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(800, 450);
            this.Controls.Add(this.DeleteSelectedBTN);
            this.Controls.Add(this.DeActivateAllLicenseBTN);
            this.Controls.Add(this.GetLicenseBTN);
            this.Controls.Add(this.licenseList);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.machineID);
            this.Controls.Add(this.mode);
            this.Controls.Add(this.pictureBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MainForm";
            this.Text = "DicomObjects.Core Licence Manager";
            this.Load += new System.EventHandler(this.MainForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.contextMenuStrip1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion
	}
}
