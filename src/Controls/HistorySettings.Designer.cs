namespace DirecTemp.Controls
{
    partial class HistorySettings
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.historyContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.measurementToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.celciusToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.fahrenheitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.kelvinToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.resetPlotToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.scaleMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.fileName = new System.Windows.Forms.Label();
            this.fileNameLabel = new System.Windows.Forms.Label();
            this.btnClearHistory = new System.Windows.Forms.Button();
            this.btnLoadFile = new System.Windows.Forms.Button();
            this.historyReadings = new System.Windows.Forms.RichTextBox();
            this.historyContextMenu.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // historyContextMenu
            // 
            this.historyContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.measurementToolStripMenuItem,
            this.resetPlotToolStripMenuItem,
            this.scaleMenuItem});
            this.historyContextMenu.Name = "historyContextMenu";
            this.historyContextMenu.Size = new System.Drawing.Size(148, 70);
            // 
            // measurementToolStripMenuItem
            // 
            this.measurementToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.celciusToolStripMenuItem,
            this.fahrenheitToolStripMenuItem,
            this.kelvinToolStripMenuItem});
            this.measurementToolStripMenuItem.Name = "measurementToolStripMenuItem";
            this.measurementToolStripMenuItem.Size = new System.Drawing.Size(147, 22);
            this.measurementToolStripMenuItem.Text = "Measurement";
            // 
            // celciusToolStripMenuItem
            // 
            this.celciusToolStripMenuItem.Name = "celciusToolStripMenuItem";
            this.celciusToolStripMenuItem.Size = new System.Drawing.Size(130, 22);
            this.celciusToolStripMenuItem.Text = "Celsius";
            this.celciusToolStripMenuItem.Click += new System.EventHandler(this.celciusToolStripMenuItem_Click);
            // 
            // fahrenheitToolStripMenuItem
            // 
            this.fahrenheitToolStripMenuItem.Name = "fahrenheitToolStripMenuItem";
            this.fahrenheitToolStripMenuItem.Size = new System.Drawing.Size(130, 22);
            this.fahrenheitToolStripMenuItem.Text = "Fahrenheit";
            this.fahrenheitToolStripMenuItem.Click += new System.EventHandler(this.fahrenheitToolStripMenuItem_Click);
            // 
            // kelvinToolStripMenuItem
            // 
            this.kelvinToolStripMenuItem.Name = "kelvinToolStripMenuItem";
            this.kelvinToolStripMenuItem.Size = new System.Drawing.Size(130, 22);
            this.kelvinToolStripMenuItem.Text = "Kelvin";
            this.kelvinToolStripMenuItem.Click += new System.EventHandler(this.kelvinToolStripMenuItem_Click);
            // 
            // resetPlotToolStripMenuItem
            // 
            this.resetPlotToolStripMenuItem.Name = "resetPlotToolStripMenuItem";
            this.resetPlotToolStripMenuItem.Size = new System.Drawing.Size(147, 22);
            this.resetPlotToolStripMenuItem.Text = "Reset Plot";
            this.resetPlotToolStripMenuItem.Click += new System.EventHandler(this.resetPlotToolStripMenuItem_Click);
            // 
            // scaleMenuItem
            // 
            this.scaleMenuItem.Name = "scaleMenuItem";
            this.scaleMenuItem.Size = new System.Drawing.Size(147, 22);
            this.scaleMenuItem.Text = "Scale";
            this.scaleMenuItem.Click += new System.EventHandler(this.scaleMenuItem_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.fileName);
            this.groupBox1.Controls.Add(this.fileNameLabel);
            this.groupBox1.Controls.Add(this.btnClearHistory);
            this.groupBox1.Controls.Add(this.btnLoadFile);
            this.groupBox1.Controls.Add(this.historyReadings);
            this.groupBox1.Location = new System.Drawing.Point(3, 13);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(247, 484);
            this.groupBox1.TabIndex = 14;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Data";
            // 
            // fileName
            // 
            this.fileName.Location = new System.Drawing.Point(27, 20);
            this.fileName.Name = "fileName";
            this.fileName.Size = new System.Drawing.Size(204, 13);
            this.fileName.TabIndex = 5;
            this.fileName.Text = "N/A";
            // 
            // fileNameLabel
            // 
            this.fileNameLabel.AutoSize = true;
            this.fileNameLabel.Location = new System.Drawing.Point(6, 20);
            this.fileNameLabel.Name = "fileNameLabel";
            this.fileNameLabel.Size = new System.Drawing.Size(29, 13);
            this.fileNameLabel.TabIndex = 4;
            this.fileNameLabel.Text = "File: ";
            // 
            // btnClearHistory
            // 
            this.btnClearHistory.Location = new System.Drawing.Point(86, 456);
            this.btnClearHistory.Name = "btnClearHistory";
            this.btnClearHistory.Size = new System.Drawing.Size(75, 23);
            this.btnClearHistory.TabIndex = 2;
            this.btnClearHistory.Text = "Clear";
            this.btnClearHistory.UseVisualStyleBackColor = true;
            this.btnClearHistory.Click += new System.EventHandler(this.btnClearHistory_Click);
            // 
            // btnLoadFile
            // 
            this.btnLoadFile.Location = new System.Drawing.Point(167, 456);
            this.btnLoadFile.Name = "btnLoadFile";
            this.btnLoadFile.Size = new System.Drawing.Size(75, 23);
            this.btnLoadFile.TabIndex = 3;
            this.btnLoadFile.Text = "Load...";
            this.btnLoadFile.UseVisualStyleBackColor = true;
            this.btnLoadFile.Click += new System.EventHandler(this.btnLoadFile_Click);
            // 
            // historyReadings
            // 
            this.historyReadings.Location = new System.Drawing.Point(6, 36);
            this.historyReadings.Name = "historyReadings";
            this.historyReadings.Size = new System.Drawing.Size(236, 414);
            this.historyReadings.TabIndex = 0;
            this.historyReadings.Text = "";
            // 
            // HistorySettings
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ContextMenuStrip = this.historyContextMenu;
            this.Controls.Add(this.groupBox1);
            this.Name = "HistorySettings";
            this.Size = new System.Drawing.Size(254, 500);
            this.historyContextMenu.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.ContextMenuStrip historyContextMenu;
        private System.Windows.Forms.ToolStripMenuItem measurementToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem celciusToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem fahrenheitToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem kelvinToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem resetPlotToolStripMenuItem;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Button btnClearHistory;
        private System.Windows.Forms.Button btnLoadFile;
        private System.Windows.Forms.RichTextBox historyReadings;
        private System.Windows.Forms.ToolStripMenuItem scaleMenuItem;
        private System.Windows.Forms.Label fileNameLabel;
        private System.Windows.Forms.Label fileName;
    }
}
