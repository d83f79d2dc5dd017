/*
 * Windows Forms dialog that activates a DicomObjects licence, either on-line from a licence key
 * and two customer info strings, or off-line from a licence key and a token obtained separately.
 * On load it fills the read-only machine ID box from DicomLicence. Each activate button checks its
 * own tab's fields, calls DicomLicence, then shows the returned message and licence. It closes the
 * form whether activation succeeded or threw.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using DicomObjects;

namespace LicenceManager.Core5
{
    public class LicenceDialog : Form
    {
        private IContainer components;
        private PictureBox pictureBox1;
        public Label Description;
        public TabControl ActivationTabs;
        public TabPage OnLine;
        public Label OnLineDescription;
        public Button ActivateOnLine;
        public Label CustomerInfo2Label;
        public TextBox CustomerInfo1;
        public TextBox CustomerInfo2;
        public Label CustomerInfo1Label;
        public TabPage OffLine;
        public Button ActivateOffLine;
        public TextBox LicenseToken;
        public Label MachineIDLabel;
        public Label OffLineDescription;
        public TextBox MachineID;
        public Label LicenseTokenLabel;
        public TextBox AuthorisationString;
        public Label AuthorisationStringLabel;
        private LinkLabel linkLabel1;
        private LinkLabel linkLabel2;
        public TextBox licenceKeyText;
        public Label label1;

        public LicenceDialog() => this.InitializeComponent();

        /// <summary>
        /// If any of the three boxes is empty, only a prompt is shown and the dialog stays open so
        /// the user can fill in the missing values.
        /// </summary>
        private void ActivateOnLine_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(AuthorisationString.Text) || string.IsNullOrEmpty(CustomerInfo1.Text) || string.IsNullOrEmpty(CustomerInfo2.Text))
            {
                MessageBox.Show("Please enter Licence Key, Customer Info 1 and 2");
            }
            else
            {
                try
                {
                    string message;
                    DicomLicence licence = DicomLicence.ActivateOnLine(AuthorisationString.Text, CustomerInfo1.Text, CustomerInfo2.Text, out message);
                    MessageBox.Show(message + Environment.NewLine + licence.ToString());
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Error activating licence Online - " + ex.Message);
                }
                finally
                {
                    // Runs after success and after a caught error alike, so every attempt that
                    // passes validation closes the dialog.
                    this.Close();
                }
            }
        }

        private void ActivateOffLine_Click(object sender, EventArgs e)
        {
            // MachineID is read-only and filled at load, so in practice this check turns on the
            // licence key and token boxes.
            if (string.IsNullOrEmpty(MachineID.Text) || string.IsNullOrEmpty(LicenseToken.Text) || string.IsNullOrEmpty(licenceKeyText.Text))
            {
                MessageBox.Show("Please enter Licence Key and Licence Token");
            }
            else
            {
                try
                {
                    string message;
                    // Only the key and token are sent; the machine ID is shown for the user to
                    // copy into the activation page.
                    DicomLicence licence = DicomLicence.ActivateOffLine(licenceKeyText.Text, LicenseToken.Text, out message);
                    MessageBox.Show(message + Environment.NewLine + licence.ToString());
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Error activating licence Offline - " + ex.Message);
                }
                finally
                {
                    this.Close();
                }
            }
        }
        
        private void LicenceDialog_Load(object sender, EventArgs e)
        {
            this.MachineID.Text = DicomLicence.MachineId;
        }

        /// <summary>
        /// Designer-created components are released only on an explicit dispose, not during
        /// finalization.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
                this.components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout; the button Click and form Load handlers are wired here, so renaming a
        /// handler means updating these lines too.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof (LicenceDialog));
            this.pictureBox1 = new PictureBox();
            this.Description = new Label();
            this.ActivationTabs = new TabControl();
            this.OnLine = new TabPage();
            this.AuthorisationString = new TextBox();
            this.AuthorisationStringLabel = new Label();
            this.OnLineDescription = new Label();
            this.ActivateOnLine = new Button();
            this.CustomerInfo2Label = new Label();
            this.CustomerInfo1 = new TextBox();
            this.CustomerInfo2 = new TextBox();
            this.CustomerInfo1Label = new Label();
            this.OffLine = new TabPage();
            this.licenceKeyText = new TextBox();
            this.label1 = new Label();
            this.linkLabel2 = new LinkLabel();
            this.ActivateOffLine = new Button();
            this.LicenseToken = new TextBox();
            this.MachineIDLabel = new Label();
            this.OffLineDescription = new Label();
            this.MachineID = new TextBox();
            this.LicenseTokenLabel = new Label();
            this.linkLabel1 = new LinkLabel();
            ((ISupportInitialize) this.pictureBox1).BeginInit();
            this.ActivationTabs.SuspendLayout();
            this.OnLine.SuspendLayout();
            this.OffLine.SuspendLayout();
            this.SuspendLayout();
            this.pictureBox1.Image = Properties.Resources.MC200;
            this.pictureBox1.Location = new Point(14, 5);
            this.pictureBox1.Margin = new Padding(5, 6, 5, 6);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new Size(185, 85);
            this.pictureBox1.SizeMode = PictureBoxSizeMode.AutoSize;
            this.pictureBox1.TabIndex = 1;
            this.pictureBox1.TabStop = false;
            this.Description.Font = new Font("Microsoft Sans Serif", 9.75f, FontStyle.Bold, GraphicsUnit.Point);
            this.Description.Location = new Point(14, 119);
            this.Description.Margin = new Padding(5, 0, 5, 0);
            this.Description.Name = "Description";
            this.Description.Size = new Size(778, 60);
            this.Description.TabIndex = 2;
            this.Description.Text = "The copy of DicomObjects on this machine needs to be activated.  This may be done on-line (if the machine has an Internet connection) or off-line using";
            this.ActivationTabs.Appearance = TabAppearance.Buttons;
            this.ActivationTabs.Controls.Add(this.OnLine);
            this.ActivationTabs.Controls.Add(this.OffLine);
            this.ActivationTabs.Location = new Point(84, 250);
            this.ActivationTabs.Margin = new Padding(5, 6, 5, 6);
            this.ActivationTabs.Name = "ActivationTabs";
            this.ActivationTabs.SelectedIndex = 0;
            this.ActivationTabs.Size = new Size(612, 375);
            this.ActivationTabs.TabIndex = 7;
            this.OnLine.BackColor = Color.White;
            this.OnLine.Controls.Add(this.AuthorisationString);
            this.OnLine.Controls.Add(this.AuthorisationStringLabel);
            this.OnLine.Controls.Add(this.OnLineDescription);
            this.OnLine.Controls.Add(this.ActivateOnLine);
            this.OnLine.Controls.Add(this.CustomerInfo2Label);
            this.OnLine.Controls.Add(this.CustomerInfo1);
            this.OnLine.Controls.Add(this.CustomerInfo2);
            this.OnLine.Controls.Add(this.CustomerInfo1Label);
            this.OnLine.Location = new Point(4, 37);
            this.OnLine.Margin = new Padding(5, 6, 5, 6);
            this.OnLine.Name = "OnLine";
            this.OnLine.Size = new Size(604, 334);
            this.OnLine.TabIndex = 0;
            this.OnLine.Text = "On-Line Activation";
            this.AuthorisationString.Location = new Point(214, 84);
            this.AuthorisationString.Margin = new Padding(5, 6, 5, 6);
            this.AuthorisationString.Name = "AuthorisationString";
            this.AuthorisationString.Size = new Size(356, 31);
            this.AuthorisationString.TabIndex = 10;
            this.AuthorisationStringLabel.AutoSize = true;
            this.AuthorisationStringLabel.Location = new Point(16, 87);
            this.AuthorisationStringLabel.Margin = new Padding(5, 0, 5, 0);
            this.AuthorisationStringLabel.Name = "AuthorisationStringLabel";
            this.AuthorisationStringLabel.Size = new Size(101, 25);
            this.AuthorisationStringLabel.TabIndex = 9;
            this.AuthorisationStringLabel.Text = "Licence Key";
            this.AuthorisationStringLabel.TextAlign = ContentAlignment.MiddleRight;
            this.OnLineDescription.Location = new Point(5, 9);
            this.OnLineDescription.Margin = new Padding(5, 0, 5, 0);
            this.OnLineDescription.Name = "OnLineDescription";
            this.OnLineDescription.Size = new Size(565, 52);
            this.OnLineDescription.TabIndex = 8;
            this.OnLineDescription.Text = "Please enter basic details of the user site, sufficient to identify the license into the boxes below, then press Activate On-Line";
            this.ActivateOnLine.Location = new Point(214, 268);
            this.ActivateOnLine.Margin = new Padding(5, 6, 5, 6);
            this.ActivateOnLine.Name = "ActivateOnLine";
            this.ActivateOnLine.Size = new Size(214, 47);
            this.ActivateOnLine.TabIndex = 7;
            this.ActivateOnLine.Text = "Activate On-Line";
            this.ActivateOnLine.Click += new EventHandler(this.ActivateOnLine_Click);
            this.CustomerInfo2Label.AutoSize = true;
            this.CustomerInfo2Label.Location = new Point(16, 202);
            this.CustomerInfo2Label.Margin = new Padding(5, 0, 5, 0);
            this.CustomerInfo2Label.Name = "CustomerInfo2Label";
            this.CustomerInfo2Label.Size = new Size(131, 25);
            this.CustomerInfo2Label.TabIndex = 6;
            this.CustomerInfo2Label.Text = "CustomerInfo2";
            this.CustomerInfo1.Location = new Point(214, 139);
            this.CustomerInfo1.Margin = new Padding(5, 6, 5, 6);
            this.CustomerInfo1.Name = "CustomerInfo1";
            this.CustomerInfo1.Size = new Size(356, 31);
            this.CustomerInfo1.TabIndex = 3;
            this.CustomerInfo2.Location = new Point(214, 199);
            this.CustomerInfo2.Margin = new Padding(5, 6, 5, 6);
            this.CustomerInfo2.Name = "CustomerInfo2";
            this.CustomerInfo2.Size = new Size(356, 31);
            this.CustomerInfo2.TabIndex = 4;
            this.CustomerInfo1Label.AutoSize = true;
            this.CustomerInfo1Label.Location = new Point(16, 139);
            this.CustomerInfo1Label.Margin = new Padding(5, 0, 5, 0);
            this.CustomerInfo1Label.Name = "CustomerInfo1Label";
            this.CustomerInfo1Label.Size = new Size(131, 25);
            this.CustomerInfo1Label.TabIndex = 5;
            this.CustomerInfo1Label.Text = "CustomerInfo1";
            this.OffLine.BackColor = Color.White;
            this.OffLine.Controls.Add(this.licenceKeyText);
            this.OffLine.Controls.Add(this.label1);
            this.OffLine.Controls.Add(this.linkLabel2);
            this.OffLine.Controls.Add(this.ActivateOffLine);
            this.OffLine.Controls.Add(this.LicenseToken);
            this.OffLine.Controls.Add(this.MachineIDLabel);
            this.OffLine.Controls.Add(this.OffLineDescription);
            this.OffLine.Controls.Add(this.MachineID);
            this.OffLine.Controls.Add(this.LicenseTokenLabel);
            this.OffLine.Location = new Point(4, 37);
            this.OffLine.Margin = new Padding(5, 6, 5, 6);
            this.OffLine.Name = "OffLine";
            this.OffLine.Size = new Size(604, 334);
            this.OffLine.TabIndex = 1;
            this.OffLine.Text = "Off-Line Activation";
            this.licenceKeyText.Location = new Point(190, 127);
            this.licenceKeyText.Margin = new Padding(5, 6, 5, 6);
            this.licenceKeyText.Name = "licenceKeyText";
            this.licenceKeyText.Size = new Size(318, 31);
            this.licenceKeyText.TabIndex = 12;
            this.label1.AutoSize = true;
            this.label1.Location = new Point(16, 129);
            this.label1.Margin = new Padding(5, 0, 5, 0);
            this.label1.Name = "label1";
            this.label1.Size = new Size(101, 25);
            this.label1.TabIndex = 11;
            this.label1.Text = "Licence Key";
            this.label1.TextAlign = ContentAlignment.MiddleRight;
            this.linkLabel2.AutoSize = true;
            this.linkLabel2.Font = new Font("Segoe UI", 11f, FontStyle.Regular, GraphicsUnit.Point);
            this.linkLabel2.LinkColor = SystemColors.HotTrack;
            this.linkLabel2.Location = new Point(5, 64);
            this.linkLabel2.Name = "linkLabel2";
            this.linkLabel2.Size = new Size(427, 30);
            this.linkLabel2.TabIndex = 9;
            this.linkLabel2.TabStop = true;
            this.linkLabel2.Text = "https://activation.example";
            this.ActivateOffLine.Location = new Point(190, 281);
            this.ActivateOffLine.Margin = new Padding(5, 6, 5, 6);
            this.ActivateOffLine.Name = "ActivateOffLine";
            this.ActivateOffLine.Size = new Size(210, 47);
            this.ActivateOffLine.TabIndex = 4;
            this.ActivateOffLine.Text = "Activate Off-Line";
            this.ActivateOffLine.Click += new EventHandler(this.ActivateOffLine_Click);
            this.LicenseToken.Location = new Point(190, 216);
            this.LicenseToken.Margin = new Padding(5, 6, 5, 6);
            this.LicenseToken.Name = "LicenseToken";
            this.LicenseToken.Size = new Size(318, 31);
            this.LicenseToken.TabIndex = 3;
            this.MachineIDLabel.AutoSize = true;
            this.MachineIDLabel.Location = new Point(16, 170);
            this.MachineIDLabel.Margin = new Padding(5, 0, 5, 0);
            this.MachineIDLabel.Name = "MachineIDLabel";
            this.MachineIDLabel.Size = new Size(101, 25);
            this.MachineIDLabel.TabIndex = 2;
            this.MachineIDLabel.Text = "Machine ID";
            this.MachineIDLabel.TextAlign = ContentAlignment.MiddleRight;
            this.OffLineDescription.Location = new Point(5, 9);
            this.OffLineDescription.Margin = new Padding(5, 0, 5, 0);
            this.OffLineDescription.Name = "OffLineDescription";
            this.OffLineDescription.Size = new Size(594, 55);
            this.OffLineDescription.TabIndex = 1;
            this.OffLineDescription.Text = "You, or someone you contact by telephone etc. must enter the Machine ID and your authorisation string into the activation page at";
            this.MachineID.BackColor = Color.White;
            this.MachineID.Location = new Point(190, 170);
            this.MachineID.Margin = new Padding(5, 6, 5, 6);
            this.MachineID.Name = "MachineID";
            this.MachineID.ReadOnly = true;
            this.MachineID.Size = new Size(318, 31);
            this.MachineID.TabIndex = 0;
            this.LicenseTokenLabel.AutoSize = true;
            this.LicenseTokenLabel.Location = new Point(16, 216);
            this.LicenseTokenLabel.Margin = new Padding(5, 0, 5, 0);
            this.LicenseTokenLabel.Name = "LicenseTokenLabel";
            this.LicenseTokenLabel.Size = new Size(119, 25);
            this.LicenseTokenLabel.TabIndex = 2;
            this.LicenseTokenLabel.Text = "License Token";
            this.LicenseTokenLabel.TextAlign = ContentAlignment.MiddleRight;
            this.linkLabel1.AutoSize = true;
            this.linkLabel1.Font = new Font("Segoe UI", 11f, FontStyle.Regular, GraphicsUnit.Point);
            this.linkLabel1.LinkColor = SystemColors.HotTrack;
            this.linkLabel1.Location = new Point(16, 192);
            this.linkLabel1.Name = "linkLabel1";
            this.linkLabel1.Size = new Size(427, 30);
            this.linkLabel1.TabIndex = 8;
            this.linkLabel1.TabStop = true;
            this.linkLabel1.Text = "https://activation.example";
            this.AutoScaleMode = AutoScaleMode.Inherit;
            this.BackColor = Color.White;
            this.ClientSize = new Size(810, 637);
            this.Controls.Add(this.linkLabel1);
            this.Controls.Add(this.ActivationTabs);
            this.Controls.Add(this.Description);
            this.Controls.Add(this.pictureBox1);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.Icon = (Icon) componentResourceManager.GetObject("$this.Icon");
            this.Margin = new Padding(5, 6, 5, 6);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "LicenceDialog";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "DicomObjects.Core Licensing";
            this.Load += new EventHandler(this.LicenceDialog_Load);
            ((ISupportInitialize) this.pictureBox1).EndInit();
            this.ActivationTabs.ResumeLayout(false);
            this.OnLine.ResumeLayout(false);
            this.OnLine.PerformLayout();
            this.OffLine.ResumeLayout(false);
            this.OffLine.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
