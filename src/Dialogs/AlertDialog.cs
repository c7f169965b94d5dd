/*
 * Edits one temperature or humidity alerts object in place. The constructor fixes which kind it
 * edits and adjusts the captions, the unit and the limit range. The caller then sets TempAlerts or
 * HumidityAlerts: the setter clamps the limits with Fit, loads the flags, and passes the shared
 * file, address and SMTP fields to ShowCommon. On OK, btnOK_Click copies every control back into
 * the stored instance and turns the port into text through PortText. The kind chosen at
 * construction must match the property the caller sets, because both setters and btnOK_Click
 * ignore the other kind. UpdateEnabled runs after construction, after loading and on every
 * authorization change.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

using DirecTemp.Model;

namespace DirecTemp.Dialogs
{
    /// <summary>
    /// Edits one alerts object: low and high limits with their sound, popup and e-mail flags, the
    /// WAV file, the e-mail address and the SMTP settings. The humidity flag decides whether it
    /// edits HumidityAlerts or TempAlerts. Setting that property fills the controls; OK writes the
    /// controls back into the same instance, so event subscriptions on it stay in place, and
    /// Cancel leaves it untouched.
    /// </summary>
    public class AlertDialog : System.Windows.Forms.Form
    {
        private System.Windows.Forms.GroupBox gbLow;
        private System.Windows.Forms.Label lblLow;
        private System.Windows.Forms.NumericUpDown nudLow;
        private System.Windows.Forms.Label lblLowUnit;
        private System.Windows.Forms.CheckBox chkLowSound;
        private System.Windows.Forms.CheckBox chkLowPopup;
        private System.Windows.Forms.CheckBox chkLowEmail;
        private System.Windows.Forms.GroupBox gbHigh;
        private System.Windows.Forms.Label lblHigh;
        private System.Windows.Forms.NumericUpDown nudHigh;
        private System.Windows.Forms.Label lblHighUnit;
        private System.Windows.Forms.CheckBox chkHighSound;
        private System.Windows.Forms.CheckBox chkHighPopup;
        private System.Windows.Forms.CheckBox chkHighEmail;
        private System.Windows.Forms.Label lblWavFile;
        private System.Windows.Forms.TextBox txtWavFile;
        private System.Windows.Forms.Button btnBrowse;
        private System.Windows.Forms.Label lblEmail;
        private System.Windows.Forms.TextBox txtEmail;
        private System.Windows.Forms.GroupBox gbSmtp;
        private System.Windows.Forms.Label lblSmtpServer;
        private System.Windows.Forms.TextBox txtSmtpServer;
        private System.Windows.Forms.Label lblSmtpPort;
        private System.Windows.Forms.NumericUpDown nudSmtpPort;
        private System.Windows.Forms.CheckBox chkSmtpAuthorization;
        private System.Windows.Forms.Label lblSmtpUser;
        private System.Windows.Forms.TextBox txtSmtpUser;
        private System.Windows.Forms.Label lblSmtpPassword;
        private System.Windows.Forms.TextBox txtSmtpPassword;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Fixed at construction; it chooses which of the two alert fields the setters fill from
        /// and btnOK_Click writes to.
        /// </summary>
        private readonly bool _humidity;
        /// <summary>
        /// Kept even when the dialog is for humidity, so the getter returns whatever was set, but
        /// it is never filled into or written from the controls in that case.
        /// </summary>
        private TemperatureAlerts _tempAlerts;
        private HumidityAlerts _humidityAlerts;

        /// <summary>
        /// humidity selects the object edited (HumidityAlerts instead of TempAlerts), the title,
        /// the group captions, the unit (%RH instead of C) and the limit range (0 to 100).
        /// </summary>
        public AlertDialog(bool humidity)
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            _humidity = humidity;
            if (humidity)
            {
                this.Text = "Humidity Alerts";
                gbLow.Text = "Low humidity alert";
                gbHigh.Text = "High humidity alert";
                lblLowUnit.Text = "%RH";
                lblHighUnit.Text = "%RH";
                // Narrowing the range here, before any alerts object is loaded, makes Fit clamp
                // humidity limits to 0..100. A stored 120 then shows as 100, and OK writes back
                // 100.
                nudLow.Minimum = nudHigh.Minimum = 0;
                nudLow.Maximum = nudHigh.Maximum = 100;
            }
            // The authorization box starts unchecked, so the user and password boxes start
            // disabled until an alerts object with authorization is loaded.
            UpdateEnabled();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only a managed dispose releases the designer container; the base class then releases
            // the form itself.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.gbLow = new System.Windows.Forms.GroupBox();
            this.lblLow = new System.Windows.Forms.Label();
            this.nudLow = new System.Windows.Forms.NumericUpDown();
            this.lblLowUnit = new System.Windows.Forms.Label();
            this.chkLowSound = new System.Windows.Forms.CheckBox();
            this.chkLowPopup = new System.Windows.Forms.CheckBox();
            this.chkLowEmail = new System.Windows.Forms.CheckBox();
            this.gbHigh = new System.Windows.Forms.GroupBox();
            this.lblHigh = new System.Windows.Forms.Label();
            this.nudHigh = new System.Windows.Forms.NumericUpDown();
            this.lblHighUnit = new System.Windows.Forms.Label();
            this.chkHighSound = new System.Windows.Forms.CheckBox();
            this.chkHighPopup = new System.Windows.Forms.CheckBox();
            this.chkHighEmail = new System.Windows.Forms.CheckBox();
            this.lblWavFile = new System.Windows.Forms.Label();
            this.txtWavFile = new System.Windows.Forms.TextBox();
            this.btnBrowse = new System.Windows.Forms.Button();
            this.lblEmail = new System.Windows.Forms.Label();
            this.txtEmail = new System.Windows.Forms.TextBox();
            this.gbSmtp = new System.Windows.Forms.GroupBox();
            this.lblSmtpServer = new System.Windows.Forms.Label();
            this.txtSmtpServer = new System.Windows.Forms.TextBox();
            this.lblSmtpPort = new System.Windows.Forms.Label();
            this.nudSmtpPort = new System.Windows.Forms.NumericUpDown();
            this.chkSmtpAuthorization = new System.Windows.Forms.CheckBox();
            this.lblSmtpUser = new System.Windows.Forms.Label();
            this.txtSmtpUser = new System.Windows.Forms.TextBox();
            this.lblSmtpPassword = new System.Windows.Forms.Label();
            this.txtSmtpPassword = new System.Windows.Forms.TextBox();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.gbLow.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudLow)).BeginInit();
            this.gbHigh.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudHigh)).BeginInit();
            this.gbSmtp.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudSmtpPort)).BeginInit();
            this.SuspendLayout();
            // 
            // gbLow
            // 
            this.gbLow.Controls.Add(this.lblLow);
            this.gbLow.Controls.Add(this.nudLow);
            this.gbLow.Controls.Add(this.lblLowUnit);
            this.gbLow.Controls.Add(this.chkLowSound);
            this.gbLow.Controls.Add(this.chkLowPopup);
            this.gbLow.Controls.Add(this.chkLowEmail);
            this.gbLow.Location = new System.Drawing.Point(12, 12);
            this.gbLow.Name = "gbLow";
            this.gbLow.Size = new System.Drawing.Size(396, 76);
            this.gbLow.TabIndex = 0;
            this.gbLow.TabStop = false;
            this.gbLow.Text = "Low temperature alert";
            // 
            // lblLow
            // 
            this.lblLow.AutoSize = true;
            this.lblLow.Location = new System.Drawing.Point(10, 24);
            this.lblLow.Name = "lblLow";
            this.lblLow.Size = new System.Drawing.Size(66, 13);
            this.lblLow.TabIndex = 0;
            this.lblLow.Text = "Alert below:";
            // 
            // nudLow
            // 
            this.nudLow.DecimalPlaces = 1;
            this.nudLow.Location = new System.Drawing.Point(90, 21);
            this.nudLow.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.nudLow.Minimum = new decimal(new int[] {
            1000,
            0,
            0,
            -2147483648});
            this.nudLow.Name = "nudLow";
            this.nudLow.Size = new System.Drawing.Size(80, 20);
            this.nudLow.TabIndex = 1;
            // 
            // lblLowUnit
            // 
            this.lblLowUnit.AutoSize = true;
            this.lblLowUnit.Location = new System.Drawing.Point(176, 24);
            this.lblLowUnit.Name = "lblLowUnit";
            this.lblLowUnit.Size = new System.Drawing.Size(14, 13);
            this.lblLowUnit.TabIndex = 2;
            this.lblLowUnit.Text = "C";
            // 
            // chkLowSound
            // 
            this.chkLowSound.AutoSize = true;
            this.chkLowSound.Location = new System.Drawing.Point(13, 50);
            this.chkLowSound.Name = "chkLowSound";
            this.chkLowSound.Size = new System.Drawing.Size(57, 17);
            this.chkLowSound.TabIndex = 3;
            this.chkLowSound.Text = "Sound";
            this.chkLowSound.UseVisualStyleBackColor = true;
            // 
            // chkLowPopup
            // 
            this.chkLowPopup.AutoSize = true;
            this.chkLowPopup.Location = new System.Drawing.Point(93, 50);
            this.chkLowPopup.Name = "chkLowPopup";
            this.chkLowPopup.Size = new System.Drawing.Size(96, 17);
            this.chkLowPopup.TabIndex = 4;
            this.chkLowPopup.Text = "Popup window";
            this.chkLowPopup.UseVisualStyleBackColor = true;
            // 
            // chkLowEmail
            // 
            this.chkLowEmail.AutoSize = true;
            this.chkLowEmail.Location = new System.Drawing.Point(213, 50);
            this.chkLowEmail.Name = "chkLowEmail";
            this.chkLowEmail.Size = new System.Drawing.Size(55, 17);
            this.chkLowEmail.TabIndex = 5;
            this.chkLowEmail.Text = "E-mail";
            this.chkLowEmail.UseVisualStyleBackColor = true;
            // 
            // gbHigh
            // 
            this.gbHigh.Controls.Add(this.lblHigh);
            this.gbHigh.Controls.Add(this.nudHigh);
            this.gbHigh.Controls.Add(this.lblHighUnit);
            this.gbHigh.Controls.Add(this.chkHighSound);
            this.gbHigh.Controls.Add(this.chkHighPopup);
            this.gbHigh.Controls.Add(this.chkHighEmail);
            this.gbHigh.Location = new System.Drawing.Point(12, 94);
            this.gbHigh.Name = "gbHigh";
            this.gbHigh.Size = new System.Drawing.Size(396, 76);
            this.gbHigh.TabIndex = 1;
            this.gbHigh.TabStop = false;
            this.gbHigh.Text = "High temperature alert";
            // 
            // lblHigh
            // 
            this.lblHigh.AutoSize = true;
            this.lblHigh.Location = new System.Drawing.Point(10, 24);
            this.lblHigh.Name = "lblHigh";
            this.lblHigh.Size = new System.Drawing.Size(68, 13);
            this.lblHigh.TabIndex = 0;
            this.lblHigh.Text = "Alert above:";
            // 
            // nudHigh
            // 
            this.nudHigh.DecimalPlaces = 1;
            this.nudHigh.Location = new System.Drawing.Point(90, 21);
            this.nudHigh.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.nudHigh.Minimum = new decimal(new int[] {
            1000,
            0,
            0,
            -2147483648});
            this.nudHigh.Name = "nudHigh";
            this.nudHigh.Size = new System.Drawing.Size(80, 20);
            this.nudHigh.TabIndex = 1;
            // 
            // lblHighUnit
            // 
            this.lblHighUnit.AutoSize = true;
            this.lblHighUnit.Location = new System.Drawing.Point(176, 24);
            this.lblHighUnit.Name = "lblHighUnit";
            this.lblHighUnit.Size = new System.Drawing.Size(14, 13);
            this.lblHighUnit.TabIndex = 2;
            this.lblHighUnit.Text = "C";
            // 
            // chkHighSound
            // 
            this.chkHighSound.AutoSize = true;
            this.chkHighSound.Location = new System.Drawing.Point(13, 50);
            this.chkHighSound.Name = "chkHighSound";
            this.chkHighSound.Size = new System.Drawing.Size(57, 17);
            this.chkHighSound.TabIndex = 3;
            this.chkHighSound.Text = "Sound";
            this.chkHighSound.UseVisualStyleBackColor = true;
            // 
            // chkHighPopup
            // 
            this.chkHighPopup.AutoSize = true;
            this.chkHighPopup.Location = new System.Drawing.Point(93, 50);
            this.chkHighPopup.Name = "chkHighPopup";
            this.chkHighPopup.Size = new System.Drawing.Size(96, 17);
            this.chkHighPopup.TabIndex = 4;
            this.chkHighPopup.Text = "Popup window";
            this.chkHighPopup.UseVisualStyleBackColor = true;
            // 
            // chkHighEmail
            // 
            this.chkHighEmail.AutoSize = true;
            this.chkHighEmail.Location = new System.Drawing.Point(213, 50);
            this.chkHighEmail.Name = "chkHighEmail";
            this.chkHighEmail.Size = new System.Drawing.Size(55, 17);
            this.chkHighEmail.TabIndex = 5;
            this.chkHighEmail.Text = "E-mail";
            this.chkHighEmail.UseVisualStyleBackColor = true;
            // 
            // lblWavFile
            // 
            this.lblWavFile.AutoSize = true;
            this.lblWavFile.Location = new System.Drawing.Point(12, 185);
            this.lblWavFile.Name = "lblWavFile";
            this.lblWavFile.Size = new System.Drawing.Size(53, 13);
            this.lblWavFile.TabIndex = 2;
            this.lblWavFile.Text = "WAV file:";
            // 
            // txtWavFile
            // 
            this.txtWavFile.Location = new System.Drawing.Point(102, 182);
            this.txtWavFile.Name = "txtWavFile";
            this.txtWavFile.Size = new System.Drawing.Size(270, 20);
            this.txtWavFile.TabIndex = 3;
            // 
            // btnBrowse
            // 
            this.btnBrowse.Location = new System.Drawing.Point(378, 181);
            this.btnBrowse.Name = "btnBrowse";
            this.btnBrowse.Size = new System.Drawing.Size(30, 22);
            this.btnBrowse.TabIndex = 4;
            this.btnBrowse.Text = "...";
            this.btnBrowse.UseVisualStyleBackColor = true;
            this.btnBrowse.Click += new System.EventHandler(this.btnBrowse_Click);
            // 
            // lblEmail
            // 
            this.lblEmail.AutoSize = true;
            this.lblEmail.Location = new System.Drawing.Point(12, 214);
            this.lblEmail.Name = "lblEmail";
            this.lblEmail.Size = new System.Drawing.Size(55, 13);
            this.lblEmail.TabIndex = 5;
            this.lblEmail.Text = "E-mail to:";
            // 
            // txtEmail
            // 
            this.txtEmail.Location = new System.Drawing.Point(102, 211);
            this.txtEmail.Name = "txtEmail";
            this.txtEmail.Size = new System.Drawing.Size(306, 20);
            this.txtEmail.TabIndex = 6;
            // 
            // gbSmtp
            // 
            this.gbSmtp.Controls.Add(this.lblSmtpServer);
            this.gbSmtp.Controls.Add(this.txtSmtpServer);
            this.gbSmtp.Controls.Add(this.lblSmtpPort);
            this.gbSmtp.Controls.Add(this.nudSmtpPort);
            this.gbSmtp.Controls.Add(this.chkSmtpAuthorization);
            this.gbSmtp.Controls.Add(this.lblSmtpUser);
            this.gbSmtp.Controls.Add(this.txtSmtpUser);
            this.gbSmtp.Controls.Add(this.lblSmtpPassword);
            this.gbSmtp.Controls.Add(this.txtSmtpPassword);
            this.gbSmtp.Location = new System.Drawing.Point(12, 242);
            this.gbSmtp.Name = "gbSmtp";
            this.gbSmtp.Size = new System.Drawing.Size(396, 130);
            this.gbSmtp.TabIndex = 7;
            this.gbSmtp.TabStop = false;
            this.gbSmtp.Text = "E-mail (SMTP) server";
            // 
            // lblSmtpServer
            // 
            this.lblSmtpServer.AutoSize = true;
            this.lblSmtpServer.Location = new System.Drawing.Point(10, 24);
            this.lblSmtpServer.Name = "lblSmtpServer";
            this.lblSmtpServer.Size = new System.Drawing.Size(41, 13);
            this.lblSmtpServer.TabIndex = 0;
            this.lblSmtpServer.Text = "Server:";
            // 
            // txtSmtpServer
            // 
            this.txtSmtpServer.Location = new System.Drawing.Point(90, 21);
            this.txtSmtpServer.Name = "txtSmtpServer";
            this.txtSmtpServer.Size = new System.Drawing.Size(180, 20);
            this.txtSmtpServer.TabIndex = 1;
            // 
            // lblSmtpPort
            // 
            this.lblSmtpPort.AutoSize = true;
            this.lblSmtpPort.Location = new System.Drawing.Point(282, 24);
            this.lblSmtpPort.Name = "lblSmtpPort";
            this.lblSmtpPort.Size = new System.Drawing.Size(29, 13);
            this.lblSmtpPort.TabIndex = 2;
            this.lblSmtpPort.Text = "Port:";
            // 
            // nudSmtpPort
            // 
            this.nudSmtpPort.Location = new System.Drawing.Point(318, 21);
            this.nudSmtpPort.Maximum = new decimal(new int[] {
            65535,
            0,
            0,
            0});
            this.nudSmtpPort.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.nudSmtpPort.Name = "nudSmtpPort";
            this.nudSmtpPort.Size = new System.Drawing.Size(66, 20);
            this.nudSmtpPort.TabIndex = 3;
            this.nudSmtpPort.Value = new decimal(new int[] {
            25,
            0,
            0,
            0});
            // 
            // chkSmtpAuthorization
            // 
            this.chkSmtpAuthorization.AutoSize = true;
            this.chkSmtpAuthorization.Location = new System.Drawing.Point(13, 50);
            this.chkSmtpAuthorization.Name = "chkSmtpAuthorization";
            this.chkSmtpAuthorization.Size = new System.Drawing.Size(171, 17);
            this.chkSmtpAuthorization.TabIndex = 4;
            this.chkSmtpAuthorization.Text = "Server requires authorization";
            this.chkSmtpAuthorization.UseVisualStyleBackColor = true;
            this.chkSmtpAuthorization.CheckedChanged += new System.EventHandler(this.chkSmtpAuthorization_CheckedChanged);
            // 
            // lblSmtpUser
            // 
            this.lblSmtpUser.AutoSize = true;
            this.lblSmtpUser.Location = new System.Drawing.Point(10, 77);
            this.lblSmtpUser.Name = "lblSmtpUser";
            this.lblSmtpUser.Size = new System.Drawing.Size(32, 13);
            this.lblSmtpUser.TabIndex = 5;
            this.lblSmtpUser.Text = "User:";
            // 
            // txtSmtpUser
            // 
            this.txtSmtpUser.Location = new System.Drawing.Point(90, 74);
            this.txtSmtpUser.Name = "txtSmtpUser";
            this.txtSmtpUser.Size = new System.Drawing.Size(294, 20);
            this.txtSmtpUser.TabIndex = 6;
            // 
            // lblSmtpPassword
            // 
            this.lblSmtpPassword.AutoSize = true;
            this.lblSmtpPassword.Location = new System.Drawing.Point(10, 103);
            this.lblSmtpPassword.Name = "lblSmtpPassword";
            this.lblSmtpPassword.Size = new System.Drawing.Size(56, 13);
            this.lblSmtpPassword.TabIndex = 7;
            this.lblSmtpPassword.Text = "Password:";
            // 
            // txtSmtpPassword
            // 
            this.txtSmtpPassword.Location = new System.Drawing.Point(90, 100);
            this.txtSmtpPassword.Name = "txtSmtpPassword";
            this.txtSmtpPassword.PasswordChar = '*';
            this.txtSmtpPassword.Size = new System.Drawing.Size(294, 20);
            this.txtSmtpPassword.TabIndex = 8;
            // 
            // btnOK
            // 
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(252, 384);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 8;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(333, 384);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 9;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // AlertDialog
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(420, 419);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.gbSmtp);
            this.Controls.Add(this.txtEmail);
            this.Controls.Add(this.lblEmail);
            this.Controls.Add(this.btnBrowse);
            this.Controls.Add(this.txtWavFile);
            this.Controls.Add(this.lblWavFile);
            this.Controls.Add(this.gbHigh);
            this.Controls.Add(this.gbLow);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AlertDialog";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Temperature Alerts";
            this.gbLow.ResumeLayout(false);
            this.gbLow.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudLow)).EndInit();
            this.gbHigh.ResumeLayout(false);
            this.gbHigh.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudHigh)).EndInit();
            this.gbSmtp.ResumeLayout(false);
            this.gbSmtp.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudSmtpPort)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #region Properties

        /// <summary>
        /// The temperature alerts edited when the dialog is not for humidity. Setting it fills the
        /// controls; the getter returns the same instance, updated in place on OK.
        /// </summary>
        public TemperatureAlerts TempAlerts
        {
            get { return _tempAlerts; }
            set
            {
                _tempAlerts = value;
                // The field is stored first, so the getter returns the value even when it is null
                // or of the wrong kind. In those cases the controls keep their designer defaults.
                if (value == null || _humidity)
                    return;
                // Assigning a NumericUpDown Value outside Minimum..Maximum throws, so a stored
                // limit beyond the range is shown at its nearest end instead.
                nudLow.Value = Fit(nudLow, value.LowAlertTemperature);
                chkLowSound.Checked = value.LowAlertSound;
                chkLowPopup.Checked = value.LowAlertPopup;
                chkLowEmail.Checked = value.LowAlertEmail;
                nudHigh.Value = Fit(nudHigh, value.HighAlertTemperature);
                chkHighSound.Checked = value.HighAlertSound;
                chkHighPopup.Checked = value.HighAlertPopup;
                chkHighEmail.Checked = value.HighAlertEmail;
                ShowCommon(value.WavFile, value.Email, value.SmtpServer, value.SmtpPort,
                    value.SmtpUser, value.SmtpPassword, value.SmtpAuthorization);
            }
        }

        /// <summary>
        /// The humidity alerts edited when the dialog is for humidity. Setting it fills the
        /// controls; the getter returns the same instance, updated in place on OK.
        /// </summary>
        public HumidityAlerts HumidityAlerts
        {
            get { return _humidityAlerts; }
            set
            {
                _humidityAlerts = value;
                // Same rule as the temperature setter: the humidity object loads the controls only
                // when the dialog was built for humidity.
                if (value == null || !_humidity)
                    return;
                nudLow.Value = Fit(nudLow, value.LowAlertHumidity);
                chkLowSound.Checked = value.LowAlertSound;
                chkLowPopup.Checked = value.LowAlertPopup;
                chkLowEmail.Checked = value.LowAlertEmail;
                nudHigh.Value = Fit(nudHigh, value.HighAlertHumidity);
                chkHighSound.Checked = value.HighAlertSound;
                chkHighPopup.Checked = value.HighAlertPopup;
                chkHighEmail.Checked = value.HighAlertEmail;
                ShowCommon(value.WavFile, value.Email, value.SmtpServer, value.SmtpPort,
                    value.SmtpUser, value.SmtpPassword, value.SmtpAuthorization);
            }
        }

        #endregion

        #region Implementation

        private static decimal Fit(NumericUpDown nud, decimal value)
        {
            // Clamps to the control's own range. With 0..100, 120 gives Min(100, 120) = 100 and
            // then Max(0, 100) = 100; -5 gives Min(100, -5) = -5 and then Max(0, -5) = 0.
            return Math.Max(nud.Minimum, Math.Min(nud.Maximum, value));
        }

        /// <summary>
        /// Fills the controls both alert kinds share. Null strings (missing registry values) show
        /// as empty, and a port that is not a number in 1..65535 shows as 25.
        /// </summary>
        private void ShowCommon(string wavFile, string email, string server, string port,
            string user, string password, bool authorization)
        {
            txtWavFile.Text = wavFile ?? "";
            txtEmail.Text = email ?? "";
            txtSmtpServer.Text = server ?? "";
            int p;
            // TryParse returns false for null, so a missing port also becomes 25. "587" gives 587;
            // "abc", "0" and "70000" all give 25. This keeps the assignment below inside the
            // control's 1..65535 range, which would otherwise throw.
            if (!int.TryParse(port, NumberStyles.Integer, CultureInfo.InvariantCulture, out p) || p < 1 || p > 65535)
                p = 25;
            nudSmtpPort.Value = p;
            txtSmtpUser.Text = user ?? "";
            txtSmtpPassword.Text = password ?? "";
            chkSmtpAuthorization.Checked = authorization;
            // Setting Checked raises CheckedChanged only when the value changes, so this explicit
            // call covers the case where it stays the same.
            UpdateEnabled();
        }

        /// <summary>
        /// The port as integer text, which TemperatureAlerts.Test and HumidityAlerts.Test parse.
        /// </summary>
        private string PortText
        {
            // The port box has no decimal places, so the cast drops nothing. A value of 587
            // becomes "587", the same integer form that ShowCommon parses back when the dialog is
            // next loaded.
            get { return ((int)nudSmtpPort.Value).ToString(CultureInfo.InvariantCulture); }
        }

        /// <summary>
        /// User and password only matter, and are only editable, when the server needs
        /// authorization.
        /// </summary>
        private void UpdateEnabled()
        {
            // Disabling only blocks editing: the boxes keep their text, and OK still writes the
            // user and password back.
            txtSmtpUser.Enabled = chkSmtpAuthorization.Checked;
            txtSmtpPassword.Enabled = chkSmtpAuthorization.Checked;
        }

        private void chkSmtpAuthorization_CheckedChanged(object sender, EventArgs e)
        {
            UpdateEnabled();
        }

        private void btnBrowse_Click(object sender, EventArgs e)
        {
            // The using block disposes the file dialog whether or not a file was chosen.
            using (OpenFileDialog ofd = new OpenFileDialog())
            {
                ofd.Title = "Alert Sound";
                ofd.Filter = "Wave files (*.wav)|*.wav|All files (*.*)|*.*";
                // Passing this as owner keeps the file dialog modal over the alerts dialog. If it
                // is cancelled, the WAV path stays as it was.
                if (ofd.ShowDialog(this) == DialogResult.OK)
                    txtWavFile.Text = ofd.FileName;
            }
        }

        /// <summary>
        /// Writes the controls into the alerts object the dialog edits. Only OK does this, so
        /// Cancel leaves the object as it was.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            // btnOK's DialogResult closes the form after this handler runs. When the matching
            // object is null, nothing is written but the dialog still returns OK.
            if (_humidity && _humidityAlerts != null)
            {
                HumidityAlerts a = _humidityAlerts;
                // Already clamped to the control's range by the NumericUpDown, so the limit is
                // stored as shown.
                a.LowAlertHumidity = nudLow.Value;
                a.LowAlertSound = chkLowSound.Checked;
                a.LowAlertPopup = chkLowPopup.Checked;
                a.LowAlertEmail = chkLowEmail.Checked;
                a.HighAlertHumidity = nudHigh.Value;
                a.HighAlertSound = chkHighSound.Checked;
                a.HighAlertPopup = chkHighPopup.Checked;
                a.HighAlertEmail = chkHighEmail.Checked;
                a.WavFile = txtWavFile.Text;
                a.Email = txtEmail.Text;
                a.SmtpServer = txtSmtpServer.Text;
                // Stored as text because the alerts objects keep the port as a string; PortText
                // gives plain digits.
                a.SmtpPort = PortText;
                a.SmtpUser = txtSmtpUser.Text;
                a.SmtpPassword = txtSmtpPassword.Text;
                a.SmtpAuthorization = chkSmtpAuthorization.Checked;
            }
            else if (!_humidity && _tempAlerts != null)
            {
                // Same copy as the humidity branch, into the temperature limits.
                TemperatureAlerts a = _tempAlerts;
                a.LowAlertTemperature = nudLow.Value;
                a.LowAlertSound = chkLowSound.Checked;
                a.LowAlertPopup = chkLowPopup.Checked;
                a.LowAlertEmail = chkLowEmail.Checked;
                a.HighAlertTemperature = nudHigh.Value;
                a.HighAlertSound = chkHighSound.Checked;
                a.HighAlertPopup = chkHighPopup.Checked;
                a.HighAlertEmail = chkHighEmail.Checked;
                a.WavFile = txtWavFile.Text;
                a.Email = txtEmail.Text;
                a.SmtpServer = txtSmtpServer.Text;
                a.SmtpPort = PortText;
                a.SmtpUser = txtSmtpUser.Text;
                a.SmtpPassword = txtSmtpPassword.Text;
                a.SmtpAuthorization = chkSmtpAuthorization.Checked;
            }
        }

        #endregion
    }
}
