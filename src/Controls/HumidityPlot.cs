/*
 * A WinForms control that plots humidity readings over time on a Dundas chart, with buttons to
 * zoom and scroll. AddReading appends readings to an oldest-first list, which is capped at
 * MaxListSize unless IsHistoryLog is set; it does not redraw anything. UpdateXScale picks a time
 * window from an anchor reading, the anchor's side and NumPlotPoints times PollInterval, sets
 * which buttons are enabled, and then calls UpdatePlot. UpdatePlot rebinds the whole list and fits
 * the Y axis when AutoScale is on; when it is off, UpdateYScale applies the fixed YMin/YMax
 * bounds. Changing the unit or using the scale dialog copies the settings into a new
 * EVNEZORegistry.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using DirecTemp.Model;
using Dundas.Charting.WinControl;

namespace DirecTemp.Controls
{
  public class HumidityPlot : UserControl
  {

    #region Members
    public const int DefaultPlotPoints = 80;
    public const int MinPlotPoints = 10;
    public const int MaxPlotPoints = 2560;
    /// <summary>
    /// Windows of this many points or more are drawn without diamond markers.
    /// </summary>
    public const int LinePlotPoints = 320;
    /// <summary>
    /// Oldest reading first; ReferencePoint and tooltip point indexes are positions in this list.
    /// </summary>
    readonly List<HumidityReading> _readings = new List<HumidityReading>();
    private bool isHistoryLog = false;
    /// <summary>
    /// Cap on the list length, applied by AddReading only when IsHistoryLog is false, and by
    /// UpdateMaxSize in every case.
    /// </summary>
    int maxListSize;
    HumidityUnit _humidityUnit = HumidityUnit.RH;
    /// <summary>
    /// Index of the anchor reading; _xRef says whether it sits at the left or the right edge of the
    /// window.
    /// </summary>
    int _referencePoint;
    ReferencePointType _xRef = ReferencePointType.Last;
    int _numPlotPoints = DefaultPlotPoints;
    TimeSpan _pollInterval = TimeSpan.FromSeconds(1);
    int _xTickMarks = 5;
    Humidity _yMin = Humidity.Zero;
    Humidity _yMax = Humidity.Rain;
    bool _autoScale = true;
    ChartArea _chartArea;
    Series _series;
    double _firstReadingDate;
    double _lastReadingDate;
    string _serialNumber;
    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.GroupBox plotGroupBox;
    private System.Windows.Forms.Button zoomIn;
    private System.Windows.Forms.Button zoomOut;
    private System.Windows.Forms.Button scrollEnd;
    private System.Windows.Forms.Button scrollRight;
    private System.Windows.Forms.Button scrollLeft;
    private System.Windows.Forms.Button scrollStart;
    private Dundas.Charting.WinControl.Chart humidityChart;
    private FlowLayoutPanel flowLayoutPanel1;
    private Panel panel1;
    private FlowLayoutPanel flowLayoutPanel2;
    private ContextMenuStrip contextMenuStrip1;
    private ToolStripMenuItem asdfToolStripMenuItem;
    private ToolStripMenuItem asdfToolStripMenuItem1;
    private ToolStripMenuItem fdsaToolStripMenuItem;
    #endregion

    #region Initialization
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent() {
      this.components = new System.ComponentModel.Container();
      Dundas.Charting.WinControl.ChartArea chartArea1 = new Dundas.Charting.WinControl.ChartArea();
      Dundas.Charting.WinControl.Legend legend1 = new Dundas.Charting.WinControl.Legend();
      Dundas.Charting.WinControl.Series series1 = new Dundas.Charting.WinControl.Series();
      Dundas.Charting.WinControl.Title title1 = new Dundas.Charting.WinControl.Title();
      this.plotGroupBox = new System.Windows.Forms.GroupBox();
      this.flowLayoutPanel2 = new System.Windows.Forms.FlowLayoutPanel();
      this.humidityChart = new Dundas.Charting.WinControl.Chart();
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
      ((System.ComponentModel.ISupportInitialize)(this.humidityChart)).BeginInit();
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
      this.plotGroupBox.Text = "Humidity Plot";
      // 
      // flowLayoutPanel2
      // 
      this.flowLayoutPanel2.BackColor = System.Drawing.SystemColors.Control;
      this.flowLayoutPanel2.Controls.Add(this.humidityChart);
      this.flowLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
      this.flowLayoutPanel2.Location = new System.Drawing.Point(3, 22);
      this.flowLayoutPanel2.Name = "flowLayoutPanel2";
      this.flowLayoutPanel2.Size = new System.Drawing.Size(588, 477);
      this.flowLayoutPanel2.TabIndex = 5;
      // 
      // humidityChart
      // 
      this.humidityChart.AlwaysRecreateHotregions = true;
      this.humidityChart.BackColor = System.Drawing.Color.WhiteSmoke;
      this.humidityChart.BackGradientEndColor = System.Drawing.Color.White;
      this.humidityChart.BackGradientType = Dundas.Charting.WinControl.GradientType.TopBottom;
      this.humidityChart.BorderLineColor = System.Drawing.Color.FromArgb(26, 59, 105);
      this.humidityChart.BorderLineStyle = Dundas.Charting.WinControl.ChartDashStyle.Solid;
      this.humidityChart.BorderSkin.FrameBackColor = System.Drawing.Color.CornflowerBlue;
      this.humidityChart.BorderSkin.FrameBackGradientEndColor = System.Drawing.Color.CornflowerBlue;
      this.humidityChart.BorderSkin.FrameBorderColor = System.Drawing.Color.FromArgb(100, 0, 0, 0);
      this.humidityChart.BorderSkin.FrameBorderWidth = 2;
      this.humidityChart.BorderSkin.PageColor = System.Drawing.Color.AliceBlue;
      // 
      // ChartArea1
      // 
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
      chartArea1.AxisY.Title = "Humidity(%RH)";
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
      this.humidityChart.ChartAreas.Add(chartArea1);
      // 
      // Legend1
      // 
      legend1.BackColor = System.Drawing.Color.White;
      legend1.BorderColor = System.Drawing.Color.FromArgb(26, 59, 105);
      legend1.Enabled = false;
      legend1.Name = "Default";
      legend1.ShadowOffset = 2;
      this.humidityChart.Legends.Add(legend1);
      this.humidityChart.Location = new System.Drawing.Point(3, 3);
      this.humidityChart.Name = "humidityChart";
      this.humidityChart.Palette = Dundas.Charting.WinControl.ChartColorPalette.BrightPastel;
      // 
      // Series1
      // 
      series1.BorderColor = System.Drawing.Color.FromArgb(26, 59, 105);
      series1.BorderWidth = 2;
      series1.ChartType = "Line";
      series1.Name = "Humidity";
      series1.PaletteCustomColors = new System.Drawing.Color[0];
      series1.ShadowOffset = 2;
      series1.ValueMembersY = "humidity";
      series1.ValueMemberX = "time";
      series1.XValueType = Dundas.Charting.WinControl.ChartValueTypes.Time;
      this.humidityChart.Series.Add(series1);
      this.humidityChart.Size = new System.Drawing.Size(579, 399);
      this.humidityChart.TabIndex = 1;
      this.humidityChart.Text = "Humidity Plot";
      title1.Name = "Title1";
      this.humidityChart.Titles.Add(title1);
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
      // HumidityPlot
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ContextMenuStrip = this.contextMenuStrip1;
      this.Controls.Add(this.plotGroupBox);
      this.Name = "HumidityPlot";
      this.Size = new System.Drawing.Size(594, 532);
      this.plotGroupBox.ResumeLayout(false);
      this.flowLayoutPanel2.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.humidityChart)).EndInit();
      this.flowLayoutPanel1.ResumeLayout(false);
      this.contextMenuStrip1.ResumeLayout(false);
      this.ResumeLayout(false);

    }

    /// <summary>
    /// The serial number is stored before the designer code runs. InitializeHumidityPlot must come
    /// after InitializeComponent because it replaces the series the designer created.
    /// </summary>
    public HumidityPlot(String serialNumber) {
      _serialNumber = serialNumber;
      InitializeComponent();
      humidityChart.GetToolTipText += new Chart.ToolTipEventHandler(
             humidityChart_GetToolTipText);

      this.MaxListSize = 5000;

      this.SizeChanged += new EventHandler(HumidityPlot_SizeChanged);

      InitializeHumidityPlot();
    }

    public void InitializeHumidityPlot() {
      _chartArea = humidityChart.ChartAreas[0];
      _chartArea.InnerPlotPosition.Auto = false;
      _chartArea.InnerPlotPosition = new ElementPosition(13, 2, 87, 90);

      // Removes the designer's "Humidity" series so that _series becomes Series[0], the series
      // UpdatePlot binds and the tooltip reads.
      humidityChart.Series.Clear();
      _series = new Series("Default");
      _series.Type = SeriesChartType.SplineArea;
      _series.BorderWidth = 1;
      _series.Color = Color.FromArgb(224, 64, 10);
      _series.ShadowOffset = 1;
      _series.XValueType = ChartValueTypes.Time;

      _series.MarkerStyle = MarkerStyle.Diamond;
      _series.MarkerSize = 3;

      humidityChart.Series.Add(_series);

      // disable cursor
      _chartArea.CursorX.UserEnabled = false;
      _chartArea.CursorX.UserSelection = false;

      // remove slider
      _chartArea.AxisX.ScrollBar.Enabled = false;

      // Sets the starting size only; later resizes go through HumidityPlot_SizeChanged.
      humidityChart.Height = this.Height - 50;
      humidityChart.Width = this.Width - 10;
    }
    #endregion

    #region Properties
    public int NumReadings {
      get { return _readings.Count; }
    }

    public Chart HumidityChart {
      get {
        return humidityChart;
      }
    }

    public bool IsHistoryLog {
      get { return isHistoryLog; }
      set { isHistoryLog = value; }
    }

    public HumidityUnit HumidityUnit {
      get { return _humidityUnit; }
      private set
      {
        if (value == HumidityUnit.Unknown)
          value = HumidityUnit.RH;
        _humidityUnit = value;
      }
    }

    /// <summary>
    /// Setting this replaces both the stored menu and the control's active ContextMenuStrip.
    /// </summary>
    public ContextMenuStrip Cms {
      set { contextMenuStrip1 = value; ContextMenuStrip = value; }
      get { return contextMenuStrip1; }
    }

    public int MaxListSize {
      get { return maxListSize; }
      set { maxListSize = value; }
    }

    public int ReferencePoint {
      get { return _referencePoint; }
      private set { _referencePoint = value; }
    }

    public String SerialNumber 
    {
      set { _serialNumber = value; }
      get { return _serialNumber; }
    }

    public ReferencePointType XReference {
      get { return _xRef; }
      private set { _xRef = value; }
    }

    public int NumPlotPoints {
      get { return _numPlotPoints; }
      private set { _numPlotPoints = value; }
    }

    public TimeSpan PollInterval {
      get { return _pollInterval; }
      set { _pollInterval = value; }
    }

    public int XTickMarks {
      get { return _xTickMarks; }
      set { _xTickMarks = value; }
    }

    public Humidity YMin {
      get { return _yMin; }
      set {
        _yMin = value;
        UpdateYScale();
      }
    }

    public Humidity YMax {
      get { return _yMax; }
      set {
        _yMax = value;
        UpdateYScale();
      }
    }

    public bool AutoScale {
      get { return _autoScale; }
      set {
        _autoScale = value;
        UpdateYScale();
      }
    }
    #endregion

    #region Scaling

    /// <summary>
    /// Zoom in (NumPlotPoints/2)
    /// </summary>
    public void ZoomIn() {
      // Integer halving, so repeated zooms give 80 -> 40 -> 20 -> 10 -> 5, and UpdateXScale clamps
      // 5 back to 10. With no readings UpdateXScale returns before clamping, so the halved value
      // is kept.
      NumPlotPoints /= 2;
      UpdateXScale();
    }

    /// <summary>
    /// Zoom out (NumPlotPoints*2)
    /// </summary>
    public void ZoomOut() {
      // 2560 doubles to 5120, which UpdateXScale clamps back to 2560 when at least one reading
      // exists.
      NumPlotPoints *= 2;
      UpdateXScale();
    }

    /// <summary>
    /// Zoom to fit all readings
    /// </summary>
    public void ZoomToFit() {
      // calculate power of 2 due to plot
      double pow = Math.Ceiling(Math.Log(_readings.Count, 2));
      XReference = ReferencePointType.First;
      ReferencePoint = 0;
      // Rounds the count up to a power of two: 100 readings gives log2 6.64 -> 7 -> 128 points.
      // With no readings the result is 0, and it stays 0 until a later UpdateXScale clamps it to
      // 10.
      NumPlotPoints = (int)Math.Pow(2, pow);
      UpdateXScale();
    }

    /// <summary>
    /// Scroll left one plot (-NumPlotPoints/2)
    /// </summary>
    public void ScrollLeft() {
      // Moves the anchor by half the window, counted in readings (80 points -> 40 readings).
      // UpdateXScale then clamps the anchor into 0..NumReadings-1.
      _referencePoint -= NumPlotPoints / 2;
      UpdateXScale();
    }

    /// <summary>
    /// Scroll right one plot (+NumPlotPoints/2)
    /// </summary>
    public void ScrollRight() {
      _referencePoint += NumPlotPoints / 2;
      UpdateXScale();
    }

    /// <summary>
    /// Scroll to start of plot (index 0)
    /// </summary>
    public void ScrollStart() {
      XReference = ReferencePointType.First;
      ReferencePoint = 0;
      UpdateXScale();
    }

    /// <summary>
    /// Scroll to end of plot (index N-1)
    /// </summary>
    public void ScrollEnd() {
      XReference = ReferencePointType.Last;
      // With no readings this is -1; UpdateXScale returns early and leaves it unclamped.
      ReferencePoint = NumReadings - 1;
      UpdateXScale();
    }

    /// <summary>
    /// Check if plot is at the end (at reading N-1)
    /// </summary>
    public bool IsAtEnd() {
      // Turns false as soon as AddReading grows the list, until ScrollEnd or another call moves
      // the anchor back to the last index.
      return (this.XReference == ReferencePointType.Last &&
          ReferencePoint == this.NumReadings - 1);
    }

    /// <summary>
    /// Switch unit type
    /// </summary>
    public void SwitchUnit(HumidityUnit unit) {
      // Unknown is mapped to RH before storing and persisting, matching the HumidityUnit setter.
      if (unit == HumidityUnit.Unknown)
        unit = HumidityUnit.RH;
      // YMin and YMax keep their own units; only the copies given to the registry are converted to
      // the new unit.
      HumidityUnit = unit;
      EVNEZORegistry qReg = new EVNEZORegistry();
      qReg.HumidityUnit = unit;
      qReg.HumidityScaleMin = YMin.Convert(unit);
      qReg.HumidityScaleMax = YMax.Convert(unit);
      UpdateHumidityUnit();
    }

    /// <summary>
    /// Update humidity unit
    /// </summary>
    void UpdateHumidityUnit() {
      // Uses the enum name in the title, e.g. "Humidity [RH]".
      String yTitle = String.Format("Humidity [{0}]", HumidityUnit);
      _chartArea.AxisY.Title = yTitle;
      UpdateYScale();
      UpdatePlot();
    }

    /// <summary>
    /// Update X Axis
    /// </summary>
    public void UpdateXScale() {
      // With no readings, the axis, the buttons and the plot all stay as they were.
      if (NumReadings<1) return; // can't update yet

      // Clamp parameters
      ReferencePoint = Math.Max(0, Math.Min(NumReadings - 1, ReferencePoint));
      NumPlotPoints = Math.Max(MinPlotPoints, Math.Min(MaxPlotPoints, NumPlotPoints));

      // The poll interval is multiplied by the number of sample points minus 1
      // because there are N-1 transitions for N points (unless N is less than 1)
      long ticks = PollInterval.Ticks * (NumPlotPoints - 1);
      TimeSpan time = new TimeSpan(ticks);

      // Calculate what part of time axis to display
      DateTime start, end;
      // First anchors the window's left edge at the reference reading; Last anchors its right edge
      // there.
      if (XReference == ReferencePointType.First) {
        start = _readings[ReferencePoint].ReadingDate;
        end = start + time;
      } else {
        end = _readings[ReferencePoint].ReadingDate;
        start = end - time;
      }
      Axis xa = _chartArea.AxisX;
      xa.Minimum = start.ToOADate();
      xa.Maximum = end.ToOADate();

      // Label spacing is the window divided into XTickMarks parts: 79 s / 5 = 15.8 s, which
      // selects the "HH:mm:ss" branch below.
      TimeSpan ts = new TimeSpan(ticks / XTickMarks);

      // record the first reading data and the last reading date        
      _firstReadingDate = start.ToOADate() - ts.TotalSeconds;
      _lastReadingDate = end.ToOADate() + ts.TotalSeconds;

      if (ts.TotalDays >= 1)
        xa.LabelStyle.Format = "MM/dd/yyyy";
      else if (ts.TotalHours >= 1)
        xa.LabelStyle.Format = "MM/dd HH:mm";
      else if (ts.TotalMinutes >= 1)
        xa.LabelStyle.Format = "HH:mm";
      else if (ts.TotalSeconds >= 1)
        xa.LabelStyle.Format = "HH:mm:ss";
      else
        xa.LabelStyle.Format = "HH:mm:ss.fff";
      // The interval is always given in seconds, so the format branches above only change how
      // labels are printed.
      xa.Interval = ts.TotalSeconds;
      xa.IntervalType = DateTimeIntervalType.Seconds;

      _series.MarkerStyle = NumPlotPoints >= LinePlotPoints ? MarkerStyle.None : MarkerStyle.Diamond;

      // calculate first date and recent date
      DateTime firstDate = _readings[0].ReadingDate;
      DateTime recentDate = _readings[NumReadings - 1].ReadingDate;

      // Start and left are enabled while the window begins after the first reading; end and right
      // are enabled while it ends before the last reading.
      scrollStart.Enabled = scrollLeft.Enabled = start > firstDate;
      scrollEnd.Enabled = scrollRight.Enabled = end < recentDate;
      // Zooming out stays possible only while the window covers fewer points than there are
      // readings and is below the maximum.
      zoomOut.Enabled = NumPlotPoints < NumReadings && NumPlotPoints < MaxPlotPoints;
      zoomIn.Enabled = NumPlotPoints > MinPlotPoints;

      UpdatePlot();
    }

    private void UpdateYScale() {
      // With AutoScale on, this only repaints; UpdatePlot sets the Y range from the data instead.
      if (!AutoScale) {
        Axis ya = _chartArea.AxisY;
        // The bounds are converted to the current unit, so they match the plotted values.
        double min = (double)YMin.Convert(HumidityUnit).Value;
        double max = (double)YMax.Convert(HumidityUnit).Value;
        // Swap if incorrect order
        if (min > max) {
          double temp = max;
          max = min;
          min = temp;
        }
        // Set range to more than zero
        if (min == max)
          max++;
        ya.Minimum = min - 0.001; // required for label values to be displayed
        ya.Maximum = max + 0.001;
        // Five intervals: 40..60 gives steps of 4.
        ya.Interval = (max - min) / 5; // YTickMarks
      }
      humidityChart.Invalidate();
    }
    #endregion

    #region Plotting
    public void UpdatePlot() {
      // These bounds start inverted, min at the largest and max at the smallest decimal, and are
      // set from the readings, so the auto-scale block below is skipped only with no readings.
      decimal minvalue = decimal.MaxValue;
      decimal maxvalue = decimal.MinValue;

      // Rebind to data
      humidityChart.Series[0].Points.DataBind(_readings, "ReadingDate", "ReadingValue", string.Empty);
      foreach (HumidityReading reading in _readings) {
        minvalue = Math.Min(minvalue, reading.ReadingValue);
        maxvalue = Math.Max(maxvalue, reading.ReadingValue);
      }

      // False only when the list is empty, because the bounds are still inverted.
      if (maxvalue >= minvalue && AutoScale)
      {
        Axis ya = _chartArea.AxisY;

        decimal dif = maxvalue - minvalue;
        // Example: values 40.2..40.6 (dif 0.4) widen to 39.7..41.1 (dif 1.4); space 0.07 then
        // gives an axis of 39.63..41.17.
        if (dif < 1)
        {
          maxvalue += .5M;
          minvalue -= .5M;
          dif = maxvalue - minvalue;
        }

        // 10% Spacing
        decimal space = dif / 20;
        ya.Minimum = (double)(minvalue - space);
        ya.Maximum = (double)(maxvalue + space);
        ya.Interval = (ya.Maximum - ya.Minimum) / 5; // YTickMarks
      }

      // Just repaint
      _chartArea.ReCalc();
      humidityChart.Invalidate();
    }

    /// <summary>
    /// Update max count in humidity chart
    /// </summary>
    public void UpdateMaxSize(int devCount) {
      // Each extra device cuts the cap by a quarter: 2 devices give 3750, 3 give 2812 (2812.5
      // truncated).
      if (devCount == 1)
        this.MaxListSize = 5000;
      else
        this.MaxListSize = (int)(5000*Math.Pow(0.75, devCount-1));

      // delete extra readings
      if (_readings.Count > MaxListSize) {
        // Removes the oldest readings, history log or not. This shifts the indexes, so
        // ReferencePoint then points at a later reading.
        _readings.RemoveRange(0, _readings.Count - MaxListSize);
      }
    }

    public void AddReading(HumidityReading reading) {

      // Size check
      if (!IsHistoryLog && _readings.Count >= MaxListSize)
        _readings.RemoveAt(0);

      _readings.Add(reading);
    }

    /// <summary>
    /// Clear all readings
    /// </summary>
    public void Clear() {
      // UpdateXScale returns at once on an empty list, so the UpdatePlot call is what rebinds the
      // chart to no points.
      _readings.Clear();
      ReferencePoint = 0;
      UpdateXScale();
      UpdatePlot();
    }

    private void humidityChart_GetToolTipText(object sender, ToolTipEventArgs e) {
         if(e.HitTestResult.ChartElementType == ChartElementType.DataPoint) {
               // PointIndex lines up with _readings, since _series is bound to that list.
               e.Text = _series.Points[e.HitTestResult.PointIndex].YValues[0].ToString("N2");
         }
      }    

      /// <summary>
      /// The button handlers only forward to the public zoom and scroll methods, which redraw
      /// through UpdateXScale.
      /// </summary>
      private void zoomIn_Click(object sender, EventArgs e)
      {
         this.ZoomIn();
      }

      private void zoomOut_Click(object sender, EventArgs e)
      {
         this.ZoomOut();
      }

      private void scrollLeft_Click(object sender, EventArgs e)
      {
         this.ScrollLeft();
      }

      private void scrollRight_Click(object sender, EventArgs e)
      {
         this.ScrollRight();
      }

      private void scrollStart_Click(object sender, EventArgs e)
      {
         this.ScrollStart();
      }

      private void scrollEnd_Click(object sender, EventArgs e)
      {
         this.ScrollEnd();
      }
    #endregion

      private void HumidityPlot_SizeChanged(object sender, EventArgs e)
      {
         // Leaves room below the chart for the button row.
         humidityChart.Height = this.Height- 60;
         humidityChart.Width = this.Width - 10;
      }

      public void OpenScaleDialog()
      {
         // The scale dialog is filled with the bounds converted to the current unit, and its
         // results are read back in that unit.
         DirecTemp.Dialogs.TemperatureScaleDialog tsd = new DirecTemp.Dialogs.TemperatureScaleDialog(true);
         tsd.AutoScale = this.AutoScale;
         tsd.ScaleMin = this.YMin.Convert(this.HumidityUnit).Value;
         tsd.ScaleMax = this.YMax.Convert(this.HumidityUnit).Value;

         if (tsd.ShowDialog() == DialogResult.OK)
         {
            // Each of these setters calls UpdateYScale, so AutoScale is set first and the fixed
            // range follows its new value.
            this.AutoScale = tsd.AutoScale;
            this.YMin = new Humidity(tsd.ScaleMin, this.HumidityUnit);
            this.YMax = new Humidity(tsd.ScaleMax, this.HumidityUnit);
            UpdatePlot();

            EVNEZORegistry qReg = new EVNEZORegistry();
            qReg.HumidityUnit = this.HumidityUnit;
            // Unlike SwitchUnit, this hands the registry the Humidity values themselves, not
            // copies converted to the current unit.
            qReg.HumidityScaleMin = this.YMin;
            qReg.HumidityScaleMax = this.YMax;
            qReg.AutoScale = this.AutoScale;
         }
      }

  }
}
