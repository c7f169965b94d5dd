/*
 * Loads a log file the user picks, shows its raw text, and draws its readings on a temperature
 * plot and, when the file mentions humidity, a humidity plot. Loading runs ClearPlots, copies the
 * file to the temp folder, checks it for humidity, builds a LogData from the copy, then
 * LoadPlotData fills the plots. The plots are shared objects passed in through the constructors or
 * properties, and the parent form must be a DirecTempApp because several methods cast to it and
 * ask it to resize the plots. The context menu's items are handed over to a plot's menu, so its
 * clicks still reach this control.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.IO;
using DirecTemp;
using DirecTemp.Model;

#endregion

namespace DirecTemp.Controls
{
    public partial class HistorySettings : System.Windows.Forms.UserControl
    {
        #region Members

        /// <summary>
        /// The most recently loaded log. It stays null until a file loads, and Clear does not reset
        /// it, so Reset Plot or a unit change after Clear draws the same log again.
        /// </summary>
        private LogData _logData;
        private TemperaturePlot _tempPlot;
        private HumidityPlot _humidityPlot;

        /// <summary>
        /// AddHumidityPlot uses this setter to take up a humidity plot it has just created.
        /// </summary>
        public HumidityPlot HPlot
        {
            get { return _humidityPlot; }
            set { _humidityPlot = value; }
        }

        public TemperaturePlot TPlot
        {
            get { return _tempPlot; }
            set { _tempPlot = value; }
        }

        #endregion

        #region Constructors


        /// <summary>
        /// HistorySettings Control needs a plot name and a plot 
        /// </summary>
        /// <param name="name"></param>
        /// <param name="plot"></param>
        public HistorySettings(string name, TemperaturePlot plot)
        {
            InitializeComponent();

            Name = name;
            _tempPlot = plot;
            InitializeContextMenu();
        }

        /// <summary>
        /// HistorySettings takes a name, temp plot and humidity plot
        /// </summary>
        /// <param name="name"></param>
        /// <param name="tPlot"></param>
        /// <param name="hPlot"></param>
        public HistorySettings(string name, TemperaturePlot tPlot, HumidityPlot hPlot)
        {
            InitializeComponent();

            Name = name;
            _tempPlot = tPlot;
            _humidityPlot = hPlot;
            
            InitializeContextMenu();
        }

        /// <summary>
        /// This constructor does not call InitializeContextMenu, so the humidity plot keeps its own
        /// menu items.
        /// </summary>
        public HistorySettings(string name, HumidityPlot plot)
        {
            InitializeComponent();

            Name = name;
            _humidityPlot = plot;
        }

        #endregion

        #region Methods

        #region Public

        /// <summary>
        /// Rebuilds each plot from _logData: clears it, marks it as a history log, adds every
        /// reading, then sets the poll interval, ten x-axis ticks and auto-scale before fitting the
        /// view.
        /// </summary>
        private void LoadPlotData()
        {
            int nReadingsCount = 0;
            DateTime lastReading,
                     previousReading;

            // Used when a series has fewer than two readings.
            TimeSpan pollInterval = TimeSpan.FromSeconds(1);

            // Before any log has been loaded there is nothing to plot.
            if (_logData == null)
                return;

            if (_tempPlot != null)
            {
                _tempPlot.Clear();
                _tempPlot.IsHistoryLog = true;
                nReadingsCount = _logData.TempReadings.Count;

                // The interval is the gap between the last two readings, so readings 30 seconds
                // apart give a 30 second interval even if earlier gaps differ.
                if (nReadingsCount > 1)
                {
                    lastReading = _logData.TempReadings[nReadingsCount - 1].ReadingDate;
                    previousReading = _logData.TempReadings[nReadingsCount - 2].ReadingDate;

                    pollInterval = (lastReading - previousReading);

                }

                foreach (TemperatureReading tempReading in _logData.TempReadings)
                {
                    _tempPlot.AddReading(tempReading);
                }

                _tempPlot.PollInterval = pollInterval;
                _tempPlot.XTickMarks = 10;
                _tempPlot.AutoScale = true;
                // ZoomToFit runs after every reading has been added, so the view covers the whole
                // log, and after AutoScale, so its redraw fits the y-axis to the log.
                _tempPlot.ZoomToFit();
                _tempPlot.Visible = true;
                _tempPlot.Anchor = AnchorStyles.Top;
            }

            // The humidity plot is refilled only while visible. pollInterval is not reset here, so
            // with fewer than two humidity readings it keeps the temperature value.
            if (_humidityPlot != null && _humidityPlot.Visible)
            {
                _humidityPlot.Clear();
                _humidityPlot.IsHistoryLog = true;
                nReadingsCount = _logData.HumidityReadings.Count;

                if (nReadingsCount > 1)
                {
                    lastReading = _logData.HumidityReadings[nReadingsCount - 1].ReadingDate;
                    previousReading = _logData.HumidityReadings[nReadingsCount - 2].ReadingDate;

                    pollInterval = (lastReading - previousReading);

                }

                foreach (HumidityReading humidityReading in _logData.HumidityReadings)
                {
                    _humidityPlot.AddReading(humidityReading);
                }

                _humidityPlot.PollInterval = pollInterval;
                _humidityPlot.XTickMarks = 10;
                _humidityPlot.AutoScale = true;
                _humidityPlot.ZoomToFit();
                _humidityPlot.Visible = true;
                _humidityPlot.Anchor = AnchorStyles.Bottom;
            }

            ((DirecTempApp)ParentForm).ResizePlot();
        }

        /// <summary>
        /// Reads the temperature unit and auto-scale setting from the registry each time. With a
        /// temperature plot present, the humidity plot's auto-scale is not changed.
        /// </summary>
        public void OnShowHide()
        {
            EVNEZORegistry reg = new EVNEZORegistry();

            if (_tempPlot != null)
            {
                _tempPlot.SwitchUnit(reg.TemperatureUnit);
                _tempPlot.AutoScale = reg.AutoScale;
            }
            else if (_humidityPlot != null)
                _humidityPlot.AutoScale = reg.AutoScale;
        }

        /// <summary>
        /// A plot is shown again only if it already holds readings, so empty plots stay hidden on
        /// this tab.
        /// </summary>
        public void EnterTab()
        {
            if (_tempPlot != null && _tempPlot.NumReadings > 0)
                _tempPlot.Visible = true;

            if (_humidityPlot != null && _humidityPlot.NumReadings > 0)
                _humidityPlot.Visible = true;

            ((DirecTempApp)this.ParentForm).ResizePlot();
        }

        #endregion


        #region Private

        /// <summary>
        /// A ToolStripItem belongs to one strip at a time, so adding these items moves them off
        /// historyContextMenu. Copying to an array first keeps the loop from changing the
        /// collection it reads. When both plots exist only the temperature plot gets the items.
        /// </summary>
        private void InitializeContextMenu()
        {
            ToolStripItem[] menuItems = new ToolStripItem[historyContextMenu.Items.Count];

            historyContextMenu.Items.CopyTo(menuItems, 0);

            if (_tempPlot != null)
            {
                _tempPlot.Cms.Items.Clear();
                _tempPlot.Cms.Items.AddRange(menuItems);
            }
            else if (_humidityPlot != null)
            {
                _humidityPlot.Cms.Items.Clear();
                _humidityPlot.Cms.Items.AddRange(menuItems);
            }

        }

        /// <summary>
        /// Hides both plots but keeps their readings, so EnterTab can show them again.
        /// </summary>
        public void LeaveTab()
        {
            if (_tempPlot != null)
                _tempPlot.Visible = false;

            if (_humidityPlot != null)
                _humidityPlot.Visible = false;

            ((DirecTempApp)this.ParentForm).ResizePlot();
        }

        /// <summary>
        /// Cancelling the dialog leaves the plots and text as they were. Only an OK clears them
        /// before the new file loads.
        /// </summary>
        public void btnLoadFile_Click(object sender, EventArgs e)
        {
            OpenFileDialog ofd = new OpenFileDialog();

            ofd.Filter = "CSV Files (*.csv)|*.csv|Log Files (*.log)|*.log|Text Files (*.txt)|*.txt|All files (*.*)|*.*";
            ofd.CheckFileExists = true;
            ofd.Multiselect = false;
            ofd.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);

            if (ofd.ShowDialog() == DialogResult.OK)
            {
                ClearPlots();

                string fullpath = ofd.FileName;

                // SafeFileName is the name without its folder, so the copy keeps the original name
                // inside the temp folder.
                string logPath = Path.GetTempPath() + ofd.SafeFileName;

                // The selected file is copied to the temp folder and all later reads use that
                // copy. A temp file with the same name is overwritten; a file already in the temp
                // folder is read where it is.
                if (Path.GetFullPath(fullpath) != Path.GetFullPath(logPath))
                {
                    try
                    {
                        File.Copy(fullpath, logPath, true);
                    }
                    catch (IOException ex)
                    {
                        // A file held open by another program is shown as an error, and nothing
                        // is loaded.
                        MessageBox.Show(ex.Message);
                        ofd.Dispose();
                        return;
                    }
                }

                // Resolve the temperature/humidity plots are available
                // based upon the LOG contents

                if (IsDualReadings(logPath))
                {
                    AddHumidityPlot();
                    
                    _humidityPlot.Visible = true;
                    if (_tempPlot != null)
                        _tempPlot.Visible = true;
                }
                
                FileInfo fileInfo = new FileInfo(logPath);
                
              
                // A visible humidity plot makes LogData read the file with true as its second
                // argument, and the humidity series is drawn only from that log.
                if (_humidityPlot != null && _humidityPlot.Visible)
                {
                    _logData = new LogData(logPath, true);
                    
                    historyReadings.Text = _logData.FileContents.ToString();
                }
                else
                {
                    _logData = new LogData(logPath, false);

                    historyReadings.Text = _logData.FileContents.ToString();
                }

                fileName.Text = fileInfo.Name;

                // Repaints the text box now, before the slower work of filling the plots.
                historyReadings.Update();
                
                LoadPlotData();
            }
            // Reached after both OK and Cancel. The copy error path disposes the dialog on its
            // own.
            ofd.Dispose();
        }

        /// <summary>
        /// Finds the plot panel on the parent form by its control name and adds a humidity plot
        /// only if none named "Humidity History Plot" is there. A matching plot that already exists
        /// is not assigned to HPlot.
        /// </summary>
        private void AddHumidityPlot()
        {
            DirecTempApp form = (DirecTempApp)this.ParentForm;
            FlowLayoutPanel plotPanel = (FlowLayoutPanel)form.Controls["_flowLayoutPanelPlot"];
            bool hasPlot = false;

            foreach (Control ctrl in plotPanel.Controls)
            {
                if (ctrl.GetType() == typeof(HumidityPlot) && ((HumidityPlot)ctrl).Name == "Humidity History Plot")
                    hasPlot = true;
            }

            if (!hasPlot)
            {
                HumidityPlot humidityPlot = new HumidityPlot(String.Empty);

                humidityPlot.Name = "Humidity History Plot";
                humidityPlot.Visible = true;
                
                plotPanel.Controls.Add(humidityPlot);

                HPlot = humidityPlot;
            }
        }

        /// <summary>
        /// Empties the text and both plots and hides them, then lets the parent form lay out what
        /// remains.
        /// </summary>
        private void ClearPlots()
        {
            historyReadings.Text = "";

            if (_tempPlot != null)
            {
                _tempPlot.Clear();
                _tempPlot.Visible = false;
            }

            if (_humidityPlot != null)
            {
                _humidityPlot.Clear();
                _humidityPlot.Visible = false;
            }

            ((DirecTempApp)this.ParentForm).ResizePlot();

        }


        /// <summary>
        /// resolves if the opened/log file has humidity readings
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public bool IsDualReadings(string path)
        {
            // Any error while reading, such as a missing or locked file, is shown in a message box
            // and the file is treated as having no humidity readings.
            try
            {
                using (StreamReader sr = new StreamReader(path))
                {
                    string line;

                    while ((line = sr.ReadLine()) != null)
                    {
                        // A case-sensitive match anywhere in any line, including a header, is
                        // enough to return true.
                        if (line.Contains("Humidity"))
                            return true;
                    }
                    return false;
                }
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
            }

            return false;
        }


        private void celciusToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SwitchUnits(TemperatureUnit.Celsius);
        }

        private void fahrenheitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SwitchUnits(TemperatureUnit.Fahrenheit);
        }

        private void kelvinToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SwitchUnits(TemperatureUnit.Kelvin);
        }

        /// <summary>
        /// Replotting after the unit switch redraws every reading in the new unit. With no log
        /// loaded, only the plot's unit changes.
        /// </summary>
        public void SwitchUnits(TemperatureUnit unit)
        {
            if (_tempPlot != null)
                _tempPlot.SwitchUnit(unit);
            LoadPlotData();
        }

        private void resetPlotToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Rebuilds from the loaded log, which undoes any zoom or scale change through
            // ZoomToFit and auto-scale.
            LoadPlotData();
        }

        private void btnClearHistory_Click(object sender, EventArgs e)
        {
            // The label is blanked, not set back to its starting "N/A".
            fileName.Text = "";

            ClearPlots();
        }

        private void scaleMenuItem_Click(object sender, EventArgs e)
        {
            // The scale dialog is offered only for the temperature plot.
            if (_tempPlot != null)
                this._tempPlot.OpenScaleDialog();
        }

        #endregion

        #endregion
    }
}
