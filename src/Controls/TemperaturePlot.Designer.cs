using System;
using System.Collections.Generic;
using System.Drawing;
using DirecTemp.Model;
using Dundas.Charting.WinControl;

namespace DirecTemp.Controls
{
    partial class TemperaturePlot
    {
        #region Fields

        public const int DefaultPlotPoints = 80;

        public const int MinPlotPoints = 10;

        public const int MaxPlotPoints = 2560;

        public const int LinePlotPoints = 320;

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.GroupBox plotGroupBox;
        private System.Windows.Forms.Button zoomIn;
        private System.Windows.Forms.Button zoomOut;
        private System.Windows.Forms.Button scrollEnd;
        private System.Windows.Forms.Button scrollRight;
        private System.Windows.Forms.Button scrollLeft;
        private System.Windows.Forms.Button scrollStart;
        private Dundas.Charting.WinControl.Chart tempChart;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel2;
        private ChartArea _chartArea;
        private Series _series;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem asdfToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem asdfToolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem fdsaToolStripMenuItem;
        private int maxListSize;
        private bool changeBinding = false;
        private bool isHistoryLog = false;
        private int _referencePoint;
        private double _firstReadingDate;
        private double _lastReadingDate;
        private string _serialNumber;

        #endregion

        #region Component Designer generated code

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

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            Dundas.Charting.WinControl.ChartArea chartArea1 = new Dundas.Charting.WinControl.ChartArea();
            Dundas.Charting.WinControl.Legend legend1 = new Dundas.Charting.WinControl.Legend();
            Dundas.Charting.WinControl.Series series1 = new Dundas.Charting.WinControl.Series();
            Dundas.Charting.WinControl.Title title1 = new Dundas.Charting.WinControl.Title();
            this.plotGroupBox = new System.Windows.Forms.GroupBox();
            this.flowLayoutPanel2 = new System.Windows.Forms.FlowLayoutPanel();
            this.tempChart = new Dundas.Charting.WinControl.Chart();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.zoomIn = new System.Windows.Forms.Button();
            this.zoomOut = new System.Windows.Forms.Button();
            this.panel1 = new System.Windows.Forms.Panel();
            this.scrollStart = new System.Windows.Forms.Button();
            this.scrollLeft = new System.Windows.Forms.Button();
            this.scrollRight = new System.Windows.Forms.Button();
            this.scrollEnd = new System.Windows.Forms.Button();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.asdfToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.asdfToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.fdsaToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.plotGroupBox.SuspendLayout();
            this.flowLayoutPanel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tempChart)).BeginInit();
            this.flowLayoutPanel1.SuspendLayout();
            this.contextMenuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // plotGroupBox
            // 
            this.plotGroupBox.Controls.Add(this.flowLayoutPanel2);
            this.plotGroupBox.Controls.Add(this.flowLayoutPanel1);
            this.plotGroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.plotGroupBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.plotGroupBox.Location = new System.Drawing.Point(0, 0);
            this.plotGroupBox.Name = "plotGroupBox";
            this.plotGroupBox.Size = new System.Drawing.Size(594, 532);
            this.plotGroupBox.TabIndex = 0;
            this.plotGroupBox.TabStop = false;
            this.plotGroupBox.Text = "Temperature Plot";
            // 
            // flowLayoutPanel2
            // 
            this.flowLayoutPanel2.BackColor = System.Drawing.SystemColors.Control;
            this.flowLayoutPanel2.Controls.Add(this.tempChart);
            this.flowLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanel2.Location = new System.Drawing.Point(3, 22);
            this.flowLayoutPanel2.Name = "flowLayoutPanel2";
            this.flowLayoutPanel2.Size = new System.Drawing.Size(588, 477);
            this.flowLayoutPanel2.TabIndex = 5;
            // 
            // tempChart
            // 
            this.tempChart.AlwaysRecreateHotregions = true;
            this.tempChart.BackColor = System.Drawing.Color.WhiteSmoke;
            this.tempChart.BackGradientEndColor = System.Drawing.Color.White;
            this.tempChart.BackGradientType = Dundas.Charting.WinControl.GradientType.DiagonalLeft;
            this.tempChart.BorderLineColor = System.Drawing.Color.FromArgb(26, 59, 105);
            this.tempChart.BorderLineStyle = Dundas.Charting.WinControl.ChartDashStyle.Solid;
            this.tempChart.BorderSkin.FrameBackColor = System.Drawing.Color.CornflowerBlue;
            this.tempChart.BorderSkin.FrameBackGradientEndColor = System.Drawing.Color.CornflowerBlue;
            this.tempChart.BorderSkin.FrameBorderColor = System.Drawing.Color.FromArgb(100, 0, 0, 0);
            this.tempChart.BorderSkin.FrameBorderWidth = 2;
            this.tempChart.BorderSkin.PageColor = System.Drawing.Color.AliceBlue;
            chartArea1.Area3DStyle.WallWidth = 0;
            chartArea1.AxisX.LabelStyle.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Bold);
            chartArea1.AxisX.LabelStyle.Format = "HH:mm:ss";
            chartArea1.AxisX.LineColor = System.Drawing.Color.FromArgb(64, 64, 64, 64);
            chartArea1.AxisX.MajorGrid.LineColor = System.Drawing.Color.FromArgb(64, 64, 64, 64);
            chartArea1.AxisY.LabelStyle.Format = "N2";
            chartArea1.AxisY.MajorGrid.Enabled = false;
            chartArea1.AxisY.MajorGrid.LineColor = System.Drawing.Color.Silver;
            chartArea1.AxisY.Margin = false;
            chartArea1.AxisY.MinorGrid.LineColor = System.Drawing.Color.Silver;
            chartArea1.AxisY.MinorTickMark.Size = 2F;
            chartArea1.AxisY.StartFromZero = false;
            chartArea1.AxisY.Title = "Temperature(Celcius)";
            chartArea1.BackColor = System.Drawing.Color.White;
            chartArea1.BorderColor = System.Drawing.Color.FromArgb(26, 59, 105);
            chartArea1.BorderStyle = Dundas.Charting.WinControl.ChartDashStyle.Solid;
            chartArea1.Name = "Default";
            chartArea1.Position.Auto = false;
            chartArea1.Position.Height = 91F;
            chartArea1.Position.Width = 94F;
            chartArea1.Position.X = 3F;
            chartArea1.Position.Y = 6F;
            chartArea1.ShadowOffset = 2;
            this.tempChart.ChartAreas.Add(chartArea1);
            legend1.BackColor = System.Drawing.Color.White;
            legend1.BorderColor = System.Drawing.Color.FromArgb(26, 59, 105);
            legend1.Enabled = false;
            legend1.Name = "Default";
            legend1.ShadowOffset = 2;
            this.tempChart.Legends.Add(legend1);
            this.tempChart.Location = new System.Drawing.Point(3, 3);
            this.tempChart.Name = "tempChart";
            this.tempChart.Palette = Dundas.Charting.WinControl.ChartColorPalette.SemiTransparent;
            series1.BorderColor = System.Drawing.Color.FromArgb(26, 59, 105);
            series1.BorderWidth = 2;
            series1.ChartType = "Line";
            series1.Name = "Temperature";
            series1.PaletteCustomColors = new System.Drawing.Color[0];
            series1.ShadowOffset = 2;
            series1.ValueMembersY = "temp";
            series1.ValueMemberX = "time";
            series1.XValueType = Dundas.Charting.WinControl.ChartValueTypes.DateTime;
            this.tempChart.Series.Add(series1);
            this.tempChart.Size = new System.Drawing.Size(579, 399);
            this.tempChart.TabIndex = 1;
            this.tempChart.Text = "Temperature Plot";
            title1.Name = "Title1";
            this.tempChart.Titles.Add(title1);
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Controls.Add(this.zoomIn);
            this.flowLayoutPanel1.Controls.Add(this.zoomOut);
            this.flowLayoutPanel1.Controls.Add(this.panel1);
            this.flowLayoutPanel1.Controls.Add(this.scrollStart);
            this.flowLayoutPanel1.Controls.Add(this.scrollLeft);
            this.flowLayoutPanel1.Controls.Add(this.scrollRight);
            this.flowLayoutPanel1.Controls.Add(this.scrollEnd);
            this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(3, 499);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(588, 30);
            this.flowLayoutPanel1.TabIndex = 4;
            // 
            // zoomIn
            // 
            this.zoomIn.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.zoomIn.Location = new System.Drawing.Point(3, 3);
            this.zoomIn.Name = "zoomIn";
            this.zoomIn.Size = new System.Drawing.Size(75, 23);
            this.zoomIn.TabIndex = 0;
            this.zoomIn.Text = "Zoom In";
            this.zoomIn.UseVisualStyleBackColor = true;
            this.zoomIn.Click += new System.EventHandler(this.zoomIn_Click);
            // 
            // zoomOut
            // 
            this.zoomOut.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.zoomOut.Location = new System.Drawing.Point(84, 3);
            this.zoomOut.Name = "zoomOut";
            this.zoomOut.Size = new System.Drawing.Size(75, 23);
            this.zoomOut.TabIndex = 1;
            this.zoomOut.Text = "Zoom Out";
            this.zoomOut.UseVisualStyleBackColor = true;
            this.zoomOut.Click += new System.EventHandler(this.zoomOut_Click);
            // 
            // panel1
            // 
            this.panel1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.panel1.Location = new System.Drawing.Point(165, 3);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(94, 23);
            this.panel1.TabIndex = 2;
            // 
            // scrollStart
            // 
            this.scrollStart.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.scrollStart.Location = new System.Drawing.Point(265, 3);
            this.scrollStart.Name = "scrollStart";
            this.scrollStart.Size = new System.Drawing.Size(75, 23);
            this.scrollStart.TabIndex = 3;
            this.scrollStart.Text = "&Start";
            this.scrollStart.UseVisualStyleBackColor = true;
            this.scrollStart.Click += new System.EventHandler(this.scrollStart_Click);
            // 
            // scrollLeft
            // 
            this.scrollLeft.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.scrollLeft.Location = new System.Drawing.Point(346, 3);
            this.scrollLeft.Name = "scrollLeft";
            this.scrollLeft.Size = new System.Drawing.Size(75, 23);
            this.scrollLeft.TabIndex = 2;
            this.scrollLeft.Text = "<--";
            this.scrollLeft.UseVisualStyleBackColor = true;
            this.scrollLeft.Click += new System.EventHandler(this.scrollLeft_Click);
            // 
            // scrollRight
            // 
            this.scrollRight.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.scrollRight.Location = new System.Drawing.Point(427, 3);
            this.scrollRight.Name = "scrollRight";
            this.scrollRight.Size = new System.Drawing.Size(75, 23);
            this.scrollRight.TabIndex = 1;
            this.scrollRight.Text = "-->";
            this.scrollRight.UseVisualStyleBackColor = true;
            this.scrollRight.Click += new System.EventHandler(this.scrollRight_Click);
            // 
            // scrollEnd
            // 
            this.scrollEnd.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.scrollEnd.Location = new System.Drawing.Point(508, 3);
            this.scrollEnd.Name = "scrollEnd";
            this.scrollEnd.Size = new System.Drawing.Size(75, 23);
            this.scrollEnd.TabIndex = 0;
            this.scrollEnd.Text = "&End";
            this.scrollEnd.UseVisualStyleBackColor = true;
            this.scrollEnd.Click += new System.EventHandler(this.scrollEnd_Click);
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.asdfToolStripMenuItem,
            this.asdfToolStripMenuItem1,
            this.fdsaToolStripMenuItem});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(97, 70);
            // 
            // asdfToolStripMenuItem
            // 
            this.asdfToolStripMenuItem.Name = "asdfToolStripMenuItem";
            this.asdfToolStripMenuItem.Size = new System.Drawing.Size(96, 22);
            this.asdfToolStripMenuItem.Text = "asdf";
            // 
            // asdfToolStripMenuItem1
            // 
            this.asdfToolStripMenuItem1.Name = "asdfToolStripMenuItem1";
            this.asdfToolStripMenuItem1.Size = new System.Drawing.Size(96, 22);
            this.asdfToolStripMenuItem1.Text = "asdf";
            // 
            // fdsaToolStripMenuItem
            // 
            this.fdsaToolStripMenuItem.Name = "fdsaToolStripMenuItem";
            this.fdsaToolStripMenuItem.Size = new System.Drawing.Size(96, 22);
            this.fdsaToolStripMenuItem.Text = "fdsa";
            // 
            // TemperaturePlot
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ContextMenuStrip = this.contextMenuStrip1;
            this.Controls.Add(this.plotGroupBox);
            this.Name = "TemperaturePlot";
            this.Size = new System.Drawing.Size(594, 532);
            this.plotGroupBox.ResumeLayout(false);
            this.flowLayoutPanel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.tempChart)).EndInit();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.contextMenuStrip1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        #region Properties


        public int NumReadings
        {
            get { return _readings.Count; }
        }

        public Chart TempChart
        {
            get { return this.tempChart; }
        }

        public int MaxListSize
        {
            get
            {
                return maxListSize;
            }
            set
            {
                maxListSize = value;
            }
        }

        public bool ChangeBinding
        {
            get
            {
                return changeBinding;
            }
            set
            {
                this.changeBinding = value;
            }
        }

        public bool IsHistoryLog
        {
            get { return isHistoryLog; }
            set { this.isHistoryLog = value; }
        }

        /// <summary>
        /// Gets the preferred temperature unit.
        /// </summary>
        /// <value>The temperature unit.</value>
        public DirecTemp.Model.TemperatureUnit TemperatureUnit
        {
            get { return _tempUnit; }
            private set
            {
                if (value == Model.TemperatureUnit.Unknown)
                    value = DirecTemp.Model.TemperatureUnit.Celsius;
                _tempUnit = value;
                ChangeBinding = true;
            }
        }

        public System.Windows.Forms.ContextMenuStrip Cms
        {
            get { return contextMenuStrip1; }
            set {
                contextMenuStrip1 = value;
                this.ContextMenuStrip = value;
            }
        }

        public int ReferencePoint
        {
            get { return this._referencePoint; }
            private set { this._referencePoint = value; }
        }
        public string SerialNumber
        {
            get
            {
                return _serialNumber;
            }
            set
            {
                this._serialNumber = value;
            }
        }

        /// <summary>
        /// Gets the X reference.
        /// </summary>
        /// <value>The X reference.</value>
        public ReferencePointType XReference
        {
            get { return _xRef; }
            private set { _xRef = value; }
        }

        /// <summary>
        /// Gets the number of points.
        /// </summary>
        /// <value>The number of points.</value>
        public int NumPlotPoints
        {
            get { return _numPlotPoints; }
            private set { _numPlotPoints = value; }
        }

        /// <summary>
        /// Gets or sets the poll interval.
        /// </summary>
        /// <value>The poll interval.</value>
        public TimeSpan PollInterval
        {
            get { return _pollInterval; }
            set { _pollInterval = value; }
        }

        /// <summary>
        /// Gets or sets the x-axis tick marks.
        /// </summary>
        /// <value>The x-axis tick marks.</value>
        public int XTickMarks
        {
            get { return _xTickMarks; }
            set { _xTickMarks = value; }
        }

        /// <summary>
        /// Gets or sets the y-axis minimum.
        /// </summary>
        /// <value>The Y min.</value>
        public Temperature YMin
        {
            get { return _yMin; }
            set
            {
                _yMin = value;
                UpdateYScale();
            }
        }

        public Temperature YMax
        {
            get { return _yMax; }
            set
            {
                _yMax = value;
                UpdateYScale();
            }
        }
        public bool AutoScale
        {
            get { return _autoScale; }
            set
            {
                _autoScale = value;
                UpdateYScale();
            }
        }

        private readonly List<TemperatureReading> _readings = new List<TemperatureReading>();
        private TemperatureUnit _tempUnit = DirecTemp.Model.TemperatureUnit.Celsius;
        private ReferencePointType _xRef = ReferencePointType.Last;
        private int _numPlotPoints = DefaultPlotPoints;
        private TimeSpan _pollInterval = TimeSpan.FromSeconds(1);
        private int _xTickMarks = 5;
        private Temperature _yMin = DirecTemp.Model.Temperature.Freezing;
        private Temperature _yMax = DirecTemp.Model.Temperature.Boiling;
        private bool _autoScale = true;

        #endregion

        #region Constructors

        public TemperaturePlot()
        {
            InitializeComponent();
            this.MaxListSize = 5000;
            this._serialNumber = string.Empty;
            this.tempChart.GetToolTipText += new Chart.ToolTipEventHandler(tempChart_GetToolTipText);
            this.SizeChanged += new EventHandler(TemperaturePlot_SizeChanged);
            InitializeTemperaturePlot();
        }

        #endregion

        #region New plot code for verify charts

        public void InitializeTemperaturePlot()
        {
            // Configure the default chart area
            this._chartArea = tempChart.ChartAreas[0];
            this._chartArea.InnerPlotPosition.Auto = false;
            this._chartArea.InnerPlotPosition = new ElementPosition(13, 2, 87, 90);

            // create a series for the temp data
            tempChart.Series.Clear();
            this._series = new Series("Default");
            this._series.Type = SeriesChartType.Spline;
            this._series.BorderWidth = 1;
            this._series.Color = Color.FromArgb(224, 64, 10);
            this._series.ShadowOffset = 1;
            this._series.XValueType = ChartValueTypes.DateTime;
            this._series.MarkerStyle = MarkerStyle.Circle;
            this._series.MarkerSize = 3;
            tempChart.Series.Add(this._series);

            // disable the x cursor
            this._chartArea.CursorX.UserEnabled = false;
            this._chartArea.CursorX.UserSelection = false;

            // disable the x scroll bar
            this._chartArea.AxisX.ScrollBar.Enabled = false;

            // Set size of chart
            this.tempChart.Height = this.Height - 50;
            this.tempChart.Width = this.Width - 10;

        }

        #endregion

        #region MethodsZooming

        /// <summary>
        /// Zooms in.
        /// </summary>
        public void ZoomIn()
        {
            this.NumPlotPoints /= 2;
            UpdateXScale();
        }

        /// <summary>
        /// Zooms out.
        /// </summary>
        public void ZoomOut()
        {
            this.NumPlotPoints *= 2;
            UpdateXScale();
        }

        /// <summary>
        /// Zooms to fit.
        /// </summary>
        public void ZoomToFit()
        {
            double log = Math.Ceiling(Math.Log(this._readings.Count, 2));
            this.XReference = ReferencePointType.First;
            this.ReferencePoint = 0;
            this.NumPlotPoints = (int)Math.Pow(2, log);
            UpdateXScale();
        }

        #endregion

        #region MethodsScrolling

        /// <summary>
        /// Scrolls left.
        /// </summary>
        public void ScrollLeft()
        {
            this.ReferencePoint -= this.NumPlotPoints / 2;
            UpdateXScale();
        }

        /// <summary>
        /// Scrolls right.
        /// </summary>
        public void ScrollRight()
        {
            this.ReferencePoint += this.NumPlotPoints / 2;
            UpdateXScale();
        }

        /// <summary>
        /// Scrolls to the start of the log.
        /// </summary>
        public void ScrollStart()
        {
            this.XReference = ReferencePointType.First;
            this.ReferencePoint = 0;
            UpdateXScale();
        }

        /// <summary>
        /// Scrolls to the end of the log.
        /// </summary>
        public void ScrollEnd()
        {
            this.XReference = ReferencePointType.Last;
            this.ReferencePoint = this.NumReadings - 1;
            UpdateXScale();
        }

        /// <summary>
        /// Determines whether the view is currently at the end of the log.
        /// </summary>
        /// <returns>true if we're at the end of the log.</returns>
        public bool IsAtEnd()
        {
            return XReference == ReferencePointType.Last && ReferencePoint == NumReadings - 1;
        }

        #endregion

        #region Scales

        /// <summary>
        /// Switch to use a different unit.
        /// </summary>
        /// <param name="unit">The new temperature unit</param>
        public void SwitchUnit(Model.TemperatureUnit unit)
        {
            if (unit == Model.TemperatureUnit.Unknown)
                unit = Model.TemperatureUnit.Celsius;
            this.TemperatureUnit = unit;
            Model.EVNEZORegistry EVNEZO = new DirecTemp.Model.EVNEZORegistry();
            EVNEZO.TemperatureUnit = unit;
            EVNEZO.ScaleMin = this.YMin.Convert(unit);
            EVNEZO.ScaleMax = this.YMax.Convert(unit);
            UpdateTemperatureUnit();
        }
        /// <summary>
        /// Helper method to show the current temperature unit in the y-axis title and refresh the plot.
        /// </summary>
        private void UpdateTemperatureUnit()
        {
            string unitString = string.Format("Temperature [{0}]", this.TemperatureUnit);
            this._chartArea.AxisY.Title = unitString;
            UpdateYScale();
            UpdatePlot();
        }

        #endregion

        #region Updating Plot

        /// <summary>
        /// Updates the x-axis.
        /// </summary>
        public void UpdateXScale()
        {
            if (NumReadings < 1)
                return; // nothing to do if we have no readings yet

            // make sure our reference point is valid
            this.ReferencePoint = Math.Max(0, Math.Min(NumReadings - 1, this.ReferencePoint));
            this.NumPlotPoints = Math.Max(MinPlotPoints, Math.Min(MaxPlotPoints, this.NumPlotPoints));

            // determine how much data to plot
            long ticks = this.PollInterval.Ticks * (this.NumPlotPoints - 1);
            TimeSpan time = new TimeSpan(ticks);
            DateTime begin;
            DateTime end;

            if (this.XReference == ReferencePointType.First)
            {
                TemperatureReading reference = this._readings[this.ReferencePoint];
                begin = reference.ReadingDate;
                end = begin + time;
            }
            else
            {
                TemperatureReading reference = this._readings[this.ReferencePoint];
                end = reference.ReadingDate;
                begin = end - time;
            }

            // update the x-axis for the data we have selected
            Axis axis = _chartArea.AxisX;
            axis.Minimum = begin.ToOADate();
            axis.Maximum = end.ToOADate();

            // add tick marks for every 1/5 of the time range
            TimeSpan markTimeSpan = new TimeSpan(ticks / this.XTickMarks);

            _firstReadingDate = begin.ToOADate() - markTimeSpan.TotalSeconds;
            _lastReadingDate = end.ToOADate() + markTimeSpan.TotalSeconds;

            // Use a more detailed format string until it is hidden by needing to show less detail
            if (markTimeSpan.TotalDays >= 1)
            {
                axis.LabelStyle.Format = "MM/dd/yyyy";
            }
            else if (markTimeSpan.TotalHours >= 1)
            {
                axis.LabelStyle.Format = "MM/dd HH:mm";
            }
            else if (markTimeSpan.TotalMinutes >= 1)
            {
                axis.LabelStyle.Format = "HH:mm";
            }
            else if (markTimeSpan.TotalSeconds >= 1)
            {
                axis.LabelStyle.Format = "HH:mm:ss";
            }
            else
            {
                axis.LabelStyle.Format = "HH:mm:ss.fff";
            }

            axis.Interval = markTimeSpan.TotalSeconds;
            axis.IntervalType = DateTimeIntervalType.Seconds;

            // update the marker style
            _series.MarkerStyle = this.NumPlotPoints >= LinePlotPoints ? MarkerStyle.None : MarkerStyle.Circle;

            // determine whether scroll and zoom buttons should be enabled
            DateTime utcFirstDate = _readings[0].ReadingDate;
            DateTime utcLastDate = _readings[this.NumReadings - 1].ReadingDate;

            scrollStart.Enabled
                = scrollLeft.Enabled
                = begin > utcFirstDate;

            scrollEnd.Enabled
                = scrollRight.Enabled
                = end < utcLastDate;

            zoomOut.Enabled = this.NumPlotPoints < this.NumReadings
                && this.NumPlotPoints < MaxPlotPoints;

            zoomIn.Enabled = this.NumPlotPoints > MinPlotPoints;

            UpdatePlot();
        }

        /// <summary>
        /// Updates the y-axis.
        /// </summary>
        private void UpdateYScale()
        {
            if (!AutoScale)
            {
                Axis axis = _chartArea.AxisY;
                double lowTemp = (double)this.YMin.Convert(TemperatureUnit).Value;
                double highTemp = (double)this.YMax.Convert(TemperatureUnit).Value;
                
                // determine which y-value is higher
                if (lowTemp > highTemp)
                {
                    double tempTemp = highTemp;
                    highTemp = lowTemp;
                    lowTemp = tempTemp;
                }
                // The range cannot be 0, or Dundas will throw an exception.
                if (lowTemp == highTemp)
                {
                    highTemp++;
                }
                // Add a small constant to the range so the endpoints are not right on the boundaries
                axis.Minimum = lowTemp - 0.001;
                axis.Maximum = highTemp + 0.001;
                axis.Interval = (highTemp - lowTemp) / 5;
            }

            // redraw the chart
            tempChart.Invalidate();
        }

        /// <summary>
        /// Updates the plot points.
        /// </summary>
        public void UpdatePlot()
        {
         
            decimal dataMax = decimal.MinValue;
            decimal dataMin = decimal.MaxValue;
            switch (TemperatureUnit)
            {
                case Model.TemperatureUnit.Celsius:
                    tempChart.Series[0].Points.DataBind(_readings, "ReadingDate", "CelsiusReadingValue", string.Empty);
                    break;
                case Model.TemperatureUnit.Fahrenheit:
                    tempChart.Series[0].Points.DataBind(_readings, "ReadingDate", "FahrenheitReadingValue", string.Empty);
                    break;
                case Model.TemperatureUnit.Kelvin:
                    tempChart.Series[0].Points.DataBind(_readings, "ReadingDate", "KelvinReadingValue", string.Empty);
                    break;
                default:
                    tempChart.Series[0].Points.DataBind(_readings, "ReadingDate", "CelsiusReadingValue", string.Empty);
                    break;
            }
            // The bounds of the bound values, in the plot's unit; they stay inverted with no readings.
            foreach (TemperatureReading reading in _readings)
            {
                decimal value = reading.Temperature.Convert(TemperatureUnit).Value;
                dataMin = Math.Min(dataMin, value);
                dataMax = Math.Max(dataMax, value);
            }

            if (dataMax >= dataMin)
            {
                // update the y-axis if necessary
                if (AutoScale)
                {
                    Axis axis = _chartArea.AxisY;

                    // If the data is flat, the range cannot be 0, or Dundas will throw an exception
                    decimal range = dataMax - dataMin;
                    if (range < 1m)
                    {
                        dataMax += 0.5m;
                        dataMin -= 0.5m;
                        range = dataMax - dataMin;
                    }

                    decimal margin = range / 20m;
                    axis.Minimum = (double)(dataMin - margin);
                    axis.Maximum = (double)(dataMax + margin);
                    axis.Interval = (axis.Maximum - axis.Minimum) / 5;
                } 
            }

            // Re-calculate the size and position of the areas and redraw the chart
            _chartArea.ReCalc();
            if (!tempChart.Disposing)
            {
                tempChart.Invalidate();
            }
        }

        #endregion

        #region Readings

        public void UpdateMaxSize(int devCount)
        {
            if (devCount == 1)
            {
                MaxListSize = 5000;
            }
            else
            {
                //Make sure to have enough room to ensure that each unit
                //connected can have readings visible
                MaxListSize = (int)(5000 * Math.Pow(0.75, devCount - 1));
                
            }
            if (_readings.Count > MaxListSize)
            {
                _readings.RemoveRange(0, _readings.Count - MaxListSize);
            }
        }

        /// <summary>
        /// Adds a reading to the plot.
        /// </summary>
        /// <param name="reading">A more recent reading from the device.</param>
        public void AddReading(DirecTemp.Model.TemperatureReading reading)
        {
            if (IsHistoryLog == false)
            {
                if (_readings.Count >= MaxListSize)
                {
                    _readings.RemoveAt(0);
                }
            }
            _readings.Add(reading);
        }

        /// <summary>
        /// Clears the temperature log.
        /// </summary>
        public void Clear()
        {
            this._readings.Clear();
            this.ReferencePoint = 0;
            UpdateXScale();
            UpdatePlot();
        }

        #endregion

        #region Event Handlers

        private void tempChart_GetToolTipText(object sender, Dundas.Charting.WinControl.ToolTipEventArgs e)
        {
            if (e.HitTestResult.ChartElementType
                == Dundas.Charting.WinControl.ChartElementType.DataPoint)
            {
                e.Text = _series.Points[e.HitTestResult.PointIndex].YValues[0].ToString("N2");
            }
        }

        private void zoomIn_Click(object sender, EventArgs e)
        {
            ZoomIn();
        }

        private void zoomOut_Click(object sender, EventArgs e)
        {
            ZoomOut();
        }

        private void scrollLeft_Click(object sender, EventArgs e)
        {
            ScrollLeft();
        }

        private void scrollRight_Click(object sender, EventArgs e)
        {
            ScrollRight();
        }

        private void scrollStart_Click(object sender, EventArgs e)
        {
            ScrollStart();
        }

        private void scrollEnd_Click(object sender, EventArgs e)
        {
            ScrollEnd();
        }

        #endregion

        #region Scale dialog

        /// <summary>
        /// Opens the temperature scale dialog, allowing the user to change the axis scale settings.
        /// </summary>
        public void OpenScaleDialog()
        {
            Dialogs.TemperatureScaleDialog TempScaleDialog = new DirecTemp.Dialogs.TemperatureScaleDialog(false);
            TempScaleDialog.AutoScale = this.AutoScale;
            TempScaleDialog.ScaleMin = this.YMin.Convert(this.TemperatureUnit).Value;
            TempScaleDialog.ScaleMax = this.YMax.Convert(this.TemperatureUnit).Value;

            if (TempScaleDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // update the plot with new settings
                this.AutoScale = TempScaleDialog.AutoScale;
                this.YMin = new Temperature(TempScaleDialog.ScaleMin, this.TemperatureUnit);
                this.YMax = new Temperature(TempScaleDialog.ScaleMax, this.TemperatureUnit);
                this.UpdatePlot();
                Model.EVNEZORegistry EVNEZO = new DirecTemp.Model.EVNEZORegistry();
                EVNEZO.TemperatureUnit = this.TemperatureUnit;
                EVNEZO.ScaleMin = this.YMin;
                EVNEZO.ScaleMax = this.YMax;
                EVNEZO.AutoScale = this.AutoScale;
            }
        }

        #endregion


        private void TemperaturePlot_SizeChanged(object sender, EventArgs e)
        {
            this.tempChart.Height = this.Height - 60;
            this.tempChart.Width = this.Width - 10;
        }
    }
}
