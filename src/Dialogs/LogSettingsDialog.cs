/*
 * A modal dialog whose two spinners and check box hold a polling interval and an Auto Log flag.
 * Each property reads or writes its control directly, and the setters clamp into the spinner's
 * range, so the caller can pass stored values without checking them. After an OK result the caller
 * reads Minutes, Seconds and AutoLog, or the combined PollingInterval.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using DirecTemp.Model;

namespace DirecTemp.Dialogs
{
    /// <summary>
    /// Edits a device tab's polling interval (minutes and seconds, like the tab's spinners) and its
    /// Auto Log flag. The caller fills the properties and reads them back on OK.
    /// </summary>
    public class LogSettingsDialog : System.Windows.Forms.Form
    {
        private System.Windows.Forms.Label lblInterval;
        private System.Windows.Forms.Label lblMinutes;
        private System.Windows.Forms.NumericUpDown nudMinutes;
        private System.Windows.Forms.Label lblSeconds;
        private System.Windows.Forms.NumericUpDown nudSeconds;
        private System.Windows.Forms.CheckBox chkAutoLog;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// humidity only changes the title.
        /// </summary>
        public LogSettingsDialog(bool humidity)
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            if (humidity)
                this.Text = "Humidity Log Settings";
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates and places the controls; the seconds spinner starts at its minimum of 1, so
        /// Seconds never reads 0 even when Minutes is 0.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblInterval = new System.Windows.Forms.Label();
            this.lblMinutes = new System.Windows.Forms.Label();
            this.nudMinutes = new System.Windows.Forms.NumericUpDown();
            this.lblSeconds = new System.Windows.Forms.Label();
            this.nudSeconds = new System.Windows.Forms.NumericUpDown();
            this.chkAutoLog = new System.Windows.Forms.CheckBox();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.nudMinutes)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudSeconds)).BeginInit();
            this.SuspendLayout();
            // 
            // lblInterval
            // 
            this.lblInterval.AutoSize = true;
            this.lblInterval.Location = new System.Drawing.Point(12, 12);
            this.lblInterval.Name = "lblInterval";
            this.lblInterval.Size = new System.Drawing.Size(83, 13);
            this.lblInterval.TabIndex = 0;
            this.lblInterval.Text = "Polling interval:";
            // 
            // lblMinutes
            // 
            this.lblMinutes.AutoSize = true;
            this.lblMinutes.Location = new System.Drawing.Point(12, 40);
            this.lblMinutes.Name = "lblMinutes";
            this.lblMinutes.Size = new System.Drawing.Size(47, 13);
            this.lblMinutes.TabIndex = 1;
            this.lblMinutes.Text = "Minutes:";
            // 
            // nudMinutes
            // 
            this.nudMinutes.Location = new System.Drawing.Point(72, 38);
            this.nudMinutes.Maximum = new decimal(new int[] {
            59,
            0,
            0,
            0});
            this.nudMinutes.Name = "nudMinutes";
            this.nudMinutes.Size = new System.Drawing.Size(50, 20);
            this.nudMinutes.TabIndex = 2;
            // 
            // lblSeconds
            // 
            this.lblSeconds.AutoSize = true;
            this.lblSeconds.Location = new System.Drawing.Point(138, 40);
            this.lblSeconds.Name = "lblSeconds";
            this.lblSeconds.Size = new System.Drawing.Size(52, 13);
            this.lblSeconds.TabIndex = 3;
            this.lblSeconds.Text = "Seconds:";
            // 
            // nudSeconds
            // 
            this.nudSeconds.Location = new System.Drawing.Point(200, 38);
            this.nudSeconds.Maximum = new decimal(new int[] {
            60,
            0,
            0,
            0});
            this.nudSeconds.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.nudSeconds.Name = "nudSeconds";
            this.nudSeconds.Size = new System.Drawing.Size(50, 20);
            this.nudSeconds.TabIndex = 4;
            this.nudSeconds.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // chkAutoLog
            // 
            this.chkAutoLog.AutoSize = true;
            this.chkAutoLog.Location = new System.Drawing.Point(15, 72);
            this.chkAutoLog.Name = "chkAutoLog";
            this.chkAutoLog.Size = new System.Drawing.Size(224, 17);
            this.chkAutoLog.TabIndex = 5;
            this.chkAutoLog.Text = "Auto Log (start logging when found)";
            this.chkAutoLog.UseVisualStyleBackColor = true;
            // 
            // btnOK
            // 
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(94, 106);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 6;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(175, 106);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 7;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // LogSettingsDialog
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(264, 141);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.chkAutoLog);
            this.Controls.Add(this.nudSeconds);
            this.Controls.Add(this.lblSeconds);
            this.Controls.Add(this.nudMinutes);
            this.Controls.Add(this.lblMinutes);
            this.Controls.Add(this.lblInterval);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "LogSettingsDialog";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Log Settings";
            ((System.ComponentModel.ISupportInitialize)(this.nudMinutes)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudSeconds)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #region Properties

        /// <summary>
        /// 0 to 59; values outside are clamped.
        /// </summary>
        public int Minutes
        {
            // The spinner shows no decimals, so the cast loses nothing.
            get { return (int)nudMinutes.Value; }
            // The int converts to decimal for the clamp; 75 becomes 59 and -3 becomes 0, avoiding
            // the exception Value throws out of range.
            set { nudMinutes.Value = Math.Max(nudMinutes.Minimum, Math.Min(nudMinutes.Maximum, value)); }
        }

        /// <summary>
        /// 1 to 60, as the device tab's seconds spinner; values outside are clamped.
        /// </summary>
        public int Seconds
        {
            get { return (int)nudSeconds.Value; }
            // A stored 0 becomes 1 and 90 becomes 60.
            set { nudSeconds.Value = Math.Max(nudSeconds.Minimum, Math.Min(nudSeconds.Maximum, value)); }
        }

        public bool AutoLog
        {
            get { return chkAutoLog.Checked; }
            set { chkAutoLog.Checked = value; }
        }

        /// <summary>
        /// The interval the spinners give, for example 2 minutes and 30 seconds give 150 seconds.
        /// </summary>
        public TimeSpan PollingInterval
        {
            // Computed on each read from the two spinner values, not from the Minutes and Seconds
            // properties.
            get { return UnitConversion.FromMinuteSeconds(nudMinutes.Value, nudSeconds.Value); }
        }

        #endregion
    }
}
