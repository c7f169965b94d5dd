// Stand-in for the Dundas chart for Windows Forms (Dundas.Charting.WinControl), which cannot be had.
// Written from the program's plots alone (HumidityPlot, TemperaturePlot): it keeps only the members
// they use, binds data by reflection, paints each series as a plain line and raises GetToolTipText
// when the mouse rests on a point. Styling properties only keep their values.

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Dundas.Charting.WinControl
{
    public class Chart : Control, ISupportInitialize
    {
        public delegate void ToolTipEventHandler(object sender, ToolTipEventArgs e);

        private const int HitDistance = 5;
        private const float MaxCoordinate = 100000f;

        private readonly ToolTip _toolTip = new ToolTip();
        private int _toolTipPoint = -1;

        public Chart()
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint
                | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
            ChartAreas = new ElementCollection<ChartArea>(area => area.Owner = this);
        }

        public event ToolTipEventHandler GetToolTipText;

        public bool AlwaysRecreateHotregions { get; set; }

        public Color BackGradientEndColor { get; set; }

        public GradientType BackGradientType { get; set; }

        public Color BorderLineColor { get; set; }

        public ChartDashStyle BorderLineStyle { get; set; }

        public BorderSkin BorderSkin { get; } = new BorderSkin();

        public ElementCollection<ChartArea> ChartAreas { get; }

        public ElementCollection<Legend> Legends { get; } = new ElementCollection<Legend>(null);

        public ElementCollection<Series> Series { get; } = new ElementCollection<Series>(null);

        public ElementCollection<Title> Titles { get; } = new ElementCollection<Title>(null);

        public ChartColorPalette Palette { get; set; }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
            Invalidate();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _toolTip.Dispose();
            }
            base.Dispose(disposing);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            g.Clear(BackColor);
            if (ChartAreas.Count == 0)
            {
                return;
            }

            // Only the first chart area is painted, and Titles and Legends are never drawn. The
            // Dundas chart, by contrast, lays out every chart area, title and legend.
            ChartArea area = ChartAreas[0];
            RectangleF plot = GetPlotRectangle(area);
            using (SolidBrush areaBrush = new SolidBrush(area.BackColor.IsEmpty ? Color.White : area.BackColor))
            using (Pen framePen = new Pen(area.BorderColor.IsEmpty ? Color.Gray : area.BorderColor))
            {
                g.FillRectangle(areaBrush, plot);
                g.DrawRectangle(framePen, plot.X, plot.Y, plot.Width, plot.Height);
            }

            DrawYTitle(g, area, plot);
            if (!GetScale(area, out double xMin, out double xMax, out double yMin, out double yMax))
            {
                return;
            }
            DrawAxisLabels(g, area, plot, xMin, xMax, yMin, yMax);

            g.SetClip(plot);
            g.SmoothingMode = SmoothingMode.AntiAlias;
            for (int i = 0; i < Series.Count; i++)
            {
                DrawSeries(g, Series[i], plot, xMin, xMax, yMin, yMax);
            }
            g.ResetClip();
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            int index = HitTestPoint(e.Location);
            if (index == _toolTipPoint)
            {
                return;
            }

            _toolTipPoint = index;
            _toolTip.Hide(this);
            if (index < 0 || GetToolTipText == null)
            {
                return;
            }

            // The event is raised only for data points of the first series that has points. The
            // Dundas chart also raises it for other chart elements, such as axes and legends.
            ToolTipEventArgs args = new ToolTipEventArgs(new HitTestResult(ChartElementType.DataPoint, index));
            GetToolTipText(this, args);
            if (!string.IsNullOrEmpty(args.Text))
            {
                _toolTip.Show(args.Text, this, e.X + 12, e.Y + 12);
            }
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            _toolTipPoint = -1;
            _toolTip.Hide(this);
        }

        private RectangleF GetPlotRectangle(ChartArea area)
        {
            // ElementPosition values are percentages of the client size.
            ElementPosition inner = area.InnerPlotPosition;
            if (inner.Auto)
            {
                inner = new ElementPosition(14, 5, 82, 85);
            }
            Size size = ClientSize;
            return new RectangleF(
                size.Width * inner.X / 100f,
                size.Height * inner.Y / 100f,
                Math.Max(1f, size.Width * inner.Width / 100f - 1),
                Math.Max(1f, size.Height * inner.Height / 100f - 1));
        }

        private bool GetScale(ChartArea area, out double xMin, out double xMax, out double yMin, out double yMax)
        {
            double dataXMin = double.NaN, dataXMax = double.NaN;
            for (int i = 0; i < Series.Count; i++)
            {
                DataPointCollection points = Series[i].Points;
                for (int j = 0; j < points.Count; j++)
                {
                    dataXMin = MinOf(dataXMin, points[j].XValue);
                    dataXMax = MaxOf(dataXMax, points[j].XValue);
                }
            }
            xMin = double.IsNaN(area.AxisX.Minimum) ? dataXMin : area.AxisX.Minimum;
            xMax = double.IsNaN(area.AxisX.Maximum) ? dataXMax : area.AxisX.Maximum;

            // An automatic y limit follows the points inside the x range, or all points when none is.
            double dataYMin = double.NaN, dataYMax = double.NaN;
            for (int pass = 0; pass < 2 && double.IsNaN(dataYMin); pass++)
            {
                for (int i = 0; i < Series.Count; i++)
                {
                    DataPointCollection points = Series[i].Points;
                    for (int j = 0; j < points.Count; j++)
                    {
                        double x = points[j].XValue;
                        if (pass == 0 && !(x >= xMin && x <= xMax))
                        {
                            continue;
                        }
                        double y = points[j].YValues.Length > 0 ? points[j].YValues[0] : double.NaN;
                        dataYMin = MinOf(dataYMin, y);
                        dataYMax = MaxOf(dataYMax, y);
                    }
                }
            }
            yMin = double.IsNaN(area.AxisY.Minimum) ? dataYMin : area.AxisY.Minimum;
            yMax = double.IsNaN(area.AxisY.Maximum) ? dataYMax : area.AxisY.Maximum;
            if (double.IsNaN(xMin) || double.IsNaN(xMax) || double.IsNaN(yMin) || double.IsNaN(yMax))
            {
                return false;
            }

            // A zero range is widened so that scaling never divides by zero.
            if (xMax == xMin)
            {
                xMin -= 0.5;
                xMax += 0.5;
            }
            if (yMax == yMin)
            {
                yMin -= 0.5;
                yMax += 0.5;
            }
            return true;
        }

        private static double MinOf(double current, double value)
        {
            return double.IsNaN(current) || value < current ? value : current;
        }

        private static double MaxOf(double current, double value)
        {
            return double.IsNaN(current) || value > current ? value : current;
        }

        private static PointF ToPixel(RectangleF plot, double x, double y,
            double xMin, double xMax, double yMin, double yMax)
        {
            double px = plot.Left + (x - xMin) / (xMax - xMin) * plot.Width;
            double py = plot.Bottom - (y - yMin) / (yMax - yMin) * plot.Height;
            return new PointF(
                (float)Math.Max(-MaxCoordinate, Math.Min(MaxCoordinate, px)),
                (float)Math.Max(-MaxCoordinate, Math.Min(MaxCoordinate, py)));
        }

        private static void DrawSeries(Graphics g, Series series, RectangleF plot,
            double xMin, double xMax, double yMin, double yMax)
        {
            Color color = series.Color.IsEmpty ? Color.Black : series.Color;
            using (Pen pen = new Pen(color, Math.Max(1, series.BorderWidth)))
            using (SolidBrush brush = new SolidBrush(color))
            {
                // A point without a y value breaks the line into separate runs.
                List<PointF> run = new List<PointF>();
                for (int i = 0; i <= series.Points.Count; i++)
                {
                    DataPoint point = i < series.Points.Count ? series.Points[i] : null;
                    if (point != null && point.YValues.Length > 0 && !double.IsNaN(point.YValues[0]))
                    {
                        run.Add(ToPixel(plot, point.XValue, point.YValues[0], xMin, xMax, yMin, yMax));
                        continue;
                    }

                    if (run.Count == 1)
                    {
                        g.FillEllipse(brush, run[0].X - 2, run[0].Y - 2, 4, 4);
                    }
                    else if (run.Count > 1)
                    {
                        g.DrawLines(pen, run.ToArray());
                    }
                    run.Clear();
                }
            }
        }

        private void DrawYTitle(Graphics g, ChartArea area, RectangleF plot)
        {
            if (string.IsNullOrEmpty(area.AxisY.Title))
            {
                return;
            }

            // Rotated to read bottom to top, centred along the plot's left edge.
            SizeF titleSize = g.MeasureString(area.AxisY.Title, Font);
            GraphicsState state = g.Save();
            g.TranslateTransform(2, plot.Top + (plot.Height + titleSize.Width) / 2);
            g.RotateTransform(-90);
            using (SolidBrush textBrush = new SolidBrush(ForeColor))
            {
                g.DrawString(area.AxisY.Title, Font, textBrush, 0, 0);
            }
            g.Restore(state);
        }

        private void DrawAxisLabels(Graphics g, ChartArea area, RectangleF plot,
            double xMin, double xMax, double yMin, double yMax)
        {
            Font yFont = area.AxisY.LabelStyle.Font ?? Font;
            Font xFont = area.AxisX.LabelStyle.Font ?? Font;
            using (SolidBrush textBrush = new SolidBrush(ForeColor))
            using (StringFormat alignRight = new StringFormat { Alignment = StringAlignment.Far })
            {
                string yLow = yMin.ToString(area.AxisY.LabelStyle.Format);
                string yHigh = yMax.ToString(area.AxisY.LabelStyle.Format);
                g.DrawString(yHigh, yFont, textBrush, plot.Left - 3, plot.Top, alignRight);
                g.DrawString(yLow, yFont, textBrush, plot.Left - 3, plot.Bottom - yFont.GetHeight(g), alignRight);

                string xLow = FormatDate(xMin, area.AxisX.LabelStyle.Format);
                string xHigh = FormatDate(xMax, area.AxisX.LabelStyle.Format);
                g.DrawString(xLow, xFont, textBrush, plot.Left, plot.Bottom + 3);
                g.DrawString(xHigh, xFont, textBrush, plot.Right, plot.Bottom + 3, alignRight);
            }
        }

        private static string FormatDate(double oaDate, string format)
        {
            // FromOADate accepts about -657435 to 2958466 (years 100 to 9999).
            if (oaDate <= -657435 || oaDate >= 2958466)
            {
                return oaDate.ToString();
            }
            return DateTime.FromOADate(oaDate).ToString(format);
        }

        private int HitTestPoint(Point mouse)
        {
            if (ChartAreas.Count == 0)
            {
                return -1;
            }

            ChartArea area = ChartAreas[0];
            RectangleF plot = GetPlotRectangle(area);
            if (!Encloses(plot, mouse)
                || !GetScale(area, out double xMin, out double xMax, out double yMin, out double yMax))
            {
                return -1;
            }

            for (int i = 0; i < Series.Count; i++)
            {
                DataPointCollection points = Series[i].Points;
                if (points.Count == 0)
                {
                    continue;
                }

                // Only the first series that has points is hit-tested; the nearest point within reach wins.
                int nearest = -1;
                double nearestDistance = HitDistance * HitDistance;
                for (int j = 0; j < points.Count; j++)
                {
                    if (points[j].YValues.Length == 0 || double.IsNaN(points[j].YValues[0]))
                    {
                        continue;
                    }
                    PointF p = ToPixel(plot, points[j].XValue, points[j].YValues[0], xMin, xMax, yMin, yMax);
                    double dx = p.X - mouse.X;
                    double dy = p.Y - mouse.Y;
                    double distance = dx * dx + dy * dy;
                    if (distance <= nearestDistance && Encloses(plot, p))
                    {
                        nearest = j;
                        nearestDistance = distance;
                    }
                }
                return nearest;
            }
            return -1;
        }

        // Unlike RectangleF.Contains, counts the right and bottom edges in: the newest point and an
        // automatic minimum are drawn there.
        private static bool Encloses(RectangleF plot, PointF p)
        {
            return p.X >= plot.Left && p.X <= plot.Right && p.Y >= plot.Top && p.Y <= plot.Bottom;
        }
    }

    public class ElementCollection<T>
    {
        private readonly List<T> _items = new List<T>();
        private readonly Action<T> _added;

        internal ElementCollection(Action<T> added)
        {
            _added = added;
        }

        public int Count
        {
            get { return _items.Count; }
        }

        public T this[int index]
        {
            get { return _items[index]; }
        }

        public void Add(T item)
        {
            _items.Add(item);
            _added?.Invoke(item);
        }

        public void Clear()
        {
            _items.Clear();
        }
    }

    public class BorderSkin
    {
        public Color FrameBackColor { get; set; }

        public Color FrameBackGradientEndColor { get; set; }

        public Color FrameBorderColor { get; set; }

        public int FrameBorderWidth { get; set; }

        public Color PageColor { get; set; }
    }

    public class ToolTipEventArgs : EventArgs
    {
        internal ToolTipEventArgs(HitTestResult hitTestResult)
        {
            HitTestResult = hitTestResult;
            Text = string.Empty;
        }

        public HitTestResult HitTestResult { get; }

        public string Text { get; set; }
    }

    public class HitTestResult
    {
        internal HitTestResult(ChartElementType chartElementType, int pointIndex)
        {
            ChartElementType = chartElementType;
            PointIndex = pointIndex;
        }

        public ChartElementType ChartElementType { get; }

        public int PointIndex { get; }
    }
}
