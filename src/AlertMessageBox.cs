/*
 * Shows a dialog with a rich text box for alert messages and a Close button that both Enter and
 * Escape trigger. The constructor builds the designer layout first and then replaces the icon and,
 * for humidity alerts, the caption.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DirecTemp
{
    /// <summary>
    /// Summary description for AlertMessageBox.
    /// </summary>
    public class AlertMessageBox : System.Windows.Forms.Form
    {
        private System.Windows.Forms.Button btnClose;
        public System.Windows.Forms.RichTextBox rtMessages;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public AlertMessageBox(bool isHumidity)
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            // Must follow InitializeComponent, so the skin's icon and the humidity caption
            // overwrite the resource icon and the "Temperature Alert" text set there.
            InitializeSkin(isHumidity);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // Components are released only when disposing is true, meaning a call from Dispose()
            // and not from the finalizer.
            if( disposing )
            {
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AlertMessageBox));
            this.btnClose = new System.Windows.Forms.Button();
            this.rtMessages = new System.Windows.Forms.RichTextBox();
            this.SuspendLayout();
            // 
            // btnClose
            // 
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnClose.Location = new System.Drawing.Point(558, 283);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(75, 23);
            this.btnClose.TabIndex = 1;
            this.btnClose.Text = "Close";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // rtMessages
            // 
            this.rtMessages.Location = new System.Drawing.Point(34, 19);
            this.rtMessages.Name = "rtMessages";
            this.rtMessages.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.Vertical;
            this.rtMessages.Size = new System.Drawing.Size(599, 239);
            this.rtMessages.TabIndex = 2;
            this.rtMessages.Text = "";
            // 
            // AlertMessageBox
            // 
            this.AcceptButton = this.btnClose;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnClose;
            this.ClientSize = new System.Drawing.Size(667, 318);
            this.Controls.Add(this.rtMessages);
            this.Controls.Add(this.btnClose);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "AlertMessageBox";
            this.Text = "Temperature Alert";
            this.ResumeLayout(false);

        }

        #region Implementation

        private void InitializeSkin(bool isHumidity)
        {
            Skin skin = new Skin();
            this.Icon = skin.Icon;
            if (isHumidity)
                this.Text = "Humidity Alert";
        }

        #endregion

        private void btnClose_Click(object sender, EventArgs e)
        {
            Close();
        }
    }
}
