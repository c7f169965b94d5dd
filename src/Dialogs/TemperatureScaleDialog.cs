/*
 * A modal dialog that chooses between automatic y-axis scaling and a fixed range held in two
 * spinners. ScaleMin and ScaleMax pass through Fit, which rounds and clamps each value to its own
 * spinner. The auto scale check box enables or disables both spinners through UpdateEnabled, which
 * runs once from the constructor and again on every change.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DirecTemp.Dialogs
{
    /// <summary>
    /// Edits the y-axis scale of a plot: auto scale, or a fixed minimum and maximum in the plot's
    /// current unit. The caller fills the properties, shows the dialog and reads them back on OK.
    /// </summary>
    public class TemperatureScaleDialog : System.Windows.Forms.Form
    {
        private System.Windows.Forms.CheckBox chkAutoScale;
        private System.Windows.Forms.Label lblMin;
        private System.Windows.Forms.NumericUpDown nudMin;
        private System.Windows.Forms.Label lblMax;
        private System.Windows.Forms.NumericUpDown nudMax;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// humidity only swaps the temperature title for the humidity one.
        /// </summary>
        public TemperatureScaleDialog(bool humidity)
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            if (humidity)
                this.Text = "Humidity Scale";
            // Syncs the spinners to the check box at the start, because CheckedChanged only runs
            // on a later change.
            UpdateEnabled();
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
            this.chkAutoScale = new System.Windows.Forms.CheckBox();
            this.lblMin = new System.Windows.Forms.Label();
            this.nudMin = new System.Windows.Forms.NumericUpDown();
            this.lblMax = new System.Windows.Forms.Label();
            this.nudMax = new System.Windows.Forms.NumericUpDown();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.nudMin)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudMax)).BeginInit();
            this.SuspendLayout();
            // 
            // chkAutoScale
            // 
            this.chkAutoScale.AutoSize = true;
            this.chkAutoScale.Location = new System.Drawing.Point(15, 12);
            this.chkAutoScale.Name = "chkAutoScale";
            this.chkAutoScale.Size = new System.Drawing.Size(76, 17);
            this.chkAutoScale.TabIndex = 0;
            this.chkAutoScale.Text = "Auto scale";
            this.chkAutoScale.UseVisualStyleBackColor = true;
            this.chkAutoScale.CheckedChanged += new System.EventHandler(this.chkAutoScale_CheckedChanged);
            // 
            // lblMin
            // 
            this.lblMin.AutoSize = true;
            this.lblMin.Location = new System.Drawing.Point(12, 44);
            this.lblMin.Name = "lblMin";
            this.lblMin.Size = new System.Drawing.Size(51, 13);
            this.lblMin.TabIndex = 1;
            this.lblMin.Text = "Minimum:";
            // 
            // nudMin
            // 
            this.nudMin.DecimalPlaces = 2;
            this.nudMin.Location = new System.Drawing.Point(90, 42);
            this.nudMin.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.nudMin.Minimum = new decimal(new int[] {
            1000,
            0,
            0,
            -2147483648});
            this.nudMin.Name = "nudMin";
            this.nudMin.Size = new System.Drawing.Size(90, 20);
            this.nudMin.TabIndex = 2;
            // 
            // lblMax
            // 
            this.lblMax.AutoSize = true;
            this.lblMax.Location = new System.Drawing.Point(12, 72);
            this.lblMax.Name = "lblMax";
            this.lblMax.Size = new System.Drawing.Size(54, 13);
            this.lblMax.TabIndex = 3;
            this.lblMax.Text = "Maximum:";
            // 
            // nudMax
            // 
            this.nudMax.DecimalPlaces = 2;
            this.nudMax.Location = new System.Drawing.Point(90, 70);
            this.nudMax.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.nudMax.Minimum = new decimal(new int[] {
            1000,
            0,
            0,
            -2147483648});
            this.nudMax.Name = "nudMax";
            this.nudMax.Size = new System.Drawing.Size(90, 20);
            this.nudMax.TabIndex = 4;
            // 
            // btnOK
            // 
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(24, 108);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 5;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(105, 108);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 6;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // TemperatureScaleDialog
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(196, 143);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.nudMax);
            this.Controls.Add(this.lblMax);
            this.Controls.Add(this.nudMin);
            this.Controls.Add(this.lblMin);
            this.Controls.Add(this.chkAutoScale);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "TemperatureScaleDialog";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Temperature Scale";
            ((System.ComponentModel.ISupportInitialize)(this.nudMin)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudMax)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #region Properties

        /// <summary>
        /// Hides the obsolete Form.AutoScale; here it means the plot's y-axis auto scale.
        /// </summary>
        public new bool AutoScale
        {
            get { return chkAutoScale.Checked; }
            // When the caller sets a different state, CheckedChanged fires and updates the
            // spinners' enabled state.
            set { chkAutoScale.Checked = value; }
        }

        public decimal ScaleMin
        {
            get { return nudMin.Value; }
            // Each bound is fitted only to its own spinner, so the caller may set the two in
            // either order.
            set { nudMin.Value = Fit(nudMin, value); }
        }

        public decimal ScaleMax
        {
            get { return nudMax.Value; }
            set { nudMax.Value = Fit(nudMax, value); }
        }

        #endregion

        #region Implementation

        /// <summary>
        /// Rounds to the two decimals shown and clamps into the spinner's range, so a value from
        /// the plot never throws.
        /// </summary>
        private static decimal Fit(NumericUpDown nud, decimal value)
        {
            // Rounding first means a value such as 12.345 shows as 12.34 under the default to-even
            // midpoint rule.
            value = Math.Round(value, nud.DecimalPlaces);
            // Then clamps, since NumericUpDown.Value throws out of range; 1234.567 rounds to
            // 1234.57 and then clamps to the spinner's Maximum.
            return Math.Max(nud.Minimum, Math.Min(nud.Maximum, value));
        }

        /// <summary>
        /// Minimum and maximum only apply, and are only editable, while auto scale is off.
        /// </summary>
        private void UpdateEnabled()
        {
            // Disabled spinners keep their values, so ScaleMin and ScaleMax still return the last
            // numbers while auto scale is on.
            nudMin.Enabled = !chkAutoScale.Checked;
            nudMax.Enabled = !chkAutoScale.Checked;
        }

        private void chkAutoScale_CheckedChanged(object sender, EventArgs e)
        {
            UpdateEnabled();
        }

        #endregion
    }
}
