/*
 * Implements the per-device control for a USB humidity sensor. It talks to the sensor over HID,
 * turns its text replies into readings, and sends them to a shared HumidityPlot, to
 * min/max/current labels and to two LogData buffers. A System.Timers.Timer sends a read command at
 * each poll interval; the replies reach ReadDevice, and the _isReading and _isLogging flags decide
 * whether a reading is kept and where it goes. Log and Poll switch between idle, reading and
 * logging, and keep the buttons and the parent form's device menu in step. Settings, calibration,
 * alerts and alias are kept in the registry per serial number and loaded in the constructor.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using System.Timers;
using DirecTemp;
using DirecTemp.Dialogs;
using DirecTemp.Model;

namespace DirecTemp.Controls
{
    public class HumidityDeviceSettings : UserControl
    {
        /// <summary>
        /// Default number of points a LogData holds before it saves; the registry value replaces it
        /// once device settings are loaded.
        /// </summary>
        private const int AutoSavePoints = 1;
        /// <summary>
        /// Shared plot that also stores the poll interval, so HumidityPollInterval reads and writes
        /// it here rather than in a field of this class.
        /// </summary>
        private readonly HumidityPlot _humidityPlot;
        /// <summary>
        /// Offset added to every parsed humidity before alert testing, display and logging; loaded
        /// only when calibration is allowed, otherwise it stays 0.
        /// </summary>
        private decimal _humidityCalibration;
        /// <summary>
        /// Cleared while UpdatePollIntervalHumidity writes the numeric boxes, so their ValueChanged
        /// handler does not call it again.
        /// </summary>
        private bool _handleHumidityPollIntervalChanged = true;
        readonly bool _canCalibrateHumidity;
        readonly hidInterface _hid = new hidInterface();
        private string _serialNumber;
        private readonly LogData _humidityLogData;
        /// <summary>
        /// Not readonly because the save button swaps in a fresh buffer after each save.
        /// </summary>
        private LogData _humidityReadData;
        private int _humidityAutoSave;
        private string _humidityLogFile;
        private bool _isReading;
        private bool _isLogging;
        private bool _humidityAutoLog;
        /// <summary>
        /// Stored handle; the HID send and read methods look up a handle by serial number instead
        /// of using this one.
        /// </summary>
        private IntPtr _devHandle;
        private Humidity _minHumidity = Humidity.NaN;
        private Humidity _maxHumidity = Humidity.NaN;
        private Humidity _curHumidity = Humidity.NaN;
        /// <summary>
        /// Collects firmware text across several 16-byte reports until a CR LF ends the message.
        /// </summary>
        private string _fwRead = "";
        private HumidityAlerts _humidityAlerts;
        /// <summary>
        /// Lower clamp for any poll interval: a requested 0.1 s becomes 0.25 s.
        /// </summary>
        private static readonly TimeSpan MinPollInterval = TimeSpan.FromSeconds(.25);

        public HumidityDeviceSettings()
        {
            InitializeComponent();


        }

        public string SerialNumber
        {
            get
            {
                return _serialNumber;
            }
            set
            {
                _serialNumber = value;
            }
        }

        public string HumidityLogFile
        {
            get
            {
                return _humidityLogFile;
            }
            set
            {
                _humidityLogFile = value;
            }
        }

        public bool IsReading
        {
            get
            {
                return _isReading;
            }
            set
            {
                _isReading = value;
            }
        }

        public bool IsLogging
        {
            get
            {
                return _isLogging;
            }
            set
            {
                _isLogging = value;
            }
        }

        public bool HumidityAutoLog
        {
            get
            {
                return _humidityAutoLog;
            }
            set
            {
                _humidityAutoLog = value;
            }
        }

        /// <summary>
        /// Setting the interval also rescales the plot's time axis; the poll timer is not touched
        /// here, which is why callers go through ChangeTimerHumidity as well.
        /// </summary>
        public TimeSpan HumidityPollInterval
        {
            get
            {
                return _humidityPlot.PollInterval;
            }
            set
            {
                _humidityPlot.PollInterval = value;
                _humidityPlot.UpdateXScale();
            }
        }

        public IntPtr DevHandle
        {
            get
            {
                return _devHandle;
            }
            set
            {
                _devHandle = value;
            }
        }
        /// <summary>
        /// Order matters: the alerts object must exist and the plot must be assigned before the
        /// registry is read, because loading sets the plot's poll interval and reads alert
        /// settings.
        /// </summary>
        public HumidityDeviceSettings(IntPtr handle, string sn, string alias, bool calibrate, HumidityPlot plot)
        {
            InitializeComponent();

            _devHandle = handle;
            Name = alias;
            SerialNumber = sn;
            _canCalibrateHumidity = calibrate;
            _humidityAutoSave = AutoSavePoints;

            _humidityAlerts = new HumidityAlerts(SerialNumber);
            _humidityAlerts.Alias = Name;
            // Alerts raised by the alerts object are passed to a new AlertHandler.
            _humidityAlerts.alertEvent += (new AlertHandler()).HandleHumidityAlert;

            _humidityPlot = plot;

            GetRegistrySettingsForDevice(); // note that this must happen before creation of _humidityReadData and _humidityLogData
            _humidityLogData = new LogData(true);
            _humidityReadData = new LogData(true);
            // A log file name loaded from the registry is applied to the log buffer and shown;
            // with none, Log asks for a file before logging starts.
            if (!string.IsNullOrEmpty(_humidityLogFile))
            {
                _humidityLogData.FileName = _humidityLogFile;
                tbFilename.Text = _humidityLogFile;
            }
            // Read-only sessions buffer to a per-serial temporary CSV in the working directory, so
            // two devices do not share one file; Close deletes it and the save button replaces it.
            _humidityReadData.FileName = "temporaryReadHumidity" + SerialNumber + ".csv";
            _humidityLogData.SavePointsAt = _humidityAutoSave;
            _humidityReadData.SavePointsAt = _humidityAutoSave;

            InitializeContextMenu();
        }

        /// <summary>
        /// If the registry tree for the serial number already exists, stored values are loaded;
        /// otherwise current defaults are written so the next start finds them.
        /// </summary>
        public void GetRegistrySettingsForDevice()
        {
            var registryService = new EVNEZORegistry();

            if (registryService.CreateDeviceTree(SerialNumber))
            {
                if (_canCalibrateHumidity)
                {
                    _humidityCalibration = registryService.GetDeviceCalibrationHumidity(SerialNumber);
                    // -1 means no humidity calibration is stored yet, so the flag is written and a
                    // zero offset is used.
                    if (_humidityCalibration == -1)
                    {
                        registryService.SetDeviceCalibration(SerialNumber, true);
                        _humidityCalibration = 0;
                    }
                }
                // A missing poll interval defaults to 5 s; it goes through
                // UpdatePollIntervalHumidity, so it is clamped and shown in the numeric boxes.
                UpdatePollIntervalHumidity(registryService.GetDevicePollIntervalHumidity(SerialNumber, TimeSpan.FromSeconds(5.0)));
                HumidityLogFile = registryService.GetDeviceLogFileHumidity(SerialNumber);
                HumidityAutoLog = registryService.GetDeviceAutoLogHumidity(SerialNumber);
                _humidityAutoSave = registryService.GetDeviceAutoSaveHumidity(SerialNumber);
                _humidityAlerts.GetRegistry();
            }
            else
            {
                UpdateRegistrySettings();
                _humidityAlerts.WriteRegistry();
            }
        }

        /// <summary>
        /// Writes the current interval, log file, auto-save count and auto-log flag; the interval
        /// is read back from the plot.
        /// </summary>
        public void UpdateRegistrySettings()
        {
            var registryService = new EVNEZORegistry();
            registryService.SetDeviceCalibration(SerialNumber, true);
            registryService.SetDevicePollIntervalHumidity(SerialNumber, HumidityPollInterval);
            registryService.SetDeviceLogFileHumidity(SerialNumber, HumidityLogFile);
            registryService.SetDeviceAutoSaveHumidity(SerialNumber,_humidityAutoSave);
            registryService.SetDeviceAutoLogHumidity(SerialNumber, _humidityAutoLog);
        }

        /// <summary>
        /// The calibrate item starts hidden in the designer, and its click handler is attached only
        /// here.
        /// </summary>
        public void BuildContextMenu()
        {
            if (_canCalibrateHumidity)
            {
                calibrateToolStripMenuItem.Visible = true;
                calibrateToolStripMenuItem.Click += calibrateToolStripMenuItem_Click;
            }
        }

        /// <summary>
        /// Before teardown, pending read data and comments are flushed in the plot's current unit
        /// and the temporary read file is deleted; pending log data is flushed but the log file is
        /// kept.
        /// </summary>
        public void Close()
        {
            if ((_isLogging) || (_isReading))
            {
                _isLogging = false;
                _isReading = false;
            }
            if ((_humidityReadData.HasNewData) || (_humidityReadData.HasNewComment))
            {
                _humidityReadData.Flush(_humidityPlot.HumidityUnit);
            }
            _humidityReadData.Delete();
            if ((_humidityLogData.HasNewData) || (_humidityLogData.HasNewComment))
            {
                _humidityLogData.Flush(_humidityPlot.HumidityUnit);
            }
        }

        /// <summary>
        /// Builds a 16-byte HID report with byte 0 left at 0x00 (the report ID position) and the
        /// command in byte 1; nothing is sent when no handle is found for the serial number.
        /// </summary>
        public void SendDeviceCommand(byte cmd)
        {
            var devHandle = _hid.GetDeviceHandle(SerialNumber);
            if (devHandle != IntPtr.Zero)
            {
                var cmdBuffer = new byte[16];
                cmdBuffer[0] = 0x00;
                cmdBuffer[1] = cmd;
                for (var i = 2; i < 16; i++) cmdBuffer[i] = 0x00;
                _hid.mcWrite(devHandle, cmdBuffer);
            }
        }

        /// <summary>
        /// Copies only the first two bytes of cmd into the report, so cmd needs at least two
        /// elements; the rest is zero-filled.
        /// </summary>
        public void SendDeviceCommand(byte[] cmd)
        {
            var devHandle = _hid.GetDeviceHandle(SerialNumber);
            if (devHandle != IntPtr.Zero)
            {
                var cmdBuffer = new byte[16];
                cmdBuffer[0] = cmd[0];
                cmdBuffer[1] = cmd[1];
                for (var i = 2; i < 16; i++) cmdBuffer[i] = 0x00;
                _hid.mcWrite(devHandle, cmdBuffer);
            }
        }

        /// <summary>
        /// Returns the number before the first comma, or the whole string if there is none:
        /// "21.50,40.2" gives 21.50. decimal.Parse throws on text it cannot read.
        /// </summary>
        private decimal ParseTemp(string temp)
        {
            var index = temp.IndexOf(",");
            if (index >= 0)
            {
                string substr = temp.Substring(0, index);
                return decimal.Parse(substr);
            }
            return decimal.Parse(temp);
        }

        /// <summary>
        /// Takes the text after the first comma; with no comma IndexOf gives -1, so the index
        /// becomes 0 and the whole string is used. "21.50,40.2" gives 40.2, "21.50," gives 100, and
        /// text TryParse rejects gives 0.
        /// </summary>
        private decimal ParseHumidity(string temp)
        {
            var index = temp.IndexOf(",") + 1;
            var substr = temp.Substring(index);
            var humiditydec = 0.0M;
            if (substr == string.Empty) return 100;
            decimal.TryParse(substr, out humiditydec);
            return humiditydec;
        }

        private byte[] GetTestData() // FOR TESTING ONLY
        {
            var buffer = new byte[] {
                0x32, 0x32, 0x34, 0x2E, 0x35, 0x36, 0x2C, 0x32, 0x35, 0x2E, 0x36, 0x0d, 0x0a, 0x00, 0x00, 0x00};

            return buffer;
        }

        /// <summary>
        /// A reply carrying a comma is treated as a combined temperature and humidity value.
        /// </summary>
        private bool IsHumidityTempDevice(string temp)
        {
            return temp.Contains(",");
        }

        /// <summary>
        /// Reads one report for the given serial number and dispatches on byte 1, the reply code;
        /// bytes from index 2 carry the payload.
        /// </summary>
        public void ReadDevice(string sn)
        {
            var devHandle = _hid.GetDeviceHandle(sn);
            if (devHandle != IntPtr.Zero)
            {
                byte[] msg = _hid.mcRead(devHandle);
                switch ((char)msg[1])
                {
                    case '1':   // 31H (nak)
                    case '3':   // 33H (alarm)
                    case '4':   // 34H (sensor restart)
                        break;
                    // An ack carries a reading; it is dropped unless the control is reading or
                    // logging.
                    case '2':   // 32H (ack)
                        if ((!_isReading) && (!_isLogging))
                            break;

                        int index = 2;
                        string temps = "";
                        DateTime now = DateTime.Now;
                        // Collects payload characters from index 2 until a CR followed by LF.
                        while ((msg[index] != 0x0d) || (msg[index + 1] != 0x0a))
                            temps += (char)msg[index++];

                        decimal hum = ParseHumidity(temps);
                        // The calibration offset is applied before the alert test, so alert limits
                        // compare against the corrected value.
                        hum += _humidityCalibration;
                        AlertType humidityAlert = _humidityAlerts.Test(hum, now);
                        HumidityReading humidityReading = new HumidityReading(now, hum);
                        // Label color follows the alert result: red for high, blue for low, green
                        // for Invalid or any other result.
                        switch (humidityAlert)
                        {
                            default:
                            case AlertType.Invalid:
                                lbCurrentHumidity.ForeColor = Color.Green;
                                break;
                            case AlertType.HighAlert:
                                lbCurrentHumidity.ForeColor = Color.Red;
                                break;
                            case AlertType.LowAlert:
                                lbCurrentHumidity.ForeColor = Color.Blue;
                                break;
                        }
                        _curHumidity = humidityReading.Humidity;
                        SetMinMax(humidityReading.Humidity);
                        // Logging takes precedence: while logging the reading goes only to the log
                        // buffer, never to the read buffer.
                        if (_isLogging)
                        {
                            _humidityLogData.AddReading(humidityReading);
                        }
                        else if (_isReading)
                        {
                            _humidityReadData.AddReading(humidityReading);
                        }

                        // The end position is checked before adding, so a plot already at its
                        // latest point keeps following new data, while a plot the user scrolled
                        // back stays where it is.
                        if (_humidityPlot.IsAtEnd())
                        {
                            _humidityPlot.AddReading(humidityReading);
                            _humidityPlot.ScrollEnd();
                        }
                        else
                        {
                            _humidityPlot.AddReading(humidityReading);
                        }
                        _humidityPlot.UpdatePlot();

                        break;
                    // Firmware text may span several reports; each report adds its non-zero bytes
                    // to _fwRead, and only the report holding CR LF moves the collected text into
                    // fw, so earlier reports leave fw empty.
                    case 'V':  // V
                        string fw = "";
                        // There is no length on this message so we'll just read until we encounter a <CR> followed by <LF>
                        index = 2;
                        for (; index < 16; index++)
                        {
                            if ((msg[index] == 0x0d) && (msg[index + 1] == 0x0a))
                            {
                                _fwRead += "\n"; // added this here because the CR/LF chars would not trigger the line match in CheckFirmwareCalibration
                                fw = _fwRead;
                                _fwRead = "";
                                break;
                            }
                            if (msg[index] != 0x00)
                            {
                                _fwRead += (char)msg[index];
                            }
                        }
                        // In the skinned build, brand and web strings in the firmware text are
                        // replaced or removed before display.
                        if (AppSettings.IsSkinned)
                        {
                            fw = fw.Replace("DIRECTEMP(TM) USB", "USB Reference Thermometer");
                            fw = fw.Replace("EVNEZO", "");
                            fw = fw.Replace("www.sensor-maker.example", "www.reseller.example");
                        }
                        // The exact text "Recalibrate OPTIONAL\n" only sets the color to black and
                        // adds no text.
                        if (fw.Equals("Recalibrate OPTIONAL\n") == true)
                        {
                            tbFirmware.SelectionColor = System.Drawing.Color.Black;
                        }
                        else if (CheckFirmwareCalibration(fw))
                        {
                            tbFirmware.SelectionColor = System.Drawing.Color.Red;
                            tbFirmware.SelectedText = fw;
                        }
                        else
                        {
                            tbFirmware.SelectionColor = System.Drawing.Color.Black;
                            tbFirmware.SelectedText += fw;
                        }
                        tbFirmware.Invalidate();
                        break;
                    default:
                        // Error state, do nothing!!
                        break;
                }

            }
        }

        /// <summary>
        /// Returns true only when the text contains "Recalibrate" and its second space-separated
        /// token parses as a date more than 30 days before now; a token that does not parse gives
        /// false.
        /// </summary>
        public bool CheckFirmwareCalibration(string fw)
        {
            if (fw.IndexOf("Recalibrate") >= 0)
            {
                string[] dates = fw.Split(' ');
                DateTime calibrateDate;

                try
                {
                    calibrateDate = Convert.ToDateTime(dates[1]);
                }
                catch (InvalidCastException)
                {
                    return false;
                }
                catch (FormatException)
                {
                    return false;
                }
                DateTime today = DateTime.Now;
                today = today.AddDays(-30);
                // CompareTo is positive when now minus 30 days is later than the calibration date,
                // so a date 31 days ago returns true and one 29 days ago returns false.
                if (today.CompareTo(calibrateDate) > 0)
                {
                    return true;
                }
                return false;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Minutes and whole seconds come from the TimeSpan components; a zero seconds part is
        /// shown as 1, so an interval of exactly 2 minutes opens the dialog as 2 min 1 s.
        /// </summary>
        public void InitializeDeviceSettings()
        {
            var dlg = new LogSettingsDialog(true);
            dlg.Minutes = HumidityPollInterval.Minutes;
            dlg.Seconds = HumidityPollInterval.Seconds <=0 ? 1 :HumidityPollInterval.Seconds;
            dlg.AutoLog = _humidityAutoLog;

            var result = dlg.ShowDialog();
            if (result == DialogResult.OK)
            {
                // Only the log buffer receives the auto-save count; the read buffer keeps the
                // count it was created with.
                _humidityLogData.SavePointsAt = _humidityAutoSave;
                _humidityAutoLog = dlg.AutoLog;
                // The interval is clamped, applied to plot and timer, and saved;
                // UpdateRegistrySettings then also stores the auto-log flag.
                UpdatePollIntervalHumidity(dlg.PollingInterval);
                UpdateRegistrySettings();
                gbLogging.Invalidate();
                ChangeTimerHumidity();
            }
        }

        /// <summary>
        /// The new offset is saved only on OK and affects only readings parsed after that.
        /// </summary>
        public void SetCalibration()
        {
            var dlg = new CalibrateDialog();
            dlg.Calibration = _humidityCalibration;
            var ret = dlg.ShowDialog();
            if (ret == DialogResult.OK)
            {
                _humidityCalibration = dlg.Calibration;
                var registryService = new EVNEZORegistry();
                registryService.SetDeviceCalibrationHumidity(SerialNumber, _humidityCalibration);
            }
        }

        /// <summary>
        /// Needs the control to sit on a DirecTempApp form; the new alias is saved and copied to
        /// the grandparent container's text and to the device menu entry found by serial number.
        /// </summary>
        public void SetAlias()
        {
            var parent = (DirecTempApp)ParentForm;
            if (parent != null)
            {
                var dlg = new AliasDialog(true);
                dlg.SerialNumber = _serialNumber;
                var registryService = new EVNEZORegistry();
                dlg.Alias = registryService.GetDeviceAlias(_serialNumber);
                var res = dlg.ShowDialog();
                if (res != DialogResult.Cancel)
                {
                    Name = dlg.Alias;
                    registryService.SetDeviceAlias(_serialNumber, Name);
                    Parent.Parent.Text = Name;
                    Parent.Parent.Invalidate();
                    // Both lookups search for the same key, so the second assignment leaves the
                    // entry text as the alias followed by "(H)".
                    var results = parent.devicesToolStripMenuItem.DropDownItems.Find(_serialNumber, true);
                    if (results.Length > 0)
                    {
                        results[0].Text = Name;
                    }
                    var results2 = parent.devicesToolStripMenuItem.DropDownItems.Find(_serialNumber, true);
                    if (results2.Length > 0)
                    {
                        results2[0].Text = Name + "(H)";
                    }
                }
            }
        }

        /// <summary>
        /// The edited alerts object is kept and written to the registry only on OK.
        /// </summary>
        public void Alerts()
        {
            var dlg = new AlertDialog(true);
            dlg.HumidityAlerts = _humidityAlerts;
            var res = dlg.ShowDialog();
            if (res == DialogResult.OK)
            {
                _humidityAlerts = dlg.HumidityAlerts;
                _humidityAlerts.WriteRegistry();
            }
        }
        /// <summary>
        /// Order: clamp, apply to plot and timer, save, then update the numeric boxes with the
        /// guard flag off so their ValueChanged events do not recurse here.
        /// </summary>
        private void UpdatePollIntervalHumidity(TimeSpan newInterval)
        {
            if (newInterval < MinPollInterval)
            {
                newInterval = MinPollInterval;
            }
            HumidityPollInterval = newInterval;
            ChangeTimerHumidity();
            var registryService = new EVNEZORegistry();
            registryService.SetDevicePollIntervalHumidity(_serialNumber, HumidityPollInterval);
            _handleHumidityPollIntervalChanged = false;
            decimal min;
            decimal sec;
            // Splits the interval into the two box values, for example 90 s into 1 minute and 30
            // seconds.
            UnitConversion.ToMinuteSeconds(newInterval, out min, out sec);
            nbMinutes.Value = min;
            nbSeconds.Value = sec;
            _handleHumidityPollIntervalChanged = true;
        }

        /// <summary>
        /// Interval is cast to whole milliseconds; a value that rounds to 0 leaves the timer
        /// untouched.
        /// </summary>
        private void StartTimerHumidity()
        {
            int msecs = (int)HumidityPollInterval.TotalMilliseconds;
            if (msecs > 0)
            {
                timer.Interval = msecs;
                timer.Start();
            }
        }

        private void StopTimerHumidity()
        {
            if (timer.Enabled)
            {
                timer.Stop();
            }
        }

        /// <summary>
        /// Each tick sends the read command 0x32; the reply is expected to come back as the '2' ack
        /// that ReadDevice turns into a reading.
        /// </summary>
        private void humidityTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            SendDeviceCommand(0x32);
        }
        /// <summary>
        /// Syncs plot scale and timer interval to the current poll interval; the timer is restarted
        /// here only while logging, so during plain reading a new interval takes effect without a
        /// restart call.
        /// </summary>
        private void ChangeTimerHumidity()
        {
            if (HumidityPollInterval == TimeSpan.Zero) return;
            _humidityPlot.PollInterval = HumidityPollInterval;
            _humidityPlot.UpdateXScale();
            int msecs = (int)HumidityPollInterval.TotalMilliseconds;
            if (msecs > 0)
            {
                timer.Interval = HumidityPollInterval.TotalMilliseconds;
                if (IsLogging)
                {
                    timer.Start();
                }
            }
        }

        public void EnterTab()
        {
            _humidityPlot.Visible = true;
        }

        /// <summary>
        /// Items are copied to an array first because adding a ToolStripItem to another strip
        /// removes it from its old owner, which would change the source collection during the move.
        /// The plot's menu is cleared and takes over these items.
        /// </summary>
        private void InitializeContextMenu()
        {
            var contextMenuItems = new ToolStripItem[deviceTabContextMenu.Items.Count];
            deviceTabContextMenu.Items.CopyTo(contextMenuItems, 0);
            _humidityPlot.Cms.Items.Clear();
            _humidityPlot.Cms.Items.AddRange(contextMenuItems);
        }

        public void LeaveTab()
        {
            _humidityPlot.Visible = false;
        }

        /// <summary>
        /// Toggles between reading and idle and returns the new reading state. A missing parent
        /// form returns false without any change.
        /// </summary>
        public bool Poll()
        {
            var registryService = new EVNEZORegistry();
            if (ParentForm == null)
                return false;
            var parent = (DirecTempApp)ParentForm;
            if (_isReading)
            {
                // Stopping a read while logging also stops the log, flushing it and resetting its
                // controls.
                if (_isLogging) Log();
                btnPoll.Text = "&Read";
                pollToolStripMenuItem.Text = "Read";
                startToolStripMenuItem.Text = "Start";
                btnPoll.ForeColor = Color.Green;
                _isReading = false;
                registryService.SetDeviceState(SerialNumber, "Idle");
                // The device's menu entry is found by serial number and its "PollMenu" child
                // relabeled; the cast assumes that entry is a ToolStripMenuItem.
                var results = ((ToolStripMenuItem)parent.devicesToolStripMenuItem.DropDownItems[SerialNumber]).DropDownItems.Find("PollMenu", true);
                if (results.Length > 0)
                {
                    results[0].Text = "Read";
                }
                StopTimerHumidity();
            }
            else
            {
                // Starting a read shows the save button and resets e-mail alert state before the
                // timer begins sending commands.
                _buttonSave.Visible = true;
                AlertHandler.ResetEmailAlert(null, _humidityAlerts);
                _isReading = true;
                registryService.SetDeviceState(SerialNumber, "Read");
                btnPoll.Text = "&Stop";
                btnPoll.ForeColor = Color.Red;
                pollToolStripMenuItem.Text = "Stop Reading";
                var results = ((ToolStripMenuItem)parent.devicesToolStripMenuItem.DropDownItems[SerialNumber]).DropDownItems.Find("PollMenu", true);
                if (results.Length > 0)
                {
                    results[0].Text = "Stop Reading";
                }
                StartTimerHumidity();
            }
            return _isReading;
        }

        /// <summary>
        /// Updates the running extremes from NaN start values; how NaN compares depends on the
        /// Humidity type's operators.
        /// </summary>
        private void SetMinMax(Humidity humidity)
        {
            if (humidity < _minHumidity)
            {
                _minHumidity = humidity;
            }
            if (humidity > _maxHumidity)
            {
                _maxHumidity = humidity;
            }
            UpdateMinMaxDisplay();
        }

        /// <summary>
        /// Labels are converted to the plot's current unit on each refresh, so a unit change shows
        /// on the next reading.
        /// </summary>
        private void UpdateMinMaxDisplay()
        {
            lbMinHumidity.Text = _minHumidity.Convert(_humidityPlot.HumidityUnit).ToString();
            lbMaxHumidity.Text = _maxHumidity.Convert(_humidityPlot.HumidityUnit).ToString();
            lbCurrentHumidity.Text = _curHumidity.Convert(_humidityPlot.HumidityUnit).ToString();
            gbHumidity.Invalidate();
        }

        /// <summary>
        /// Resets the extremes and current value to NaN and clears the plot; the LogData buffers
        /// are left as they are.
        /// </summary>
        private void Clear()
        {
            _minHumidity = Humidity.NaN;
            _maxHumidity = Humidity.NaN;
            _curHumidity = Humidity.NaN;
            UpdateMinMaxDisplay();
            _humidityPlot.Clear();
        }

        /// <summary>
        /// Returns false on cancel, which before a log starts also clears the pending data. This
        /// lets the prompt loop in Log stop; a running log is left as it is.
        /// </summary>
        private bool GetLogFile()
        {
            // No overwrite prompt and no existence check, so an existing file can be picked.
            var dlg = new SaveFileDialog
                          {
                              Filter = @"CSV Files (*.csv)|*.csv|Log Files (*.log)|*.log|Text Files (*.txt)|*.txt|All files (*.*)|*.*",
                              OverwritePrompt = false,
                              CheckFileExists = false
                          };
            // Starts in the folder of the current log file, or in the user's Documents folder when
            // none is set.
            if (!String.IsNullOrEmpty(_humidityLogFile))
            {
                var file = new FileInfo(_humidityLogFile);
                dlg.InitialDirectory = file.DirectoryName;
            }
            else
            {
                dlg.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            }

            var res = dlg.ShowDialog();
            if (res == DialogResult.OK)
            {
                _humidityLogFile = dlg.FileName;
                _humidityLogData.FileName = dlg.FileName;
                tbFilename.Text = dlg.FileName;
                // The chosen file is saved to the registry at once, not only when logging starts.
                UpdateRegistrySettings();
            }
            else
            {
                if (!_isLogging)
                    _humidityLogData.HasNewData = false;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Always starts in the Documents folder; on OK only the read buffer's file name changes.
        /// </summary>
        private bool GetReadFile()
        {
            var dlg = new SaveFileDialog
            {
                Filter = @"CSV Files (*.csv)|*.csv|Log Files (*.log)|*.log|Text Files (*.txt)|*.txt|All files (*.*)|*.*",
                OverwritePrompt = false,
                CheckFileExists = false
            };

            dlg.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            
            var res = dlg.ShowDialog();
            if (res == DialogResult.OK)
            {               
                _humidityReadData.FileName = dlg.FileName;
                return true;
            }
            else
            {               
                return false;
            }           
        }

        /// <summary>
        /// Toggles logging and returns the new logging state; false also comes back when there is
        /// no parent form or the file prompt is cancelled.
        /// </summary>
        public bool Log()
        {
            var registryService = new EVNEZORegistry();
            var parent = (DirecTempApp)ParentForm;
            if (parent == null) return false;
            if (_isLogging)
            {
                // This flush takes no unit argument, unlike the flushes in Close and the save
                // button.
                _humidityLogData.Flush();
                btnLog.Text = "Start &Logging";
                startToolStripMenuItem.Text = "Start Logging";
                btnLog.ForeColor = Color.Green;
                pollToolStripMenuItem.Enabled = true;
                btnPoll.Enabled = true;
                btnPoll.ForeColor = Color.Green;
                tbComment.Enabled = true;
                tbFilename.Enabled = true;
                registryService.SetDeviceState(SerialNumber, "Idle");
                var results = ((ToolStripMenuItem)parent.devicesToolStripMenuItem.DropDownItems[SerialNumber]).DropDownItems.Find("LogMenu", true);
                if (results.Length > 0)
                {
                    results[0].Text = "Start Logging";
                }
                _isLogging = false;
                StopTimerHumidity();
            }
            else
            {
                // Keeps prompting until a file name is set; a cancel ends the attempt without
                // changing state.
                while (string.IsNullOrEmpty(_humidityLogData.FileName))
                {
                    if (!GetLogFile()) return false;
                }
                _isLogging = true;
                // Marking the buffer as having new data makes the next flush write even if no
                // reading arrives.
                _humidityLogData.HasNewData = true;
                registryService.SetDeviceState(SerialNumber, "Log");
                btnLog.Text = "Stop &Logging";
                startToolStripMenuItem.Text = "Stop Logging";
                btnLog.ForeColor = Color.Red;
                if(_isReading)
                {
                    btnPoll.Text="&Read";
                }
                // Logging replaces reading: the read flag is cleared and the Read controls are
                // disabled, so readings go only to the log until logging stops.
                _isReading = false;
                pollToolStripMenuItem.Enabled = false;
                btnPoll.Enabled = false;
                btnPoll.ForeColor = Color.Red;
                tbComment.Enabled = false;
                tbFilename.Enabled = false;
                var results = ((ToolStripMenuItem)parent.devicesToolStripMenuItem.DropDownItems[SerialNumber]).DropDownItems.Find("LogMenu", true);
                if (results.Length > 0)
                {
                    results[0].Text = "Stop Logging";
                }
                // The firmware text box content is stored as device information in the log.
                _humidityLogData.DeviceInfo = tbFirmware.Text;
                StartTimerHumidity();
                AlertHandler.ResetEmailAlert(null, _humidityAlerts);
            }
            return _isLogging;
        }

        private void btnFile_Click(object sender, EventArgs e)
        {
            GetLogFile();
        }

        private void settingsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            InitializeDeviceSettings();
        }

        private void startToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Log();
        }

        /// <summary>
        /// Ignored while UpdatePollIntervalHumidity writes the boxes; otherwise both boxes are
        /// joined into one interval, which is clamped and applied.
        /// </summary>
        private void nbPollInterval_ValueChanged(object sender, EventArgs e)
        {
            if (!_handleHumidityPollIntervalChanged) return;
            var newInterval = UnitConversion.FromMinuteSeconds(nbMinutes.Value, nbSeconds.Value);
            UpdatePollIntervalHumidity(newInterval);
        }

        private void btnLog_Click(object sender, EventArgs e)
        {
            _buttonSave.Visible = false;
            Log();
        }

        private void btnPoll_Click(object sender, EventArgs e)
        {
            Poll();
        }

        private void aliasToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SetAlias();
        }

        private void pollToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Poll();
        }

        /// <summary>
        /// Each edit copies the comment into both buffers and flags it, so Close flushes them even
        /// without new readings.
        /// </summary>
        private void tbComment_TextChanged(object sender, EventArgs e)
        {
            _humidityLogData.Comment = tbComment.Text;
            _humidityLogData.HasNewComment = true;
            _humidityReadData.Comment = tbComment.Text;
            _humidityReadData.HasNewComment = true;
        }

        private void calibrateToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SetCalibration();
        }

        private void alertsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Alerts();
        }

        private void btnClear_Click(object sender, EventArgs e)
        {
            _buttonSave.Visible = false;
            Clear();
        }

        private void scaleMenuItem_Click(object sender, EventArgs e)
        {
            _humidityPlot.OpenScaleDialog();
        }

        /// <summary>
        /// Returns early if the dialog is cancelled. Picking the temporary file itself or a file
        /// that is in use writes no readings; any other file is flushed with the plot's unit.
        /// </summary>
        private void _buttonSave_Click(object sender, EventArgs e)
        {
            var res = GetReadFile();
            if (!res) return;          
            if (Path.GetFullPath(_humidityReadData.FileName).Equals(Path.GetFullPath("temporaryReadHumidity" + SerialNumber + ".csv")))
            {
                _humidityReadData.HasNewData = false;
            }
            else if (FileInUse(_humidityReadData.FileName))
            {
                MessageBox.Show("The logging file is in use, please close the file to continue.");
                _humidityReadData.HasNewData = false;
            }
            else
            {
                _humidityReadData.HasNewData = true;
                _humidityReadData.Flush(_humidityPlot.HumidityUnit);
            }           
            // A "#" is put after each newline in the firmware text before it is stored as device
            // information.
            _humidityReadData.DeviceInfo = tbFirmware.Text.Replace("\n", "\n#");
            _humidityReadData.Save();
            //Creates a new temporary file
            _humidityReadData = new LogData(true);  
            _humidityReadData.FileName = "temporaryReadHumidity" + SerialNumber + ".csv";
            _humidityReadData.SavePointsAt = _humidityAutoSave;
            Clear();
            // The save button stays visible while reading continues, so further readings can be
            // saved.
            if (_isReading != true)
            {
                _buttonSave.Visible = false;
            }
        }

        /// <summary>
        /// Opening with OpenOrCreate creates the file if it does not exist; an IOException while
        /// opening is taken to mean another process holds the file.
        /// </summary>
        static bool FileInUse(string path)
        {
            try
            {
                using (new FileStream(path, FileMode.OpenOrCreate)) { }
                return false;
            }
            catch (IOException)
            {
                return true;
            }
        }

        /// <summary>
        /// Designer-created controls; the constructor wires them to the fields and handlers above.
        /// </summary>
        private IContainer components;
        private ContextMenuStrip deviceTabContextMenu;
        private ToolStripMenuItem calibrateToolStripMenuItem;
        private System.Timers.Timer timer;
        private ToolStripMenuItem pollToolStripMenuItem;
        private GroupBox gbHumidity;
        private Button btnPoll;
        private Label lbMaxHumidity;
        private Label lbMinHumidity;
        private Label lbCurrentHumidity;
        private Label label4;
        private Label label3;
        private GroupBox gbLogging;
        private Label label7;
        private NumericUpDown nbSeconds;
        private Label label6;
        private RichTextBox tbComment;
        private Button btnLog;
        private TextBox tbFilename;
        private Label label5;
        private Label label2;
        private NumericUpDown nbMinutes;
        private Button btnFile;
        private Label label1;
        private ToolStripMenuItem aliasToolStripMenuItem;
        private ToolStripMenuItem alertsToolStripMenuItem;
        private Button btnClear;
        private ToolStripMenuItem scaleMenuItem;
        private ToolStripMenuItem startToolStripMenuItem;
        private ToolStripMenuItem settingsToolStripMenuItem;
        private Button _buttonSave;
        private GroupBox groupBox4;
        private RichTextBox tbFirmware;

        /// <summary>
        /// The timer is disposed together with the component container, and only when that
        /// container exists.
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
        /// Builds the layout. The seconds box goes from 0 to 60 in 0.25 steps with two decimals and
        /// the minutes box from 0 to 59, both sharing one change handler. The timer starts enabled
        /// at 5000 ms with this control as SynchronizingObject, so Elapsed runs on the UI thread.
        /// The save button, the calibrate item and the device information group start hidden.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            deviceTabContextMenu = new ContextMenuStrip(components);
            aliasToolStripMenuItem = new ToolStripMenuItem();
            pollToolStripMenuItem = new ToolStripMenuItem();
            calibrateToolStripMenuItem = new ToolStripMenuItem();
            startToolStripMenuItem = new ToolStripMenuItem();
            settingsToolStripMenuItem = new ToolStripMenuItem();
            alertsToolStripMenuItem = new ToolStripMenuItem();
            scaleMenuItem = new ToolStripMenuItem();
            timer = new System.Timers.Timer();
            gbHumidity = new GroupBox();
            _buttonSave = new Button();
            btnClear = new Button();
            btnPoll = new Button();
            lbMaxHumidity = new Label();
            lbMinHumidity = new Label();
            lbCurrentHumidity = new Label();
            label4 = new Label();
            label3 = new Label();
            gbLogging = new GroupBox();
            label7 = new Label();
            nbSeconds = new NumericUpDown();
            label6 = new Label();
            tbComment = new RichTextBox();
            btnLog = new Button();
            tbFilename = new TextBox();
            label5 = new Label();
            label2 = new Label();
            nbMinutes = new NumericUpDown();
            btnFile = new Button();
            label1 = new Label();
            tbFirmware = new RichTextBox();
            groupBox4 = new GroupBox();
            deviceTabContextMenu.SuspendLayout();
            ((ISupportInitialize)timer).BeginInit();
            gbHumidity.SuspendLayout();
            gbLogging.SuspendLayout();
            ((ISupportInitialize)nbSeconds).BeginInit();
            ((ISupportInitialize)nbMinutes).BeginInit();
            groupBox4.SuspendLayout();
            SuspendLayout();
            //
            // deviceTabContextMenu
            //
            deviceTabContextMenu.Items.AddRange(new ToolStripItem[] {
                aliasToolStripMenuItem,
                pollToolStripMenuItem,
                calibrateToolStripMenuItem,
                startToolStripMenuItem,
                settingsToolStripMenuItem,
                alertsToolStripMenuItem,
                scaleMenuItem});
            deviceTabContextMenu.Name = "deviceTabContextMenu";
            deviceTabContextMenu.Size = new Size(146, 158);
            //
            // aliasToolStripMenuItem
            //
            aliasToolStripMenuItem.Name = "aliasToolStripMenuItem";
            aliasToolStripMenuItem.Size = new Size(145, 22);
            aliasToolStripMenuItem.Text = "Alias";
            aliasToolStripMenuItem.Click += aliasToolStripMenuItem_Click;
            //
            // pollToolStripMenuItem
            //
            pollToolStripMenuItem.Name = "pollToolStripMenuItem";
            pollToolStripMenuItem.Size = new Size(145, 22);
            pollToolStripMenuItem.Text = "Read";
            pollToolStripMenuItem.Click += pollToolStripMenuItem_Click;
            //
            // calibrateToolStripMenuItem
            //
            calibrateToolStripMenuItem.Name = "calibrateToolStripMenuItem";
            calibrateToolStripMenuItem.Size = new Size(145, 22);
            calibrateToolStripMenuItem.Text = "Calibrate...";
            calibrateToolStripMenuItem.Visible = false;
            //
            // startToolStripMenuItem
            //
            startToolStripMenuItem.Name = "startToolStripMenuItem";
            startToolStripMenuItem.Size = new Size(145, 22);
            startToolStripMenuItem.Text = "Start Logging";
            startToolStripMenuItem.Click += startToolStripMenuItem_Click;
            //
            // settingsToolStripMenuItem
            //
            settingsToolStripMenuItem.Name = "settingsToolStripMenuItem";
            settingsToolStripMenuItem.Size = new Size(145, 22);
            settingsToolStripMenuItem.Text = "Settings";
            settingsToolStripMenuItem.Click += settingsToolStripMenuItem_Click;
            //
            // alertsToolStripMenuItem
            //
            alertsToolStripMenuItem.Name = "alertsToolStripMenuItem";
            alertsToolStripMenuItem.Size = new Size(145, 22);
            alertsToolStripMenuItem.Text = "Alerts";
            alertsToolStripMenuItem.Click += alertsToolStripMenuItem_Click;
            //
            // scaleMenuItem
            //
            scaleMenuItem.Name = "scaleMenuItem";
            scaleMenuItem.Size = new Size(145, 22);
            scaleMenuItem.Text = "Scale";
            scaleMenuItem.Click += scaleMenuItem_Click;
            //
            // timer
            //
            timer.Enabled = true;
            timer.Interval = 5000D;
            timer.SynchronizingObject = this;
            timer.Elapsed += humidityTimer_Elapsed;
            //
            // gbHumidity
            //
            gbHumidity.Controls.Add(_buttonSave);
            gbHumidity.Controls.Add(btnClear);
            gbHumidity.Controls.Add(btnPoll);
            gbHumidity.Controls.Add(lbMaxHumidity);
            gbHumidity.Controls.Add(lbMinHumidity);
            gbHumidity.Controls.Add(lbCurrentHumidity);
            gbHumidity.Controls.Add(label4);
            gbHumidity.Controls.Add(label3);
            gbHumidity.Location = new Point(3, 0);
            gbHumidity.Name = "gbHumidity";
            gbHumidity.Size = new Size(247, 93);
            gbHumidity.TabIndex = 16;
            gbHumidity.TabStop = false;
            gbHumidity.Text = "Current Humidity (% RH)";
            //
            // _buttonSave
            //
            _buttonSave.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
            _buttonSave.Location = new Point(21, 65);
            _buttonSave.Name = "_buttonSave";
            _buttonSave.Size = new Size(75, 23);
            _buttonSave.TabIndex = 10;
            _buttonSave.Text = "&Save";
            _buttonSave.UseVisualStyleBackColor = true;
            _buttonSave.Visible = false;
            _buttonSave.Click += _buttonSave_Click;
            //
            // btnClear
            //
            btnClear.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
            btnClear.ForeColor = SystemColors.ControlText;
            btnClear.Location = new Point(175, 64);
            btnClear.Name = "btnClear";
            btnClear.Size = new Size(66, 23);
            btnClear.TabIndex = 9;
            btnClear.Text = "&Clear";
            btnClear.UseVisualStyleBackColor = true;
            btnClear.Click += btnClear_Click;
            //
            // btnPoll
            //
            btnPoll.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
            btnPoll.ForeColor = Color.Green;
            btnPoll.Location = new Point(102, 64);
            btnPoll.Name = "btnPoll";
            btnPoll.Size = new Size(67, 23);
            btnPoll.TabIndex = 0;
            btnPoll.Text = "&Read";
            btnPoll.UseVisualStyleBackColor = true;
            btnPoll.Click += btnPoll_Click;
            //
            // lbMaxHumidity
            //
            lbMaxHumidity.Location = new Point(204, 42);
            lbMaxHumidity.Name = "lbMaxHumidity";
            lbMaxHumidity.Size = new Size(37, 13);
            lbMaxHumidity.TabIndex = 8;
            lbMaxHumidity.Text = "--.--";
            lbMaxHumidity.TextAlign = ContentAlignment.MiddleRight;
            //
            // lbMinHumidity
            //
            lbMinHumidity.Location = new Point(204, 19);
            lbMinHumidity.Name = "lbMinHumidity";
            lbMinHumidity.Size = new Size(37, 13);
            lbMinHumidity.TabIndex = 7;
            lbMinHumidity.Text = "--.--";
            lbMinHumidity.TextAlign = ContentAlignment.MiddleRight;
            //
            // lbCurrentHumidity
            //
            lbCurrentHumidity.AutoSize = true;
            lbCurrentHumidity.Font = new Font("Microsoft Sans Serif", 30F, FontStyle.Bold, GraphicsUnit.Point, 0);
            lbCurrentHumidity.ForeColor = Color.Green;
            lbCurrentHumidity.Location = new Point(6, 16);
            lbCurrentHumidity.Name = "lbCurrentHumidity";
            lbCurrentHumidity.Size = new Size(88, 46);
            lbCurrentHumidity.TabIndex = 6;
            lbCurrentHumidity.Text = "--.--";
            //
            // label4
            //
            label4.AutoSize = true;
            label4.Location = new Point(168, 42);
            label4.Name = "label4";
            label4.Size = new Size(30, 13);
            label4.TabIndex = 1;
            label4.Text = "Max:";
            //
            // label3
            //
            label3.AutoSize = true;
            label3.Location = new Point(171, 19);
            label3.Name = "label3";
            label3.Size = new Size(27, 13);
            label3.TabIndex = 0;
            label3.Text = "Min:";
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
            gbLogging.Controls.Add(label2);
            gbLogging.Controls.Add(nbMinutes);
            gbLogging.Controls.Add(btnFile);
            gbLogging.Controls.Add(label1);
            gbLogging.Location = new Point(4, 99);
            gbLogging.Name = "gbLogging";
            gbLogging.Size = new Size(247, 259);
            gbLogging.TabIndex = 18;
            gbLogging.TabStop = false;
            gbLogging.Text = "Logging";
            //
            // label7
            //
            label7.AutoSize = true;
            label7.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
            label7.Location = new Point(166, 40);
            label7.Name = "label7";
            label7.Size = new Size(27, 13);
            label7.TabIndex = 13;
            label7.Text = "sec";
            //
            // nbSeconds
            //
            nbSeconds.AutoSize = true;
            nbSeconds.DecimalPlaces = 2;
            nbSeconds.Increment = 0.25M;
            nbSeconds.Location = new Point(97, 33);
            nbSeconds.Maximum = 60M;
            nbSeconds.Minimum = 0M;
            nbSeconds.Name = "nbSeconds";
            nbSeconds.Size = new Size(63, 20);
            nbSeconds.TabIndex = 2;
            nbSeconds.Value = 1M;
            nbSeconds.ValueChanged += nbPollInterval_ValueChanged;
            //
            // label6
            //
            label6.AutoSize = true;
            label6.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
            label6.Location = new Point(65, 40);
            label6.Name = "label6";
            label6.Size = new Size(26, 13);
            label6.TabIndex = 11;
            label6.Text = "min";
            //
            // tbComment
            //
            tbComment.Location = new Point(14, 131);
            tbComment.Name = "tbComment";
            tbComment.Size = new Size(227, 86);
            tbComment.TabIndex = 5;
            tbComment.Text = "";
            tbComment.TextChanged += tbComment_TextChanged;
            //
            // btnLog
            //
            btnLog.Font = new Font("Microsoft Sans Serif", 10F, FontStyle.Bold, GraphicsUnit.Point, 0);
            btnLog.ForeColor = Color.Green;
            btnLog.Location = new Point(14, 223);
            btnLog.Name = "btnLog";
            btnLog.Size = new Size(227, 30);
            btnLog.TabIndex = 6;
            btnLog.Text = "Start &Logging";
            btnLog.UseVisualStyleBackColor = true;
            btnLog.Click += btnLog_Click;
            //
            // tbFilename
            //
            tbFilename.Location = new Point(14, 75);
            tbFilename.Name = "tbFilename";
            tbFilename.ReadOnly = true;
            tbFilename.RightToLeft = RightToLeft.No;
            tbFilename.Size = new Size(227, 20);
            tbFilename.TabIndex = 3;
            //
            // label5
            //
            label5.AutoSize = true;
            label5.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            label5.Location = new Point(11, 59);
            label5.Name = "label5";
            label5.Size = new Size(26, 13);
            label5.TabIndex = 3;
            label5.Text = "File:";
            //
            // label2
            //
            label2.AutoSize = true;
            label2.Location = new Point(11, 112);
            label2.Name = "label2";
            label2.Size = new Size(54, 13);
            label2.TabIndex = 2;
            label2.Text = "Comment:";
            //
            // nbMinutes
            //
            nbMinutes.Location = new Point(14, 33);
            nbMinutes.Maximum = 59M;
            nbMinutes.Name = "nbMinutes";
            nbMinutes.Size = new Size(45, 20);
            nbMinutes.TabIndex = 1;
            nbMinutes.ValueChanged += nbPollInterval_ValueChanged;
            //
            // btnFile
            //
            btnFile.Location = new Point(167, 100);
            btnFile.Name = "btnFile";
            btnFile.Size = new Size(74, 25);
            btnFile.TabIndex = 4;
            btnFile.Text = "Browse...";
            btnFile.UseVisualStyleBackColor = true;
            btnFile.Click += btnFile_Click;
            //
            // label1
            //
            label1.AutoSize = true;
            label1.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            label1.Location = new Point(11, 17);
            label1.Name = "label1";
            label1.Size = new Size(74, 13);
            label1.TabIndex = 4;
            label1.Text = "Read Interval:";
            //
            // tbFirmware
            //
            tbFirmware.BackColor = Color.White;
            tbFirmware.Location = new Point(14, 19);
            tbFirmware.Name = "tbFirmware";
            tbFirmware.ReadOnly = true;
            tbFirmware.ScrollBars = RichTextBoxScrollBars.None;
            tbFirmware.Size = new Size(227, 85);
            tbFirmware.TabIndex = 0;
            tbFirmware.TabStop = false;
            tbFirmware.Text = "";
            //
            // groupBox4
            //
            groupBox4.Controls.Add(tbFirmware);
            groupBox4.Location = new Point(3, 390);
            groupBox4.Name = "groupBox4";
            groupBox4.Size = new Size(247, 110);
            groupBox4.TabIndex = 17;
            groupBox4.TabStop = false;
            groupBox4.Text = "Device Information";
            groupBox4.Visible = false;
            //
            // HumidityDeviceSettings
            //
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ContextMenuStrip = deviceTabContextMenu;
            Controls.Add(gbHumidity);
            Controls.Add(groupBox4);
            Controls.Add(gbLogging);
            Name = "HumidityDeviceSettings";
            Size = new Size(254, 363);
            deviceTabContextMenu.ResumeLayout(false);
            ((ISupportInitialize)timer).EndInit();
            gbHumidity.ResumeLayout(false);
            gbHumidity.PerformLayout();
            gbLogging.ResumeLayout(false);
            gbLogging.PerformLayout();
            ((ISupportInitialize)nbSeconds).EndInit();
            ((ISupportInitialize)nbMinutes).EndInit();
            groupBox4.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
