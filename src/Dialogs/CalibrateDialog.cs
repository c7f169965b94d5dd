/*
 * A modal dialog for one decimal calibration offset, held in a single spinner. The caller sets
 * Calibration, shows the form and reads Calibration back when the result is OK. The OK and Cancel
 * buttons close the dialog through their DialogResult values, and Enter and Escape map to them.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DirecTemp.Dialogs
{
    /// <summary>
    /// Edits one calibration offset, which the device tab adds to every reading. The caller fills
    /// Calibration and reads it back on OK.
    /// </summary>
    public class CalibrateDialog : System.Windows.Forms.Form
    {
        private System.Windows.Forms.Label lblInfo;
        private System.Windows.Forms.Label lblCalibration;
        private System.Windows.Forms.NumericUpDown nudCalibration;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public CalibrateDialog()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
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

        private void InitializeComponent()
        {
            this.lblInfo = new System.Windows.Forms.Label();
            this.lblCalibration = new System.Windows.Forms.Label();
            this.nudCalibration = new System.Windows.Forms.NumericUpDown();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.nudCalibration)).BeginInit();
            this.SuspendLayout();
            // 
            // lblInfo
            // 
            this.lblInfo.AutoSize = true;
            this.lblInfo.Location = new System.Drawing.Point(12, 12);
            this.lblInfo.Name = "lblInfo";
            this.lblInfo.Size = new System.Drawing.Size(188, 13);
            this.lblInfo.TabIndex = 0;
            this.lblInfo.Text = "The offset is added to every reading.";
            // 
            // lblCalibration
            // 
            this.lblCalibration.AutoSize = true;
            this.lblCalibration.Location = new System.Drawing.Point(12, 42);
            this.lblCalibration.Name = "lblCalibration";
            this.lblCalibration.Size = new System.Drawing.Size(38, 13);
            this.lblCalibration.TabIndex = 1;
            this.lblCalibration.Text = "Offset:";
            // 
            // nudCalibration
            // 
            this.nudCalibration.DecimalPlaces = 2;
            this.nudCalibration.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.nudCalibration.Location = new System.Drawing.Point(72, 40);
            this.nudCalibration.Minimum = new decimal(new int[] {
            100,
            0,
            0,
            -2147483648});
            this.nudCalibration.Name = "nudCalibration";
            this.nudCalibration.Size = new System.Drawing.Size(90, 20);
            this.nudCalibration.TabIndex = 2;
            // 
            // btnOK
            // 
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(64, 76);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 3;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(145, 76);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 4;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // CalibrateDialog
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(234, 111);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.nudCalibration);
            this.Controls.Add(this.lblCalibration);
            this.Controls.Add(this.lblInfo);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CalibrateDialog";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Calibrate";
            ((System.ComponentModel.ISupportInitialize)(this.nudCalibration)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #region Properties

        /// <summary>
        /// The offset, -100 to 100 with two decimals; values outside are clamped.
        /// </summary>
        public decimal Calibration
        {
            get { return nudCalibration.Value; }
            set
            {
                // Rounds to the spinner's two decimals with the default to-even midpoint rule, so
                // 1.005 becomes 1.00 and 1.015 becomes 1.02.
                decimal v = Math.Round(value, nudCalibration.DecimalPlaces);
                // Clamps before assigning because NumericUpDown.Value throws on values outside
                // Minimum and Maximum; 150 becomes 100 and -250 becomes -100.
                nudCalibration.Value = Math.Max(nudCalibration.Minimum, Math.Min(nudCalibration.Maximum, v));
            }
        }

        #endregion
    }
}
