/*
 * Per-device panel for a sensor that reports temperature and humidity in one sample over HID. A
 * timer asks the device for a sample every poll interval, and ReadDevice handles each reply: it
 * parses the sample, adds the calibration offsets, checks alerts, updates the current, min and max
 * labels, and adds the point to the two plots. Two on/off states drive the panel. Reading keeps
 * samples in a temporary read file that the Save button can copy elsewhere; logging appends them
 * to a chosen log file and always switches reading on with it. Calibration, poll interval, log
 * file, auto-log, auto-save, unit, alias and alerts are stored in the registry per serial number,
 * loaded in the constructor and written back when a dialog or spinner changes them. The panel
 * hands its context-menu items to both plots, and Close flushes pending data and deletes the
 * temporary read file.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.IO;
using DirecTemp.Dialogs;
using DirecTemp.Model;

namespace DirecTemp.Controls
{
    /// <summary>
    /// One instance serves one device. It works on the temperature and humidity plots passed to its
    /// constructor and does not dispose them.
    /// </summary>
    public class HumidityTempSettings : UserControl
    {
        /// <summary>
        /// Owns both context menus, which are created with it, so disposing it disposes them. The
        /// timer is not added to it, which is why Dispose releases the timer separately.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private ContextMenuStrip deviceTabContextMenu;
        private ToolStripMenuItem measurementToolStripMenuItem;
        private ToolStripMenuItem celciusToolStripMenuItem;
        private ToolStripMenuItem fahrenheitToolStripMenuItem;
        private ToolStripMenuItem kelvinToolStripMenuItem;
        private ContextMenuStrip deviceTabContextMenuHumidity;
        private ToolStripMenuItem calibrateHumidityToolStripMenuItem;
        private ToolStripMenuItem calibrateTempToolStripMenuItem;
        private ToolStripMenuItem aliasToolStripMenuItem;
        private ToolStripMenuItem aliasHumidityToolStripMenuItem;
        private ToolStripMenuItem alertsHumidityToolStripMenuItem;
        private ToolStripMenuItem alertsTempToolStripMenuItem;
        private ToolStripMenuItem scaleTempMenuItem;
        private ToolStripMenuItem scaleHumidityMenuItem;
        private ToolStripMenuItem startToolStripMenuItem;
        private ToolStripMenuItem startHumidityToolStripMenuItem;
        private ToolStripMenuItem settingsToolStripMenuItem;
        private ToolStripMenuItem settingsHumidityToolStripMenuItem;
        private ToolStripMenuItem pollToolStripMenuItem;
        private ToolStripMenuItem pollHumidityToolStripMenuItem;
        /// <summary>
        /// SynchronizingObject is this control, so Elapsed runs on the UI thread and timer_Elapsed
        /// can touch controls. Each tick sends one sample request.
        /// </summary>
        private System.Timers.Timer timer;
        private GroupBox gbReadings;
        private Label label11;
        private Button _buttonSave;
        private Button btnClear;
        private Button btnPoll;
        private Label lbMaxHumidity;
        private Label lbMinHumidity;
        private Label lbCurrentHumidity;
        private Label label1;
        private Label label2;
        private Label lblCurrentTemp;
        private Label lbMaxTemp;
        private Label lbMinTemp;
        private Label lbCurrentTemp;
        private Label label4;
        private Label label3;
        private GroupBox groupBox4;
        private RichTextBox tbFirmware;
        private GroupBox gbLogging;
        private Label label7;
        private NumericUpDown nbSeconds;
        private Label label6;
        private RichTextBox tbComment;
        private Button btnLog;
        private TextBox tbFilename;
        private Label label5;
        private Label label8;
        private NumericUpDown nbMinutes;
        private Button btnFile;
        private Label label9;

        private readonly TemperaturePlot _tempPlot;
        private readonly HumidityPlot _humidityPlot;
        
        /// <summary>
        /// Added to every parsed temperature before alerts, display and logging. It is 0 when the
        /// registry holds the -1 marker or calibration is disabled.
        /// </summary>
        private decimal _calibration;
        /// <summary>
        /// Humidity counterpart of _calibration, added to every parsed humidity in ReadDevice.
        /// </summary>
        private decimal _humidityCalibration;
        /// <summary>
        /// Both calibration flags come from the same constructor argument. They decide whether
        /// calibration is read from the registry and whether BuildContextMenu shows the calibrate
        /// items.
        /// </summary>
        private readonly bool _canCalibrateHumidity;
        private readonly bool _canCalibrate;

        private string _serialNumber;
        /// <summary>
        /// Receives samples while logging. Its file name is the log file the user picked or the one
        /// stored in the registry.
        /// </summary>
        private readonly LogData _logData;
        /// <summary>
        /// Receives samples while only reading. It writes to a serial-number-based temporary file
        /// and is replaced by a new instance after each Save.
        /// </summary>
        private LogData _readData;
        /// <summary>
        /// Default for _autoSave until the registry supplies a value. _autoSave is handed to both
        /// LogData objects as SavePointsAt.
        /// </summary>
        private const int AutoSavePoints = 1;
        private int _autoSave;
        private string _logFile;
        /// <summary>
        /// These two flags gate ReadDevice. A sample report is dropped unless one of them is set,
        /// and logging takes precedence when choosing where the sample is stored.
        /// </summary>
        private bool _isReading;
        private bool _isLogging;
        private bool _autoLog;

        /// <summary>
        /// Stored from the constructor. ReadDevice and SendDeviceCommand look the handle up by
        /// serial number on every call instead.
        /// </summary>
        private IntPtr _devHandle;

        private TemperatureAlerts _tempAlerts;
        private HumidityAlerts _humidityAlerts;

        /// <summary>
        /// The components container is always non-null after InitializeComponent, so the timer is
        /// disposed here in the normal path.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
                timer.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds two parallel menus, one for temperature and one for humidity; the humidity menu
        /// reuses the alias, read, start and settings handlers. The calibrate items start hidden
        /// and have no Click handler until BuildContextMenu runs. Only the temperature menu is
        /// assigned to this control. The timer is enabled here with a 5000 ms interval, so it ticks
        /// from construction on. nbMinutes accepts 0–59 and nbSeconds accepts 0–60, in 0.25 steps.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            deviceTabContextMenu = new ContextMenuStrip(this.components);
            aliasToolStripMenuItem = new ToolStripMenuItem();
            measurementToolStripMenuItem = new ToolStripMenuItem();
            celciusToolStripMenuItem = new ToolStripMenuItem();
            fahrenheitToolStripMenuItem = new ToolStripMenuItem();
            kelvinToolStripMenuItem = new ToolStripMenuItem();
            pollToolStripMenuItem = new ToolStripMenuItem();
            calibrateTempToolStripMenuItem = new ToolStripMenuItem();
            startToolStripMenuItem = new ToolStripMenuItem();
            settingsToolStripMenuItem = new ToolStripMenuItem();
            alertsTempToolStripMenuItem = new ToolStripMenuItem();
            scaleTempMenuItem = new ToolStripMenuItem();

            deviceTabContextMenuHumidity = new ContextMenuStrip(this.components);
            aliasHumidityToolStripMenuItem = new ToolStripMenuItem();
            pollHumidityToolStripMenuItem = new ToolStripMenuItem();
            calibrateHumidityToolStripMenuItem = new ToolStripMenuItem();
            startHumidityToolStripMenuItem = new ToolStripMenuItem();
            settingsHumidityToolStripMenuItem = new ToolStripMenuItem();
            alertsHumidityToolStripMenuItem = new ToolStripMenuItem();
            scaleHumidityMenuItem = new ToolStripMenuItem();

            timer = new System.Timers.Timer();
            gbReadings = new System.Windows.Forms.GroupBox();
            label11 = new System.Windows.Forms.Label();
            _buttonSave = new System.Windows.Forms.Button();
            btnClear = new System.Windows.Forms.Button();
            btnPoll = new System.Windows.Forms.Button();
            lbMaxHumidity = new System.Windows.Forms.Label();
            lbMinHumidity = new System.Windows.Forms.Label();
            lbCurrentHumidity = new System.Windows.Forms.Label();
            label1 = new System.Windows.Forms.Label();
            label2 = new System.Windows.Forms.Label();
            lblCurrentTemp = new System.Windows.Forms.Label();
            lbMaxTemp = new System.Windows.Forms.Label();
            lbMinTemp = new System.Windows.Forms.Label();
            lbCurrentTemp = new System.Windows.Forms.Label();
            label4 = new System.Windows.Forms.Label();
            label3 = new System.Windows.Forms.Label();
            groupBox4 = new System.Windows.Forms.GroupBox();
            tbFirmware = new System.Windows.Forms.RichTextBox();
            gbLogging = new System.Windows.Forms.GroupBox();
            label7 = new System.Windows.Forms.Label();
            nbSeconds = new System.Windows.Forms.NumericUpDown();
            label6 = new System.Windows.Forms.Label();
            tbComment = new System.Windows.Forms.RichTextBox();
            btnLog = new System.Windows.Forms.Button();
            tbFilename = new System.Windows.Forms.TextBox();
            label5 = new System.Windows.Forms.Label();
            label8 = new System.Windows.Forms.Label();
            nbMinutes = new System.Windows.Forms.NumericUpDown();
            btnFile = new System.Windows.Forms.Button();
            label9 = new System.Windows.Forms.Label();
            deviceTabContextMenu.SuspendLayout();
            deviceTabContextMenuHumidity.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(timer)).BeginInit();
            gbReadings.SuspendLayout();
            groupBox4.SuspendLayout();
            gbLogging.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(nbSeconds)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(nbMinutes)).BeginInit();
            this.SuspendLayout();

            // 
            // deviceTabContextMenu
            // 
            deviceTabContextMenu.Items.AddRange(new ToolStripItem[] {
            this.aliasToolStripMenuItem,
            this.measurementToolStripMenuItem,
            this.pollToolStripMenuItem,
            this.calibrateTempToolStripMenuItem,
            this.startToolStripMenuItem,
            this.settingsToolStripMenuItem,
            this.alertsTempToolStripMenuItem,
            this.scaleTempMenuItem});
            deviceTabContextMenu.Name = "deviceTabContextMenu";
            deviceTabContextMenu.Size = new System.Drawing.Size(193, 180);
            // 
            // aliasToolStripMenuItem
            // 
            aliasToolStripMenuItem.Name = "aliasToolStripMenuItem";
            aliasToolStripMenuItem.Size = new System.Drawing.Size(192, 22);
            aliasToolStripMenuItem.Text = "Alias";
            aliasToolStripMenuItem.Click += new System.EventHandler(aliasToolStripMenuItem_Click);
            // 
            // measurementToolStripMenuItem
            // 
            measurementToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
            this.celciusToolStripMenuItem,
            this.fahrenheitToolStripMenuItem,
            this.kelvinToolStripMenuItem});
            measurementToolStripMenuItem.Name = "measurementToolStripMenuItem";
            measurementToolStripMenuItem.Size = new System.Drawing.Size(192, 22);
            measurementToolStripMenuItem.Text = "Measurement";
            // 
            // celciusToolStripMenuItem
            // 
            celciusToolStripMenuItem.Name = "celciusToolStripMenuItem";
            celciusToolStripMenuItem.Size = new System.Drawing.Size(130, 22);
            celciusToolStripMenuItem.Text = "Celsius";
            celciusToolStripMenuItem.Click += new System.EventHandler(celciusToolStripMenuItem_Click);
            // 
            // fahrenheitToolStripMenuItem
            // 
            fahrenheitToolStripMenuItem.Name = "fahrenheitToolStripMenuItem";
            fahrenheitToolStripMenuItem.Size = new System.Drawing.Size(130, 22);
            fahrenheitToolStripMenuItem.Text = "Fahrenheit";
            fahrenheitToolStripMenuItem.Click += new System.EventHandler(fahrenheitToolStripMenuItem_Click);
            // 
            // kelvinToolStripMenuItem
            // 
            kelvinToolStripMenuItem.Name = "kelvinToolStripMenuItem";
            kelvinToolStripMenuItem.Size = new System.Drawing.Size(130, 22);
            kelvinToolStripMenuItem.Text = "Kelvin";
            kelvinToolStripMenuItem.Click += new System.EventHandler(kelvinToolStripMenuItem_Click);
            // 
            // pollToolStripMenuItem
            // 
            pollToolStripMenuItem.Name = "pollToolStripMenuItem";
            pollToolStripMenuItem.Size = new System.Drawing.Size(192, 22);
            pollToolStripMenuItem.Text = "Read";
            pollToolStripMenuItem.Click += new System.EventHandler(pollToolStripMenuItem_Click);
            // 
            // calibrateTempToolStripMenuItem
            //
            calibrateTempToolStripMenuItem.Name = "calibrateTempToolStripMenuItem";
            calibrateTempToolStripMenuItem.Size = new System.Drawing.Size(192, 22);
            calibrateTempToolStripMenuItem.Text = "Calibrate Temperature";
            calibrateTempToolStripMenuItem.Visible = false;
            // 
            // startToolStripMenuItem
            // 
            startToolStripMenuItem.Name = "startToolStripMenuItem";
            startToolStripMenuItem.Size = new System.Drawing.Size(192, 22);
            startToolStripMenuItem.Text = "Start Logging";
            startToolStripMenuItem.Click += new System.EventHandler(startToolStripMenuItem_Click);
            // 
            // settingsToolStripMenuItem
            // 
            settingsToolStripMenuItem.Name = "settingsToolStripMenuItem";
            settingsToolStripMenuItem.Size = new System.Drawing.Size(192, 22);
            settingsToolStripMenuItem.Text = "Settings";
            settingsToolStripMenuItem.Click += new System.EventHandler(settingsToolStripMenuItem_Click);
            // 
            // alertsTempToolStripMenuItem
            // 
            alertsTempToolStripMenuItem.Name = "alertsTempToolStripMenuItem";
            alertsTempToolStripMenuItem.Size = new System.Drawing.Size(192, 22);
            alertsTempToolStripMenuItem.Text = "Temperature Alerts";
            alertsTempToolStripMenuItem.Click += new System.EventHandler(alertsTempToolStripMenuItem_Click);
            //
            // scaleTempMenuItem
            //
            scaleTempMenuItem.Name = "scaleTempMenuItem";
            scaleTempMenuItem.Size = new System.Drawing.Size(192, 22);
            scaleTempMenuItem.Text = "Scale Temperature";
            scaleTempMenuItem.Click += new System.EventHandler(scaleTempMenuItem_Click);


            // 
            // deviceTabContextMenuHumidity
            // 
            deviceTabContextMenuHumidity.Items.AddRange(new ToolStripItem[] {
            this.aliasHumidityToolStripMenuItem,
            this.pollHumidityToolStripMenuItem,
            this.calibrateHumidityToolStripMenuItem,
            this.startHumidityToolStripMenuItem,
            this.settingsHumidityToolStripMenuItem,
            this.alertsHumidityToolStripMenuItem,
            this.scaleHumidityMenuItem});
            deviceTabContextMenuHumidity.Name = "deviceTabContextMenuHumidity";
            deviceTabContextMenuHumidity.Size = new System.Drawing.Size(175, 158);
            // 
            // aliasHumidityToolStripMenuItem
            // 
            aliasHumidityToolStripMenuItem.Name = "aliasHumidityToolStripMenuItem";
            aliasHumidityToolStripMenuItem.Size = new System.Drawing.Size(174, 22);
            aliasHumidityToolStripMenuItem.Text = "Alias";
            aliasHumidityToolStripMenuItem.Click += new System.EventHandler(aliasToolStripMenuItem_Click);
            // 
            // pollHumidityToolStripMenuItem
            // 
            pollHumidityToolStripMenuItem.Name = "pollHumidityToolStripMenuItem";
            pollHumidityToolStripMenuItem.Size = new System.Drawing.Size(174, 22);
            pollHumidityToolStripMenuItem.Text = "Read";
            pollHumidityToolStripMenuItem.Click += new System.EventHandler(pollToolStripMenuItem_Click);
            // 
            // calibrateHumidityToolStripMenuItem
            // 
            calibrateHumidityToolStripMenuItem.Name = "calibrateHumidityToolStripMenuItem";
            calibrateHumidityToolStripMenuItem.Size = new System.Drawing.Size(174, 22);
            calibrateHumidityToolStripMenuItem.Text = "Calibrate Humidity";
            calibrateHumidityToolStripMenuItem.Visible = false;
            // 
            // startHumidityToolStripMenuItem
            // 
            startHumidityToolStripMenuItem.Name = "startHumidityToolStripMenuItem";
            startHumidityToolStripMenuItem.Size = new System.Drawing.Size(174, 22);
            startHumidityToolStripMenuItem.Text = "Start Logging";
            startHumidityToolStripMenuItem.Click += new System.EventHandler(startToolStripMenuItem_Click);
            // 
            // settingsHumidityToolStripMenuItem
            // 
            settingsHumidityToolStripMenuItem.Name = "settingsHumidityToolStripMenuItem";
            settingsHumidityToolStripMenuItem.Size = new System.Drawing.Size(174, 22);
            settingsHumidityToolStripMenuItem.Text = "Settings";
            settingsHumidityToolStripMenuItem.Click += new System.EventHandler(settingsToolStripMenuItem_Click);
            // 
            // alertsHumidityToolStripMenuItem
            // 
            alertsHumidityToolStripMenuItem.Name = "alertsHumidityToolStripMenuItem";
            alertsHumidityToolStripMenuItem.Size = new System.Drawing.Size(174, 22);
            alertsHumidityToolStripMenuItem.Text = "Humidity Alerts";
            alertsHumidityToolStripMenuItem.Click += new System.EventHandler(alertsHumidityToolStripMenuItem_Click);
            // 
            // scaleHumidityMenuItem
            //
            scaleHumidityMenuItem.Name = "scaleHumidityMenuItem";
            scaleHumidityMenuItem.Size = new System.Drawing.Size(174, 22);
            scaleHumidityMenuItem.Text = "Scale Humidity";
            scaleHumidityMenuItem.Click += new System.EventHandler(scaleHumidityMenuItem_Click);


            // 
            // timer
            // 
            timer.Enabled = true;
            timer.Interval = 5000;
            timer.SynchronizingObject = this;
            timer.Elapsed += new System.Timers.ElapsedEventHandler(timer_Elapsed);
            // 
            // gbReadings
            // 
            gbReadings.Controls.Add(label11);
            gbReadings.Controls.Add(_buttonSave);
            gbReadings.Controls.Add(btnClear);
            gbReadings.Controls.Add(btnPoll);
            gbReadings.Controls.Add(lbMaxHumidity);
            gbReadings.Controls.Add(lbMinHumidity);
            gbReadings.Controls.Add(lbCurrentHumidity);
            gbReadings.Controls.Add(label1);
            gbReadings.Controls.Add(label2);
            gbReadings.Controls.Add(lblCurrentTemp);
            gbReadings.Controls.Add(lbMaxTemp);
            gbReadings.Controls.Add(lbMinTemp);
            gbReadings.Controls.Add(lbCurrentTemp);
            gbReadings.Controls.Add(label4);
            gbReadings.Controls.Add(label3);
            gbReadings.Location = new System.Drawing.Point(3, 5);
            gbReadings.Name = "gbReadings";
            gbReadings.Size = new System.Drawing.Size(247, 180);
            gbReadings.TabIndex = 22;
            gbReadings.TabStop = false;
            gbReadings.Text = "Readings";
            // 
            // label11
            // 
            label11.AutoSize = true;
            label11.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            label11.Location = new System.Drawing.Point(15, 77);
            label11.Name = "label11";
            label11.Size = new System.Drawing.Size(159, 17);
            label11.TabIndex = 35;
            label11.Text = "Current Humidity (%RH)";
            //
            // _buttonSave
            //
            _buttonSave.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            _buttonSave.Location = new System.Drawing.Point(6, 143);
            _buttonSave.Name = "_buttonSave";
            _buttonSave.Size = new System.Drawing.Size(75, 23);
            _buttonSave.TabIndex = 34;
            _buttonSave.Text = "&Save";
            _buttonSave.UseVisualStyleBackColor = true;
            _buttonSave.Visible = false;
            _buttonSave.Click += new System.EventHandler(_buttonSave_Click);
            // 
            // btnClear
            // 
            btnClear.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            btnClear.ForeColor = System.Drawing.SystemColors.ControlText;
            btnClear.Location = new System.Drawing.Point(175, 143);
            btnClear.Name = "btnClear";
            btnClear.Size = new System.Drawing.Size(66, 23);
            btnClear.TabIndex = 33;
            btnClear.Text = "&Clear";
            btnClear.UseVisualStyleBackColor = true;
            btnClear.Click += new System.EventHandler(btnClear_Click);
            // 
            // btnPoll
            // 
            btnPoll.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            btnPoll.ForeColor = System.Drawing.Color.Green;
            btnPoll.Location = new System.Drawing.Point(94, 143);
            btnPoll.Name = "btnPoll";
            btnPoll.Size = new System.Drawing.Size(67, 23);
            btnPoll.TabIndex = 27;
            btnPoll.Text = "&Read";
            btnPoll.UseVisualStyleBackColor = true;
            btnPoll.Click += new System.EventHandler(btnPoll_Click);
            // 
            // lbMaxHumidity
            // 
            lbMaxHumidity.Location = new System.Drawing.Point(204, 121);
            lbMaxHumidity.Name = "lbMaxHumidity";
            lbMaxHumidity.Size =  new System.Drawing.Size(37, 13);
            lbMaxHumidity.TabIndex = 32;
            lbMaxHumidity.Text = "--.--";
            lbMaxHumidity.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lbMinHumidity
            // 
            lbMinHumidity.Location = new System.Drawing.Point(204, 98);
            lbMinHumidity.Name = "lbMinHumidity";
            lbMinHumidity.Size = new System.Drawing.Size(37, 13);
            lbMinHumidity.TabIndex = 31;
            lbMinHumidity.Text = "--.--";
            lbMinHumidity.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lbCurrentHumidity
            // 
            lbCurrentHumidity.AutoSize = true;
            lbCurrentHumidity.Font = new System.Drawing.Font("Microsoft Sans Serif", 30F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            lbCurrentHumidity.ForeColor = System.Drawing.Color.Green;
            lbCurrentHumidity.Location = new System.Drawing.Point(10, 97);
            lbCurrentHumidity.Name = "lbCurrentHumidity";
            lbCurrentHumidity.Size = new System.Drawing.Size(88, 46);
            lbCurrentHumidity.TabIndex = 30;
            lbCurrentHumidity.Text = "--.--";
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new System.Drawing.Point(171, 121);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(30, 13);
            label1.TabIndex = 29;
            label1.Text = "Max:";
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Location = new System.Drawing.Point(171, 98);
            label2.Name = "label2";
            label2.Size = new System.Drawing.Size(27, 13);
            label2.TabIndex = 28;
            label2.Text = "Min:";
            // 
            // lblCurrentTemp
            // 
            lblCurrentTemp.AutoSize = true;
            lblCurrentTemp.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            lblCurrentTemp.Location = new System.Drawing.Point(15, 12);
            lblCurrentTemp.Name = "lblCurrentTemp";
            lblCurrentTemp.Size = new System.Drawing.Size(141, 17);
            lblCurrentTemp.TabIndex = 26;
            lblCurrentTemp.Text = "Current Temperature";
            // 
            // lbMaxTemp
            // 
            lbMaxTemp.Location = new System.Drawing.Point(204, 58);
            lbMaxTemp.Name = "lbMaxTemp";
            lbMaxTemp.Size = new System.Drawing.Size(37, 13);
            lbMaxTemp.TabIndex = 25;
            lbMaxTemp.Text = "--.--";
            lbMaxTemp.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lbMinTemp
            // 
            lbMinTemp.Location = new System.Drawing.Point(204, 35);
            lbMinTemp.Name = "lbMinTemp";
            lbMinTemp.Size = new System.Drawing.Size(37, 13);
            lbMinTemp.TabIndex = 24;
            lbMinTemp.Text = "--.--";
            lbMinTemp.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lbCurrentTemp
            // 
            lbCurrentTemp.AutoSize = true;
            lbCurrentTemp.Font = new System.Drawing.Font("Microsoft Sans Serif", 30F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            lbCurrentTemp.ForeColor = System.Drawing.Color.Green;
            lbCurrentTemp.Location = new System.Drawing.Point(10, 32);
            lbCurrentTemp.Name = "lbCurrentTemp";
            lbCurrentTemp.Size = new System.Drawing.Size(88, 46);
            lbCurrentTemp.TabIndex = 23;
            lbCurrentTemp.Text = "--.--";
            // 
            // label4
            // 
            label4.AutoSize = true;
            label4.Location = new System.Drawing.Point(171, 58);
            label4.Name = "label4";
            label4.Size = new System.Drawing.Size(30, 13);
            label4.TabIndex = 22;
            label4.Text = "Max:";
            // 
            // label3
            // 
            label3.AutoSize = true;
            label3.Location = new System.Drawing.Point(171, 35);
            label3.Name = "label3";
            label3.Size = new System.Drawing.Size(27, 13);
            label3.TabIndex = 21;
            label3.Text = "Min:";
            // 
            // groupBox4
            // 
            groupBox4.Controls.Add(tbFirmware);
            groupBox4.Location = new System.Drawing.Point(3, 187);
            groupBox4.Name = "groupBox4";
            groupBox4.Size = new System.Drawing.Size(247, 80);
            groupBox4.TabIndex = 23;
            groupBox4.TabStop = false;
            groupBox4.Text = "Device Information";
            // 
            // tbFirmware
            // 
            tbFirmware.BackColor = System.Drawing.Color.White;
            tbFirmware.Location = new System.Drawing.Point(14, 15);
            tbFirmware.Name = "tbFirmware";
            tbFirmware.ReadOnly = true;
            tbFirmware.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.None;
            tbFirmware.Size = new System.Drawing.Size(227, 60);
            tbFirmware.TabIndex = 0;
            tbFirmware.TabStop = false;
            tbFirmware.Text = "";
            // 
            // gbLogging
            // 
            gbLogging.Controls.Add(label7);
            gbLogging.Controls.Add(nbSeconds);
            gbLogging.Controls.Add(label6);
            gbLogging.Controls.Add(tbComment);
            gbLogging.Controls.Add(btnLog);
            gbLogging.Controls.Add(tbFilename);
            gbLogging.Controls.Add(label5);
            gbLogging.Controls.Add(label8);
            gbLogging.Controls.Add(nbMinutes);
            gbLogging.Controls.Add(btnFile);
            gbLogging.Controls.Add(label9);
            gbLogging.Location = new System.Drawing.Point(3, 269);
            gbLogging.Name = "gbLogging";
            gbLogging.Size = new System.Drawing.Size(247, 217);
            gbLogging.TabIndex = 24;
            gbLogging.TabStop = false;
            gbLogging.Text = "Logging";
            // 
            // label7
            // 
            label7.AutoSize = true;
            label7.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            label7.Location = new System.Drawing.Point(166, 40);
            label7.Name = "label7";
            label7.Size = new System.Drawing.Size(27, 13);
            label7.TabIndex = 13;
            label7.Text = "sec";
            // 
            // nbSeconds
            // 
            nbSeconds.AutoSize = true;
            nbSeconds.DecimalPlaces = 2;
            nbSeconds.Increment = new decimal(new int[] {
            25,
            0,
            0,
            131072});
            nbSeconds.Location = new System.Drawing.Point(97, 33);
            nbSeconds.Maximum = new decimal(new int[] {
            60,
            0,
            0,
            0});
            nbSeconds.Minimum = new decimal(new int[] {
            0,
            0,
            0,
            0});
            nbSeconds.Name = "nbSeconds";
            nbSeconds.Size = new System.Drawing.Size(63, 20);
            nbSeconds.TabIndex = 2;
            nbSeconds.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            nbSeconds.ValueChanged += new System.EventHandler(nbPollInterval_ValueChanged);
            // 
            // label6
            // 
            label6.AutoSize = true;
            label6.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            label6.Location = new System.Drawing.Point(65, 40);
            label6.Name = "label6";
            label6.Size = new System.Drawing.Size(26, 13);
            label6.TabIndex = 11;
            label6.Text = "min";
            // 
            // tbComment
            // 
            tbComment.Location = new System.Drawing.Point(14, 129);
            tbComment.Name = "tbComment";
            tbComment.Size = new System.Drawing.Size(227, 47);
            tbComment.TabIndex = 5;
            tbComment.Text = "";
            tbComment.TextChanged += new System.EventHandler(tbComment_TextChanged);
            // 
            // btnLog
            // 
            btnLog.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            btnLog.ForeColor = System.Drawing.Color.Green;
            btnLog.Location = new System.Drawing.Point(14, 183);
            btnLog.Name = "btnLog";
            btnLog.Size = new System.Drawing.Size(227, 30);
            btnLog.TabIndex = 6;
            btnLog.Text = "Start &Logging";
            btnLog.UseVisualStyleBackColor = true;
            btnLog.Click += new System.EventHandler(btnLog_Click);
            // 
            // tbFilename
            // 
            tbFilename.Location = new System.Drawing.Point(14, 75);
            tbFilename.Name = "tbFilename";
            tbFilename.ReadOnly = true;
            tbFilename.RightToLeft = System.Windows.Forms.RightToLeft.No;
            tbFilename.Size = new System.Drawing.Size(227, 20);
            tbFilename.TabIndex = 3;
            // 
            // label5
            // 
            label5.AutoSize = true;
            label5.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            label5.Location = new System.Drawing.Point(11, 59);
            label5.Name = "label5";
            label5.Size = new System.Drawing.Size(26, 13);
            label5.TabIndex = 3;
            label5.Text = "File:";
            // 
            // label8
            // 
            label8.AutoSize = true;
            label8.Location = new System.Drawing.Point(11, 112);
            label8.Name = "label8";
            label8.Size = new System.Drawing.Size(54, 13);
            label8.TabIndex = 2;
            label8.Text = "Comment:";
            // 
            // nbMinutes
            // 
            nbMinutes.Location = new System.Drawing.Point(14, 33);
            nbMinutes.Maximum = new decimal(new int[] {
            59,
            0,
            0,
            0});
            nbMinutes.Name = "nbMinutes";
            nbMinutes.Size = new System.Drawing.Size(45, 20);
            nbMinutes.TabIndex = 1;
            nbMinutes.ValueChanged += new System.EventHandler(nbPollInterval_ValueChanged);
            // 
            // btnFile
            // 
            btnFile.Location = new System.Drawing.Point(167, 100);
            btnFile.Name = "btnFile";
            btnFile.Size = new System.Drawing.Size(74, 25);
            btnFile.TabIndex = 4;
            btnFile.Text = "Browse...";
            btnFile.UseVisualStyleBackColor = true;
            btnFile.Click += new System.EventHandler(btnFile_Click);
            // 
            // label9
            // 
            label9.AutoSize = true;
            label9.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            label9.Location = new System.Drawing.Point(11, 17);
            label9.Name = "label9";
            label9.Size = new System.Drawing.Size(74, 13);
            label9.TabIndex = 4;
            label9.Text = "Read Interval:";
            // 
            // HumidityTempSettings
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ContextMenuStrip = deviceTabContextMenu;
            this.Controls.Add(gbReadings);
            this.Controls.Add(groupBox4);
            this.Controls.Add(gbLogging);
            this.Name = "HumidityTempSettings";
            this.Size = new System.Drawing.Size(254, 500);
            deviceTabContextMenu.ResumeLayout(false);
            deviceTabContextMenuHumidity.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(timer)).EndInit();
            gbReadings.ResumeLayout(false);
            gbReadings.PerformLayout();
            groupBox4.ResumeLayout(false);
            gbLogging.ResumeLayout(false);
            gbLogging.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(nbSeconds)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(nbMinutes)).EndInit();
            this.ResumeLayout(false);
        }

        public string SerialNumber
        {
            get { return _serialNumber; }
            set { _serialNumber = value; }
        }
        public string LogFile
        {
            get { return _logFile; }
            set { _logFile = value; }
        }
        /// <summary>
        /// Setting IsReading only changes the flag. Poll, Log and the TurnReading/TurnLogging
        /// methods are what also change the timer, registry state and UI.
        /// </summary>
        public bool IsReading
        {
            get { return _isReading; }
            set { _isReading = value; }
        }
        public bool IsLogging
        {
            get { return _isLogging; }
            set { _isLogging = value; }
        }
        public bool AutoLog
        {
            get { return _autoLog; }
            set { _autoLog = value; }
        }

        /// <summary>
        /// Lower bound applied by UpdatePollInterval. It matches the 0.25 s step of nbSeconds, so
        /// the timer never fires faster than four times a second.
        /// </summary>
        private static readonly TimeSpan MinPollInterval = TimeSpan.FromSeconds(0.25);

        /// <summary>
        /// The value lives in the temperature plot, and the setter rescales only that plot.
        /// ChangeTimer also pushes the interval to the humidity plot.
        /// </summary>
        public TimeSpan PollInterval
        {
            get { return _tempPlot.PollInterval; }
            set
            {
                _tempPlot.PollInterval = value;
                _tempPlot.UpdateXScale();
            }
        }

        public IntPtr DevHandle
        {
            get { return _devHandle; }
            set { _devHandle = value; }
        }

        /// <summary>
        /// Cleared while UpdatePollInterval writes the spinners, so their ValueChanged events do
        /// not feed the interval back into UpdatePollInterval.
        /// </summary>
        private bool _handlePollIntervalChanged = true;
        private readonly hidInterface _hid = new hidInterface();
        /// <summary>
        /// Collects version text across several 'V' reports until a CR LF arrives.
        /// </summary>
        private string _fwRead = "";

        /// <summary>
        /// Start as NaN; Clear puts all six min, max and current values back to NaN.
        /// </summary>
        private Temperature _minTemp = Temperature.NaN;
        private Temperature _maxTemp = Temperature.NaN;
        private Temperature _curTemp = Temperature.NaN;

        private Humidity _minHumidity = Humidity.NaN;
        private Humidity _maxHumidity = Humidity.NaN;
        private Humidity _curHumidity = Humidity.NaN;

        /// <summary>
        /// The plots and alert objects must exist before GetRegistrySettingsForDevice runs. That
        /// call reaches the plots through UpdatePollInterval, ChangeTimer and SwitchUnits, and
        /// reads alert settings into both alert objects. The LogData objects are created afterwards
        /// so they can take the stored log file name and the auto-save count.
        /// </summary>
        public HumidityTempSettings(IntPtr handle, string sn, string alias, bool calibrate, TemperaturePlot tPlot, HumidityPlot hPlot)
        {
            InitializeComponent();
            _devHandle = handle;
            this.Name = alias;
            SerialNumber = sn;
            _canCalibrate = calibrate;
            _canCalibrateHumidity = calibrate;
            _autoSave = AutoSavePoints;
            _tempAlerts = new TemperatureAlerts(SerialNumber);
            _tempAlerts.Alias = this.Name;
            _humidityAlerts = new HumidityAlerts(SerialNumber);
            _humidityAlerts.Alias = this.Name;
            // Each alert set raises its events into its own new AlertHandler, which handles the
            // humidity or temperature alert respectively.
            _humidityAlerts.alertEvent += new System.EventHandler<HumidityAlertEventArgs>(new AlertHandler().HandleHumidityAlert);
            _humidityPlot = hPlot;
            _tempAlerts.alertEvent += new System.EventHandler<TemperatureAlertEventArgs>(new AlertHandler().HandleTemperatureAlert);
            _tempPlot = tPlot;
            GetRegistrySettingsForDevice();

            _logData = new LogData(true);
            _readData = new LogData(true);
            if (!String.IsNullOrEmpty(_logFile))
            {
                _logData.FileName = _logFile;
                tbFilename.Text = _logFile;
            }
            _readData.FileName = "temporaryReadHumidity" + SerialNumber + ".csv";
            _logData.SavePointsAt = _autoSave;
            _readData.SavePointsAt = _autoSave;
            InitializeContextMenu();
        }

        /// <summary>
        /// When CreateDeviceTree returns true, stored values are read into this control. Otherwise
        /// the current in-memory values are written out as the device's settings.
        /// </summary>
        public void GetRegistrySettingsForDevice()
        {
        	EVNEZORegistry reg = new EVNEZORegistry();
        	if (reg.CreateDeviceTree(SerialNumber))
            {
                if (_canCalibrate)
                {
                    _calibration = reg.GetDeviceCalibration(SerialNumber);
                    // -1 marks "no calibration stored". The stored value is reset through
                    // SetDeviceCalibration with false for temperature (true for humidity below),
                    // and 0 is used.
                    if (_calibration == -1)
                    {
                        reg.SetDeviceCalibration(SerialNumber, false);
                        _calibration = 0;
                    }
                }
                if (_canCalibrateHumidity)
                {
                    _humidityCalibration = reg.GetDeviceCalibrationHumidity(SerialNumber);
                    if (_humidityCalibration == -1)
                    {
                        reg.SetDeviceCalibration(SerialNumber, true);
                        _humidityCalibration = 0;
                    }
                }
                // Missing intervals default to 5 seconds. UpdatePollInterval clamps the value,
                // restarts the timer settings, writes the value back and syncs the spinners.
                UpdatePollInterval(
                    reg.GetDevicePollInterval(SerialNumber, TimeSpan.FromSeconds(5)));
               LogFile = reg.GetDeviceLogFile(SerialNumber);
               AutoLog = reg.GetDeviceAutoLog(SerialNumber);
               // This value is only in _autoSave at this point. The constructor copies it into
               // both LogData objects after this method returns.
               _autoSave = reg.GetDeviceAutoSave(SerialNumber);
        		SwitchUnits(reg.TemperatureUnit);
        		_tempAlerts.GetRegistry();
        		_humidityAlerts.GetRegistry();
            }
        	else
        	{
        		// In this branch _autoSave is still AutoSavePoints and LogFile is whatever the
        		// field holds, so those values are what gets stored.
        		UpdateRegistrySettings();
        		_tempAlerts.WriteRegistry();
        		_humidityAlerts.WriteRegistry();
        	}
        }

        /// <summary>
        /// Writes every per-device setting except unit, alias and alerts. It is called after any
        /// dialog that changes them.
        /// </summary>
        public void UpdateRegistrySettings()
        {
        	EVNEZORegistry reg = new EVNEZORegistry();
        	reg.SetDeviceCalibrationBoth(SerialNumber);
        	reg.SetDevicePollInterval(SerialNumber, PollInterval);
        	reg.SetDeviceLogFile(SerialNumber, LogFile);
        	reg.SetDeviceAutoSave(SerialNumber, _autoSave);
        	reg.SetDeviceAutoLog(SerialNumber, _autoLog);
        }
        /// <summary>
        /// Each call subscribes the Click handlers again, so it must run only once per instance, or
        /// one click would open the calibration dialog more than once.
        /// </summary>
        public void BuildContextMenu()
        {
        	if (_canCalibrate)
        	{
        		calibrateTempToolStripMenuItem.Visible = true;
        		calibrateTempToolStripMenuItem.Click += new System.EventHandler(calibrateTempToolStripMenuItem_Click);
        	}
        	if (_canCalibrateHumidity)
        	{
        		calibrateHumidityToolStripMenuItem.Visible = true;
        		calibrateHumidityToolStripMenuItem.Click += new System.EventHandler(calibrateHumidityToolStripMenuItem_Click);
        	}
        }
        /// <summary>
        /// Clearing the flags first makes ReadDevice ignore any later sample report.
        /// </summary>
        public void Close()
        {
        	if (IsLogging || IsReading)
        	{
        		IsLogging = false;
        		IsReading = false;
        	}
        	// Read data is flushed with the plot's current temperature unit before its temporary
        	// file is deleted.
        	if (_readData.HasNewData || _readData.HasNewComment)
        	{
        		_readData.Flush(_tempPlot.TemperatureUnit);
        	}

        	// The temporary read file is removed whether or not it was flushed; only data saved
        	// through the Save button survives.
        	_readData.Delete();

        	if (_logData.HasNewData || _logData.HasNewComment)
        	{
        		_logData.Flush(_tempPlot.TemperatureUnit);
        	}
        }

        /// <summary>
        /// Builds a 16-byte report with 0 in byte 0, the command in byte 1 and zeros after it.
        /// Nothing is sent when no handle is found for the serial number.
        /// </summary>
        public void SendDeviceCommand(byte cmd)
        {
            IntPtr handle = _hid.GetDeviceHandle(SerialNumber);
            if (handle != System.IntPtr.Zero)
            {
                byte[] cmdBuffer = new byte[16];
                cmdBuffer[0] = 0;
                cmdBuffer[1] = cmd;
                // fill with 0
                for (int i = 2; i < 16; i++)
                    cmdBuffer[i] = 0;

                _hid.mcWrite(handle, cmdBuffer);
            }
        }

        /// <summary>
        /// Same layout as the single-byte overload, with two command bytes in bytes 1 and 2. cmd
        /// must hold at least two elements.
        /// </summary>
        public void SendDeviceCommand(byte[] cmd)
        {
            IntPtr handle = _hid.GetDeviceHandle(SerialNumber);
            if (handle != System.IntPtr.Zero)
            {
                byte[] cmdBuffer = new byte[16];
                cmdBuffer[0] = 0;
                cmdBuffer[1] = cmd[0];
                cmdBuffer[2] = cmd[1];
                // fill with 0
                for (int i = 3; i < 16; i++)
                    cmdBuffer[i] = 0;

                _hid.mcWrite(handle, cmdBuffer);
            }
        }
       
        /// <summary>
        /// Takes the text before the first comma, so "23.5,45.2" gives 23.5. With no comma, or a
        /// comma at index 0, the whole string is parsed. A failed parse returns 0.
        /// </summary>
        decimal ParseTemperature(string temp)
        {
            int comma = temp.IndexOf(",");
            string trimmedString = temp;
            if (comma > 0)
            {
                trimmedString = temp.Substring(0, comma);
            }
            decimal result = 0;
            Decimal.TryParse(trimmedString, out result);
            return result;
        }

        /// <summary>
        /// Takes the text after the first comma, so "23.5,45.2" gives 45.2. With no comma, IndexOf
        /// returns -1 and the offset becomes 0, so the whole string is parsed.
        /// </summary>
        decimal ParseHumidity(string temp)
        {
            int comma = temp.IndexOf(",") + 1;
            string trimmedString = temp.Substring(comma);
            decimal result = 0;
            // A sample that ends right after its comma, such as "23.5,", reports humidity as 100.
            if (trimmedString == String.Empty)
            {
                result = 100;
                return result;
            }
            Decimal.TryParse(trimmedString, out result);
            return result;
        }

        /// <summary>
        /// Handles one input report. Byte 1 selects the report type. Only the sample report ('2')
        /// and the version report ('V') are acted on.
        /// </summary>
        public void ReadDevice(string sn)
        {
            // The handle is looked up by serial number on every call; when none is found the
            // method does nothing.
            IntPtr handle = _hid.GetDeviceHandle(sn);
            if (handle != System.IntPtr.Zero)
            {
                byte[] buffer = _hid.mcRead(handle);
                // Byte 1 of the report selects the case.
                switch ((char)buffer[1])
                {
                    case '1':
                        break;
                    case '2':
                        // skip the status bite
                        // read till until we have crlf then parse it
                        if (!IsReading && !IsLogging)
                            break;
                        // Bytes from index 2 are collected as characters until a CR LF pair. For a
                        // report holding "23.5,45.2" followed by 13 and 10, sample becomes
                        // "23.5,45.2".
                        int start = 2;
                        string sample = "";
                        DateTime dateTime = DateTime.Now;
                        while (!(buffer[start] == 13 && buffer[start + 1] == 10))
                        {
                            sample = sample + (char)buffer[start++];
                        }
                        decimal r_humidity = ParseHumidity(sample);
                        decimal r_temperature = ParseTemperature(sample);
                        // The offsets are applied before the alert tests, so alerts, labels, plots
                        // and files all see calibrated values. For example, a raw 23.5 with
                        // _calibration -0.5 becomes 23.0.
                        r_humidity = r_humidity + _humidityCalibration;
                        r_temperature = r_temperature + _calibration;
                        // Both readings share one timestamp, taken before parsing.
                        AlertType tempAlert = _tempAlerts.Test(r_temperature, dateTime);
                        AlertType humidityAlert = _humidityAlerts.Test(r_humidity, dateTime);
                        TemperatureReading reading = new TemperatureReading(dateTime, r_temperature);
                        HumidityReading humidity = new HumidityReading(dateTime, r_humidity);
                        // Blue marks a low alert, red a high alert, and green covers every other
                        // result.
                        switch (tempAlert)
                        {
                            case AlertType.LowAlert:
                            	lbCurrentTemp.ForeColor = Color.Blue;
                                break;
                            case AlertType.HighAlert:
                            	lbCurrentTemp.ForeColor = Color.Red;
                                break;
                            default:
                            	lbCurrentTemp.ForeColor = Color.Green;
                                break;
                        }
                        switch (humidityAlert)
                        {
                            case AlertType.LowAlert:
                                lbCurrentHumidity.ForeColor = Color.Blue;
                                break;
                            case AlertType.HighAlert:
                                lbCurrentHumidity.ForeColor = Color.Red;
                                break;
                            default:
                                lbCurrentHumidity.ForeColor = Color.Green;
                                break;
                        }
                        // Record max min current
                        _curTemp = reading.Temperature;
                        _curHumidity = humidity.Humidity;
                        // Min and max are tracked whether or not the sample is stored, and both
                        // label groups are redrawn.
                        SetMinMax(reading.Temperature);
                        SetMinMax(humidity.Humidity);
                        // While logging, the sample goes only to the log file, not to the read
                        // file.
                        if(IsLogging)
                        {
                        	_logData.AddReading(reading, humidity);
                        }
                        else if(IsReading)
                        {
                        	_readData.AddReading(reading, humidity);
                        }

                        // Plot the point
                        if(_humidityPlot.IsAtEnd())
                        {
                            // The plot scrolls to its end only if it was already there, so a user
                            // who has scrolled back keeps their view while points are still added.
                            _humidityPlot.AddReading(humidity);
                            _humidityPlot.ScrollEnd();
                        }
                        else
                        {
                            _humidityPlot.AddReading(humidity);
                        }
                        if (_tempPlot.IsAtEnd())
                        {
                        	_tempPlot.AddReading(reading);
                            _tempPlot.ScrollEnd();
                        }
                        else
                        {
                            _tempPlot.AddReading(reading);
                        }
                        // either way, update the plot
                        _tempPlot.UpdatePlot();
                        _humidityPlot.UpdatePlot();
                        break;
                    case '3':
                        break;
                    case '4':
                        break;
                    case 'V':
                        // Only bytes 2 to 15 are scanned and zero bytes are skipped. returnString
                        // is filled only by the report that contains the CR LF; earlier reports
                        // just extend _fwRead.
                        string returnString = "";
                        int i = 2;
                        while (i < 16)
                        {
                            if ((buffer[i] == 13) && (buffer[i + 1] == 10))
                            {
                                returnString = _fwRead;
                                _fwRead = "";
                                break;
                            }
                            else if (buffer[i] != 0)
                            {
                                _fwRead = _fwRead + (char)buffer[i];
                            }
                            i++;
                        }
                    	// Without a skin the firmware box is not changed here.
                    	if (AppSettings.IsSkinned)
                    	{
                    		Skin skin = new Skin();
                    		tbFirmware.Lines = new string[] { skin.HumidityDeviceInfoLine1 + returnString,
                    			skin.HumidityDeviceInfoLine2,
                    			skin.HumidityDeviceInfoLine3 };
                    	}
                        this.tbFirmware.Invalidate();
                        break;
                }
            }
        }

        /// <summary>
        /// For text containing "Recalibrate", the second space-separated token is parsed as a date.
        /// The method returns true only when the current time is past that date. Parse failures
        /// give false.
        /// </summary>
        public bool CheckFirmwareCalibration(string fw)
        {
            try
            {
                if (fw.IndexOf("Recalibrate") >= 0)
                {
                    string[] days = fw.Split(' ');
                    DateTime recalDate;
                    recalDate = Convert.ToDateTime(days[1]);
                    if (DateTime.Now.CompareTo(recalDate) > 0)
                    {
                        return true;
                    }
                    else
                        return false;
                }
                else
                    return false;
            }
            catch(InvalidCastException)
            {
                return false;
            }
            catch(FormatException)
            {
                return false;
            }
        }

        public void InitializeDeviceSettings()
        {
            LogSettingsDialog logSettings = new LogSettingsDialog(true);
            logSettings.Minutes = PollInterval.Minutes;
            // The dialog requires at least 1 second, so a zero seconds part (a sub-second or
            // whole-minute interval) is shown as 1.
            logSettings.Seconds = PollInterval.Seconds < 1 ? 1 : PollInterval.Seconds;
            logSettings.AutoLog = _autoLog;

            // Cancelling changes nothing. On OK, auto-log and the poll interval are taken from the
            // dialog and every setting is written to the registry.
            if (logSettings.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
            	// SavePointsAt is re-applied from the unchanged _autoSave; the dialog does not set
            	// it.
            	_logData.SavePointsAt = _autoSave;
            	_autoLog = logSettings.AutoLog;
                UpdatePollInterval(logSettings.PollingInterval);
                UpdateRegistrySettings();
                this.gbLogging.Invalidate();
                ChangeTimer();
            }
        }

        /// <summary>
        /// The new offset is stored in the registry and applies only to samples read after OK;
        /// earlier readings and plot points keep their old offset.
        /// </summary>
        public void SetCalibrationHumidity()
        {
            CalibrateDialog calDialog = new CalibrateDialog();
            calDialog.Calibration = _humidityCalibration;
            if (calDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                _humidityCalibration = calDialog.Calibration;
                EVNEZORegistry reg = new EVNEZORegistry();
                reg.SetDeviceCalibrationHumidity(SerialNumber, _humidityCalibration);
            }

        }

        /// <summary>
        /// Same flow as SetCalibrationHumidity, for the temperature offset.
        /// </summary>
        public void SetCalibrationTemp()
        {
            CalibrateDialog calDialog = new CalibrateDialog();
            calDialog.Calibration = _calibration;
            if (calDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                _calibration = calDialog.Calibration;
                EVNEZORegistry reg = new EVNEZORegistry();
                reg.SetDeviceCalibration(SerialNumber, _calibration);
            }
        }

        public void SetAlias()
        {
            DirecTempApp form = (DirecTempApp)this.ParentForm;
                
            // With no parent form there is no menu to update, so the dialog is not shown.
            if(form == null)
            {
        		return;
            }
            AliasDialog aliasDlg = new AliasDialog(true);
            aliasDlg.SerialNumber = _serialNumber;
            EVNEZORegistry reg = new EVNEZORegistry();
            aliasDlg.Alias = reg.GetDeviceAlias(_serialNumber);

            if (aliasDlg.ShowDialog() != DialogResult.Cancel)
            {
                this.Name = aliasDlg.Alias;
                // A blank or whitespace alias falls back to the serial number, both in the
                // registry and as this control's name.
                if (String.IsNullOrEmpty(aliasDlg.Alias.Trim()))
                {
                    reg.SetDeviceAlias(_serialNumber, _serialNumber);
                    this.Name = _serialNumber;
                }
                else
                    reg.SetDeviceAlias(_serialNumber, this.Name);
                // The grandparent control's text is set to the new name.
                this.Parent.Parent.Text = this.Name;
                this.Parent.Parent.Invalidate();
                // Menu items are found by the serial number as their name. The first match gets
                // the plain name; a second match from the same search gets the name plus " (H)".
                ToolStripItem[] menuItems = form.devicesToolStripMenuItem.DropDownItems.Find(_serialNumber, true);
                if (menuItems.Length > 0)
                {
                    menuItems[0].Text = this.Name;
                }
                menuItems = form.devicesToolStripMenuItem.DropDownItems.Find(_serialNumber, true);
                if (menuItems.Length > 1)
                {
                    menuItems[1].Text = this.Name + " (H)";
                }
            }
            
        }

        /// <summary>
        /// On OK the dialog's alert object replaces the field and is written to the registry.
        /// </summary>
        public void TempAlerts()
        {
            AlertDialog alertDlg = new AlertDialog(false);
            alertDlg.TempAlerts = _tempAlerts;
            if (alertDlg.ShowDialog() == DialogResult.OK)
            {
                // The alert object may now be the instance the dialog returned; its registry copy
                // is refreshed either way.
                _tempAlerts = alertDlg.TempAlerts;
                _tempAlerts.WriteRegistry();
            }
        }

        public void HumidityAlerts()
        {
            AlertDialog alertDlg = new AlertDialog(true);
            alertDlg.HumidityAlerts = _humidityAlerts;
            if (alertDlg.ShowDialog() == DialogResult.OK)
            {
                _humidityAlerts = alertDlg.HumidityAlerts;
                _humidityAlerts.WriteRegistry();
            }
        }

        /// <summary>
        /// Clamps to MinPollInterval, so 0.1 s becomes 0.25 s. It then applies the interval to the
        /// plots and the timer and saves it to the registry.
        /// </summary>
        void UpdatePollInterval(TimeSpan newInterval)
        {
            if (newInterval < MinPollInterval)
                newInterval = MinPollInterval;
            PollInterval = newInterval;
            ChangeTimer();
            EVNEZORegistry reg = new EVNEZORegistry();
            reg.SetDevicePollInterval(_serialNumber, PollInterval);

            // Without this guard, setting nbMinutes would fire ValueChanged while nbSeconds still
            // held the old value, and that mixed interval would be applied and saved before
            // nbSeconds was set.
            _handlePollIntervalChanged = false;
            decimal min, sec;
            UnitConversion.ToMinuteSeconds(newInterval, out min, out sec);
            nbMinutes.Value = min;
            nbSeconds.Value = sec;
            _handlePollIntervalChanged = true;
        }

        void StartTimer()
        {
            // The interval is truncated to whole milliseconds. A zero result leaves the timer as
            // it is.
            int milliSeconds = (int)PollInterval.TotalMilliseconds;
            if (milliSeconds > 0)
            {
                timer.Interval = milliSeconds;
                timer.Start();
            }
        }

        /// <summary>
        /// Stopping clears Enabled, so ReadDevice sees no new sample requests from this control.
        /// </summary>
        void StopTimer()
        {
            if (timer.Enabled)
                timer.Stop();
        }

        private void timer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // 0x32 is the character code of '2', the value ReadDevice's sample case switches on.
            SendDeviceCommand(0x32);
        }

        private void ChangeTimer()
        {
            // A zero interval leaves the plots and the timer untouched.
            if (PollInterval == TimeSpan.Zero)
                return;
            _tempPlot.PollInterval = PollInterval;
            _tempPlot.UpdateXScale();
            _humidityPlot.PollInterval = PollInterval;
            _humidityPlot.UpdateXScale();
            int milliSeconds = (int)PollInterval.TotalMilliseconds;
            if (milliSeconds > 0)
            {
                timer.Interval = PollInterval.TotalMilliseconds;
                // The timer is started here only while logging. When only reading, the new
                // interval is set and the timer's running state is kept.
                if (_isLogging)
                {
                    timer.Start();
                }
            }

        }

        /// <summary>
        /// Shows both shared plots; LeaveTab hides them again.
        /// </summary>
        public void EnterTab()
        {
            _tempPlot.Visible = true;
            _humidityPlot.Visible = true;
        }

        /// <summary>
        /// Both menus are copied into arrays first, so AddRange works from a fixed snapshot rather
        /// than the live item collections. Each plot's own menu is emptied before the items are
        /// added.
        /// </summary>
        void InitializeContextMenu()
        {
            ToolStripItem[] tempMenu = new ToolStripItem[deviceTabContextMenu.Items.Count];
            ToolStripItem[] humidityMenu = new ToolStripItem[deviceTabContextMenuHumidity.Items.Count];
            deviceTabContextMenu.Items.CopyTo(tempMenu, 0);
            deviceTabContextMenuHumidity.Items.CopyTo(humidityMenu, 0);

            _tempPlot.Cms.Items.Clear();
            _tempPlot.Cms.Items.AddRange(tempMenu);
            _humidityPlot.Cms.Items.Clear();
            _humidityPlot.Cms.Items.AddRange(humidityMenu);
            // Copies the temperature menu's texts so the humidity menu shows the same Read and
            // Start labels.
            pollHumidityToolStripMenuItem.Text = this.pollToolStripMenuItem.Text;
            startHumidityToolStripMenuItem.Text = this.startToolStripMenuItem.Text;
        }

        /// <summary>
        /// Alias and Read are kept on both plot menus. For each calibrate, alerts or scale item,
        /// the entry belonging to the other quantity is hidden on that plot's menu.
        /// </summary>
        public void SetContextMenuItems()
        {
            foreach (ToolStripItem item in deviceTabContextMenu.Items)
            {
                switch (item.Name)
                {
                    case "aliasToolStripMenuItem": continue;
                    case "pollToolStripMenuItem": continue;
                    case "calibrateTempToolStripMenuItem": _humidityPlot.Cms.Items[item.Name].Visible = false; continue;
                    case "calibrateHumidityToolStripMenuItem": _tempPlot.Cms.Items[item.Name].Visible = false; continue;
                    case "alertsTempToolStripMenuItem": _humidityPlot.Cms.Items[item.Name].Visible = false; continue;
                    case "alertsHumidityToolStripMenuItem": _tempPlot.Cms.Items[item.Name].Visible = false; continue;
                    case "scaleTempMenuItem": _humidityPlot.Cms.Items[item.Name].Visible = false; continue;
                    case "scaleHumidityMenuItem": _tempPlot.Cms.Items[item.Name].Visible = false; continue;
                }
            }
        }

        public void LeaveTab()
        {
            _tempPlot.Visible = false;
            _humidityPlot.Visible = false;
        }

        /// <summary>
        /// Toggles reading and returns the new state. It returns false, doing nothing, when the
        /// control has no parent form.
        /// </summary>
        public bool Poll()
        {
            EVNEZORegistry reg = new EVNEZORegistry();
            if(this.ParentForm == null)
            {
                return false;
            }
            DirecTempApp form = (DirecTempApp)this.ParentForm;
            // Stopping reading also stops logging, whose TurnLoggingOff runs unconditionally and
            // flushes the log data.
            if (IsReading)
            {
                // Then it's turning off now
                TurnReadingOff();
                TurnLoggingOff();
                pollHumidityToolStripMenuItem.Text = this.pollToolStripMenuItem.Text;
                startHumidityToolStripMenuItem.Text = this.startToolStripMenuItem.Text;
                return false;
            }
            else
            {
                TurnReadingOn();
                pollHumidityToolStripMenuItem.Text = this.pollToolStripMenuItem.Text;
                startHumidityToolStripMenuItem.Text = this.startToolStripMenuItem.Text;
                return true;
            }
        }
        void TurnReadingOn()
        {
        	EVNEZORegistry reg = new EVNEZORegistry();
            DirecTempApp form = (DirecTempApp)this.ParentForm;
            this._buttonSave.Visible = true;
            // Alert e-mail state is reset each time reading starts.
            AlertHandler.ResetEmailAlert(_tempAlerts, _humidityAlerts);
            IsReading = true;
            // The registry state string is "Read" here, "Log" in TurnLoggingOn and "Idle" in
            // TurnReadingOff.
            reg.SetDeviceState(SerialNumber, "Read");
            this.btnPoll.Text = "&Stop";
            this.btnPoll.ForeColor = Color.Red;
            this.pollToolStripMenuItem.Text = "Stop Reading";
            // Every menu item named after the serial number is expected to be a drop-down; each
            // "PollMenu" child inside it is relabelled.
            ToolStripItem[] menuItem = form.devicesToolStripMenuItem.DropDownItems.Find(SerialNumber, true);
            foreach (ToolStripDropDownItem device in menuItem)
            {
                ToolStripItem[] tst = device.DropDownItems.Find("PollMenu", true);
                foreach (ToolStripItem item in tst)
                {
                    item.Text = "Stop Reading";
                }
            }
            StartTimer();
        }

        /// <summary>
        /// Mirror of TurnReadingOn. It also resets the start item's text to "Start".
        /// </summary>
        void TurnReadingOff()
        {
            EVNEZORegistry reg = new EVNEZORegistry();
            DirecTempApp form = (DirecTempApp)this.ParentForm;
            this._buttonSave.Visible = false;
            this.btnPoll.Text = "&Read";
            this.pollToolStripMenuItem.Text = "Read";
            this.startToolStripMenuItem.Text = "Start";
            this.btnPoll.ForeColor = Color.Green;
            IsReading = false;
            reg.SetDeviceState(SerialNumber, "Idle");
            ToolStripItem[] menuItem = form.devicesToolStripMenuItem.DropDownItems.Find(SerialNumber, true);
            foreach (ToolStripDropDownItem device in menuItem)
            {
                ToolStripItem[] tst = device.DropDownItems.Find("PollMenu", true);
                foreach (ToolStripItem item in tst)
                {
                    item.Text = "Read";
                }
            }
            
            // Stopping the timer here also stops sampling for a running log, which is why Poll
            // turns logging off right after.
            StopTimer();
        }

        /// <summary>
        /// Only the humidity plot's size limit is updated.
        /// </summary>
        public void UpdateMaxListSize(int devCount)
        {
            _humidityPlot.UpdateMaxSize(devCount);
        }

        /// <summary>
        /// Widens the stored range with each reading, then redraws the min, max and current
        /// temperature labels.
        /// </summary>
        void SetMinMax(Temperature temp)
        {
            if(temp < _minTemp)
                _minTemp = temp;
            if(temp > _maxTemp)
                _maxTemp = temp;
            UpdateMinMaxDisplayTemp();
        }

        void SetMinMax(Humidity humidity)
        {
            if (humidity < _minHumidity)
                _minHumidity = humidity;
            if(humidity > _maxHumidity)
                _maxHumidity = humidity;
            UpdateMinMaxDisplayHumidity();
        }

        /// <summary>
        /// Stored values are converted to the plot's current unit each time they are displayed, so
        /// SwitchUnits can just redraw without changing stored values.
        /// </summary>
        void UpdateMinMaxDisplayTemp()
        {
        	lbMinTemp.Text = _minTemp.Convert(_tempPlot.TemperatureUnit).ToString();
       		lbMaxTemp.Text = _maxTemp.Convert(_tempPlot.TemperatureUnit).ToString();
        	lbCurrentTemp.Text = _curTemp.Convert(_tempPlot.TemperatureUnit).ToString();
            gbReadings.Invalidate();
        }

        void UpdateMinMaxDisplayHumidity()
        {
            lbMinHumidity.Text = _minHumidity.Convert(_humidityPlot.HumidityUnit).ToString();
            lbMaxHumidity.Text = _maxHumidity.Convert(_humidityPlot.HumidityUnit).ToString();
            lbCurrentHumidity.Text = _curHumidity.Convert(_humidityPlot.HumidityUnit).ToString();
            gbReadings.Invalidate();
        }
        /// <summary>
        /// Unknown, which the registry may return before any unit was chosen, is shown as Celsius.
        /// </summary>
        public void SwitchUnits(TemperatureUnit unit)
        {
            if (unit == TemperatureUnit.Unknown)
            {
	        	unit = TemperatureUnit.Celsius;
            }
        	_tempPlot.SwitchUnit(unit);
        	// The enum name forms the header, for example "Current Temperature (Fahrenheit)".
        	lblCurrentTemp.Text = "Current Temperature (" + unit + ")";
        	UpdateMinMaxDisplayTemp();
        }

        /// <summary>
        /// Resets only the display state and the plots. The read and log data objects keep their
        /// samples.
        /// </summary>
        void Clear()
       {
            _minTemp = Temperature.NaN;
            _maxTemp = Temperature.NaN;
            _curTemp = Temperature.NaN;
            _tempPlot.Clear();
            _minHumidity = Humidity.NaN;
            _maxHumidity = Humidity.NaN;
            _curHumidity = Humidity.NaN;
            _humidityPlot.Clear();

            UpdateMinMaxDisplayTemp();
            UpdateMinMaxDisplayHumidity();
        }

        /// <summary>
        /// OverwritePrompt is off because logging appends to an existing file. Cancelling before a
        /// log starts clears the pending data so that no empty log starts; a running log is left
        /// as it is.
        /// </summary>
        bool GetLogFile()
        {
            SaveFileDialog saveFile = new SaveFileDialog();
            saveFile.Filter = "CSV Files (*.csv)|*.csv|Log Files (*.log)|*.log|Text Files (*.txt)|*.txt|All files (*.*)|*.*";
            saveFile.OverwritePrompt = false;
            saveFile.CheckFileExists = false;
            // The dialog opens in the folder of the previous log file, or in the user's Personal
            // folder when none is set.
            if (!String.IsNullOrEmpty(_logFile))
            {
                FileInfo fileInfo = new FileInfo(_logFile);
                saveFile.InitialDirectory = fileInfo.DirectoryName;
            }
            else
            {
                saveFile.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            }

            if (saveFile.ShowDialog() == DialogResult.OK)
            {
                // The chosen name goes to the field, the log data and the text box, and is saved
                // to the registry at once.
                _logFile = saveFile.FileName;
                _logData.FileName = saveFile.FileName;
                tbFilename.Text = saveFile.FileName;
                UpdateRegistrySettings();
            }
            else
            {
                if (!IsLogging)
                    _logData.HasNewData = false;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Always starts in the Personal folder. On OK only the read data's file name changes, and
        /// nothing is written to the registry.
        /// </summary>
        bool GetReadFile()
        {
            SaveFileDialog saveFile = new SaveFileDialog();
            saveFile.Filter = "CSV Files (*.csv)|*.csv|Log Files (*.log)|*.log|Text Files (*.txt)|*.txt|All files (*.*)|*.*";
            saveFile.OverwritePrompt = false;
            saveFile.CheckFileExists = false;
            saveFile.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);

            if (saveFile.ShowDialog() == DialogResult.OK)
            {
                _readData.FileName = saveFile.FileName;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Toggles logging and returns the new state. Starting needs a log file first; reading is
        /// then switched on too. Stopping logging leaves reading and the timer running.
        /// </summary>
        public bool Log()
        {
            EVNEZORegistry reg = new EVNEZORegistry();
            DirecTempApp form = (DirecTempApp)this.ParentForm;
            if (form == null)
                return false;
            if (IsLogging)
            {
                // Then it's turning off now
                TurnLoggingOff();
                pollHumidityToolStripMenuItem.Text = this.pollToolStripMenuItem.Text;
                startHumidityToolStripMenuItem.Text = this.startToolStripMenuItem.Text;
                return false;
            }
            else
            {
                // If no file is chosen, nothing changes and reading is not started.
                if (!TurnLoggingOn())
                    return false;
                TurnReadingOn();
                pollHumidityToolStripMenuItem.Text = this.pollToolStripMenuItem.Text;
                startHumidityToolStripMenuItem.Text = this.startToolStripMenuItem.Text;
                return true;
            }
        }

        bool TurnLoggingOff()
        {
            EVNEZORegistry reg = new EVNEZORegistry();
            DirecTempApp form = (DirecTempApp)this.ParentForm;

            // Flushes without a unit argument, unlike Close, which passes the plot's temperature
            // unit.
            _logData.Flush();

            btnLog.Text = "Start &Logging";
            startToolStripMenuItem.Text = "Start Logging";
            btnLog.ForeColor = Color.Green;
            tbComment.Enabled = true;
            tbFilename.Enabled = true;
            ToolStripItem[] menuItem = form.devicesToolStripMenuItem.DropDownItems.Find(SerialNumber, true);
            foreach (ToolStripDropDownItem device in menuItem)
            {
                ToolStripItem[] tst = device.DropDownItems.Find("LogMenu", true);
                foreach (ToolStripItem item in tst)
                {
                    item.Text = "Start Logging";
                }
            }
            IsLogging = false;
            // Always false, because the flag has just been cleared.
            return this.IsLogging;
        }

        bool TurnLoggingOn()
        {
            EVNEZORegistry reg = new EVNEZORegistry();
            DirecTempApp form = (DirecTempApp)this.ParentForm;
            bool success;
            // Keeps asking until a file name is set. Cancelling the dialog returns false with
            // logging still off.
            while ( String.IsNullOrEmpty(_logData.FileName)   )
            {
                success = GetLogFile();
                if (!success)
                    return false;
            }
            IsLogging = true;
            // Marks the log data as having new data as soon as logging starts.
            _logData.HasNewData = true;
            reg.SetDeviceState(SerialNumber, "Log");
            btnLog.Text = "Stop &Logging";
            startToolStripMenuItem.Text = "Stop Logging";
            btnLog.ForeColor = Color.Red;
            tbComment.Enabled = false;
            tbFilename.Enabled = false;
            ToolStripItem[] menuItem = form.devicesToolStripMenuItem.DropDownItems.Find(SerialNumber, true);
            foreach (ToolStripDropDownItem device in menuItem)
            {
                ToolStripItem[] tst = device.DropDownItems.Find("LogMenu", true);
                foreach (ToolStripItem item in tst)
                {
                    item.Text = "Stop Logging";
                }
            }
            // The device information shown at this moment is recorded with the log.
            _logData.DeviceInfo = this.tbFirmware.Text;
            StartTimer();
            AlertHandler.ResetEmailAlert(_tempAlerts, _humidityAlerts);
            return true;
        }

        void btnFile_Click(object sender, System.EventArgs e)
        {
            GetLogFile();
        }

        void settingsToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            InitializeDeviceSettings();
        }

        void startToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            Log();
        }

        void nbPollInterval_ValueChanged(object sender, System.EventArgs e)
        {
            // Skipped while UpdatePollInterval is writing the spinners itself.
            if (!_handlePollIntervalChanged)
                return;
            TimeSpan newInterval = UnitConversion.FromMinuteSeconds(nbMinutes.Value, nbSeconds.Value);
            UpdatePollInterval(newInterval);
        }

        /// <summary>
        /// The Save button is hidden before toggling; TurnReadingOn shows it again when logging
        /// starts.
        /// </summary>
        void btnLog_Click(object sender, System.EventArgs e)
        {
            this._buttonSave.Visible = false;
            Log();
        }

        void btnPoll_Click(object sender, System.EventArgs e)
        {
            Poll();
        }

        void aliasToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            SetAlias();
        }

        void pollToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            Poll();
        }

        /// <summary>
        /// Each edit updates the comment on both data objects and marks it as new, so whichever one
        /// is flushed next writes it.
        /// </summary>
        void tbComment_TextChanged(object sender, System.EventArgs e)
        {
            _logData.Comment = tbComment.Text;
            _logData.HasNewComment = true;
            _readData.Comment = tbComment.Text;
            _readData.HasNewComment = true;
        }

        void celciusToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            SwitchUnits(TemperatureUnit.Celsius);
        }

        void fahrenheitToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            SwitchUnits(TemperatureUnit.Fahrenheit);
        }

        void kelvinToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            SwitchUnits(TemperatureUnit.Kelvin);
        }

        void calibrateTempToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            SetCalibrationTemp();
        }

        void calibrateHumidityToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            SetCalibrationHumidity();
        }

        void alertsTempToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            TempAlerts();
        }

        void alertsHumidityToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            HumidityAlerts();
        }

        /// <summary>
        /// The Save button is hidden before the display is cleared.
        /// </summary>
        void btnClear_Click(object sender, System.EventArgs e)
        {
        	_buttonSave.Visible = false;
        	Clear();
        }

        void scaleTempMenuItem_Click(object sender, System.EventArgs e)
        {
            _tempPlot.OpenScaleDialog();
        }

        void scaleHumidityMenuItem_Click(object sender, System.EventArgs e)
        {
            _humidityPlot.OpenScaleDialog();
        }

        void _buttonSave_Click(object sender, System.EventArgs e)
        {
            bool success = GetReadFile();
            if (!success) return;

            // Are you trying to save the temporary file, just bail
            if (Path.GetFullPath(_readData.FileName).Equals(Path.GetFullPath("temporaryReadHumidity" + SerialNumber + ".csv")))
            {
                // Choosing the temporary file itself writes no data points, but the code below
                // still saves and replaces the read data.
                _readData.HasNewData = false;
            }
            // Check to see if the file is in use
            else if (FileInUse(_readData.FileName))
            {
                // When the file is in use, the readings are not flushed, but the rest of the
                // handler still runs.
                MessageBox.Show("The logging file is in use, please close the file to continue.");
                _readData.HasNewData = false;
            }
            else
            {
                // Resetting LastSavedPoint to 0 makes the flush start from the first point and
                // write a header into the chosen file.
                _readData.HasNewData = true;
                _readData.LastSavedPoint = 0; // force the flush to force a header
                _readData.FlushTempAndHumidity();
            }


            // Each newline in the device information is followed by "#", so every line after the
            // first starts with that character.
            _readData.DeviceInfo = this.tbFirmware.Text.Replace("\n", "\n#");
            _readData.Save();
            // Create another temporary file
            _readData = new LogData(true);
            // The new read data goes back to the temporary file with the same auto-save count. The
            // old object's readings are no longer reachable from here.
            _readData.FileName = "temporaryReadHumidity" + this.SerialNumber + ".csv";
            _readData.SavePointsAt = _autoSave;

            // The display is cleared after saving, and the Save button is hidden unless reading is
            // still on.
            Clear();
            if (!IsReading) this._buttonSave.Visible = false;
        }

        private static bool FileInUse(string path)
        {
            try
            {
                    // OpenOrCreate creates the file if it is missing. Any IOException counts as
                    // "in use", including missing-directory errors, since those derive from
                    // IOException. Other exceptions propagate to the caller.
                    FileStream fs = new FileStream(path, FileMode.OpenOrCreate);
                    fs.Close();
                    return false;
            }
            catch (System.IO.IOException)
            {
                    return true;
            }
        }
    }
}
