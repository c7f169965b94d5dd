// Stand-in for the Dundas chart for Windows Forms (Dundas.Charting.WinControl), which cannot be had.
// The chart's elements: areas with their axes, legends, titles, series and their data points.
// Only the members the program's plots use; styling properties only keep their values.

using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Reflection;

namespace Dundas.Charting.WinControl
{
    public class ChartArea
    {
        public ChartArea3DStyle Area3DStyle { get; } = new ChartArea3DStyle();

        public Axis AxisX { get; } = new Axis();

        public Axis AxisY { get; } = new Axis();

        public Color BackColor { get; set; }

        public Color BorderColor { get; set; }

        public ChartDashStyle BorderStyle { get; set; }

        public string Name { get; set; }

        public ElementPosition Position { get; } = new ElementPosition();

        public ElementPosition InnerPlotPosition { get; set; } = new ElementPosition();

        public int ShadowOffset { get; set; }

        public ChartCursor CursorX { get; } = new ChartCursor();

        internal Chart Owner { get; set; }

        public void ReCalc()
        {
            // The library's ReCalc recalculates the area's axis scales. This stub only repaints
            // the owning chart, and does nothing if no owner is set.
            Owner?.Invalidate();
        }
    }

    public class ChartArea3DStyle
    {
        public int WallWidth { get; set; }
    }

    public class ChartCursor
    {
        public bool UserEnabled { get; set; }

        public bool UserSelection { get; set; }
    }

    public class ElementPosition
    {
        internal ElementPosition()
        {
            Auto = true;
        }

        public ElementPosition(float x, float y, float width, float height)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }

        public bool Auto { get; set; }

        public float X { get; set; }

        public float Y { get; set; }

        public float Width { get; set; }

        public float Height { get; set; }
    }

    public class Axis
    {
        public LabelStyle LabelStyle { get; } = new LabelStyle();

        public Color LineColor { get; set; }

        public Grid MajorGrid { get; } = new Grid();

        public Grid MinorGrid { get; } = new Grid();

        public TickMark MinorTickMark { get; } = new TickMark();

        public bool Margin { get; set; } = true;

        public bool StartFromZero { get; set; } = true;

        public string Title { get; set; } = string.Empty;

        // NaN means automatic: the chart then follows the data when it draws.
        public double Minimum { get; set; } = double.NaN;

        public double Maximum { get; set; } = double.NaN;

        public double Interval { get; set; } = double.NaN;

        public DateTimeIntervalType IntervalType { get; set; }

        public AxisScrollBar ScrollBar { get; } = new AxisScrollBar();
    }

    public class LabelStyle
    {
        public Font Font { get; set; }

        public string Format { get; set; } = string.Empty;
    }

    public class Grid
    {
        public bool Enabled { get; set; } = true;

        public Color LineColor { get; set; }
    }

    public class TickMark
    {
        public float Size { get; set; }
    }

    public class AxisScrollBar
    {
        public bool Enabled { get; set; } = true;
    }

    public class Legend
    {
        public Color BackColor { get; set; }

        public Color BorderColor { get; set; }

        public bool Enabled { get; set; } = true;

        public string Name { get; set; }

        public int ShadowOffset { get; set; }
    }

    public class Title
    {
        public string Name { get; set; }
    }

    public class Series
    {
        public Series()
        {
        }

        public Series(string name)
        {
            Name = name;
        }

        public Color BorderColor { get; set; }

        public int BorderWidth { get; set; } = 1;

        public string ChartType { get; set; }

        public string Name { get; set; }

        public Color[] PaletteCustomColors { get; set; } = new Color[0];

        public int ShadowOffset { get; set; }

        public string ValueMembersY { get; set; }

        public string ValueMemberX { get; set; }

        public ChartValueTypes XValueType { get; set; }

        public SeriesChartType Type { get; set; }

        public Color Color { get; set; }

        public MarkerStyle MarkerStyle { get; set; }

        public int MarkerSize { get; set; }

        public DataPointCollection Points { get; } = new DataPointCollection();
    }

    public class DataPointCollection
    {
        private readonly List<DataPoint> _points = new List<DataPoint>();

        public int Count
        {
            get { return _points.Count; }
        }

        public DataPoint this[int index]
        {
            get { return _points[index]; }
        }

        /// <summary>
        /// Replaces the points with one per item: the x value read from the item's xField property
        /// (a DateTime as an OLE automation date), the y values from the comma-separated yFields.
        /// </summary>
        public void DataBind(IEnumerable dataSource, string xField, string yFields, string otherFields)
        {
            // otherFields is ignored in this stub. The library's DataBind binds the point
            // properties named in it.
            string[] yNames = yFields.Split(',');
            List<DataPoint> points = new List<DataPoint>();
            foreach (object item in dataSource)
            {
                double x = ToDouble(ReadProperty(item, xField));
                double[] y = new double[yNames.Length];
                for (int i = 0; i < yNames.Length; i++)
                {
                    y[i] = ToDouble(ReadProperty(item, yNames[i].Trim()));
                }
                points.Add(new DataPoint(x, y));
            }

            _points.Clear();
            _points.AddRange(points);
        }

        private static object ReadProperty(object item, string name)
        {
            PropertyInfo property = item.GetType().GetProperty(name);
            if (property == null)
            {
                throw new ArgumentException(string.Format(
                    "Data source item of type {0} has no property '{1}'.", item.GetType().FullName, name));
            }
            return property.GetValue(item, null);
        }

        private static double ToDouble(object value)
        {
            if (value == null)
            {
                return double.NaN;
            }
            if (value is DateTime date)
            {
                return date.ToOADate();
            }
            return Convert.ToDouble(value, CultureInfo.InvariantCulture);
        }
    }

    public class DataPoint
    {
        internal DataPoint(double xValue, double[] yValues)
        {
            XValue = xValue;
            YValues = yValues;
        }

        /// <summary>
        /// XValue is internal here, so only the stub can read it. In the library it is a public
        /// property.
        /// </summary>
        internal double XValue { get; }

        public double[] YValues { get; }
    }
}
