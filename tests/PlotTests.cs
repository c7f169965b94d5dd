/*
 * Exercises TemperaturePlot and HumidityPlot: the zoom and scroll buttons that move the X axis
 * window, the scale dialog that fixes or fits the Y axis, tooltips, unit switching, loading logs
 * into History, and the cap on kept readings. Ui.Answer answers dialogs and Ui.AnswerFile answers
 * file pickers in advance, so OpenScaleDialog and btnLoadFile run without input. X bounds are
 * compared as OLE Automation dates and Y bounds as rounded doubles. Logs for History are built
 * with LogData and saved to Ui.NewFile paths before the app starts.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DirecTemp.Controls;
using DirecTemp.Dialogs;
using DirecTemp.Model;
using Dundas.Charting.WinControl;
using Xunit;

namespace DirecTemp.Tests
{
    public class PlotTests
    {
        private static readonly DateTime Start = new DateTime(2026, 1, 1, 12, 0, 0);

        [Fact]
        public void ZoomScrollScaleAndTooltipChangeWhatThePlotShows()
        {
            Ui.Run(() =>
            {
                // Starting from an empty registry means the later AutoScale check reads only what
                // this test's dialog stored.
                Ui.ClearRegistry();
                Form form = new Form();
                form.ClientSize = new Size(700, 500);
                TemperaturePlot plot = new TemperaturePlot();
                plot.Dock = DockStyle.Fill;
                form.Controls.Add(plot);
                form.Show();
                for (int i = 0; i < 200; i++)
                    plot.AddReading(new TemperatureReading(Start.AddSeconds(i), 20 + i % 7));
                plot.ScrollEnd();
                Axis x = plot.TempChart.ChartAreas[0].AxisX;
                Action<int, int> shows = (first, last) =>
                {
                    Assert.Equal(Start.AddSeconds(first).ToOADate(), x.Minimum, 9);
                    Assert.Equal(Start.AddSeconds(last).ToOADate(), x.Maximum, 9);
                };
                shows(120, 199);
                // Window trace in seconds from Start: end 120..199, zoom in 160..199 (keeps the
                // right edge), scroll left 140..179, start 0..39, scroll right 20..59, zoom out
                // 20..99 (keeps the left edge), end again 120..199.
                Ui.Find<Button>(plot, "zoomIn").PerformClick();
                shows(160, 199);
                Ui.Find<Button>(plot, "scrollLeft").PerformClick();
                shows(140, 179);
                Ui.Find<Button>(plot, "scrollStart").PerformClick();
                shows(0, 39);
                Ui.Find<Button>(plot, "scrollRight").PerformClick();
                shows(20, 59);
                Ui.Find<Button>(plot, "zoomOut").PerformClick();
                shows(20, 99);
                Ui.Find<Button>(plot, "scrollEnd").PerformClick();
                shows(120, 199);

                Ui.Answer<TemperatureScaleDialog>(d => { d.AutoScale = false; d.ScaleMin = 10; d.ScaleMax = 30; });
                plot.OpenScaleDialog();
                Axis y = plot.TempChart.ChartAreas[0].AxisY;
                Assert.Equal(9.999, y.Minimum, 6);
                Assert.Equal(30.001, y.Maximum, 6);
                Assert.False(new EVNEZORegistry().AutoScale);

                // Resting the mouse on a point shows that reading's value.
                ToolTipEventArgs shown = null;
                plot.TempChart.GetToolTipText += (s, e) => shown = e;
                // OnMouseMove is protected, so reflection calls it directly on the chart to
                // simulate hovering without a real cursor.
                MethodInfo move = typeof(Control).GetMethod("OnMouseMove", BindingFlags.Instance | BindingFlags.NonPublic);
                // From the right, the first point reached is the newest, on the plot's right edge.
                for (int px = plot.TempChart.Width; px >= 0 && shown == null; px--)
                    for (int py = 0; py < plot.TempChart.Height && shown == null; py += 2)
                        move.Invoke(plot.TempChart, new object[] { new MouseEventArgs(MouseButtons.None, 0, px, py, 0) });
                Assert.Equal(199, shown.HitTestResult.PointIndex);
                // For point 199 the value is 20 + 199 % 7 = 20 + 3 = 23, formatted with N2.
                Assert.Equal((20 + 199 % 7).ToString("N2"), shown.Text);
            });
        }

        [Fact]
        public void FixedScalesShowTheirRangeAndAutoScaleFitsTheReadingsAgain()
        {
            // This log holds ten readings of 20..29, ten seconds apart, which History loads at the
            // end of the test.
            string path = Ui.NewFile();
            LogData log = new LogData(false);
            log.FileName = path;
            for (int i = 0; i < 10; i++)
                log.AddReading(new TemperatureReading(Start.AddSeconds(10 * i), 20 + i));
            log.Save();
            Ui.Run(() =>
            {
                DirecTempApp app = Ui.StartApp();
                HumidityTempSettings tab = Ui.Find<HumidityTempSettings>(app, "T1");
                FlowLayoutPanel plots = Ui.Find<FlowLayoutPanel>(app, "_flowLayoutPanelPlot");
                TemperaturePlot temperature = (TemperaturePlot)plots.Controls[0];
                HumidityPlot humidity = (HumidityPlot)plots.Controls[1];
                Axis temperatureY = temperature.TempChart.ChartAreas[0].AxisY;
                Axis humidityY = humidity.HumidityChart.ChartAreas[0].AxisY;
                // The bounds are given reversed (60 and 40), yet the axis shows 39.999..60.001, so
                // the dialog's values are put in order before the 0.001 margin is added.
                Ui.Answer<TemperatureScaleDialog>(d => { d.AutoScale = false; d.ScaleMin = 60; d.ScaleMax = 40; });
                humidity.OpenScaleDialog();
                Assert.Equal(new[] { 39.999, 60.001 }, new[] { Math.Round(humidityY.Minimum, 6), Math.Round(humidityY.Maximum, 6) });
                Ui.Answer<TemperatureScaleDialog>(d => { d.AutoScale = false; d.ScaleMin = 60; d.ScaleMax = 80; });
                temperature.OpenScaleDialog();

                // Back on auto scale, each axis fits the readings (20..22 and 40..44) with a margin of a twentieth.
                Ui.Find<Button>(tab, "btnPoll").PerformClick();
                Ui.WaitFor(() => Ui.Find<Label>(tab, "lbCurrentTemp").Text == "22.00");
                Ui.Answer<TemperatureScaleDialog>(d => d.AutoScale = true);
                temperature.OpenScaleDialog();
                Ui.Answer<TemperatureScaleDialog>(d => d.AutoScale = true);
                humidity.OpenScaleDialog();
                // Trace: temperature 20..22 has a range of 2, and a twentieth of that is 0.1,
                // giving 19.9..22.1; humidity 40..44 has a range of 4, giving 0.2 and 39.8..44.2.
                Assert.Equal(new[] { 19.9, 22.1 }, new[] { Math.Round(temperatureY.Minimum, 6), Math.Round(temperatureY.Maximum, 6) });
                Assert.Equal(new[] { 39.8, 44.2 }, new[] { Math.Round(humidityY.Minimum, 6), Math.Round(humidityY.Maximum, 6) });

                // In History, a fixed scale gives way to the readings' range on Reset Plot.
                HistorySettings history = Ui.SelectTab<HistorySettings>(app, "History");
                Ui.AnswerFile(path);
                Ui.Find<Button>(history, "btnLoadFile").PerformClick();
                Ui.Answer<TemperatureScaleDialog>(d => { d.AutoScale = false; d.ScaleMin = 0; d.ScaleMax = 10; });
                history.TPlot.Cms.Items["scaleMenuItem"].PerformClick();
                history.TPlot.Cms.Items["resetPlotToolStripMenuItem"].PerformClick();
                Axis historyY = history.TPlot.TempChart.ChartAreas[0].AxisY;
                // The loaded log spans 20..29, a range of 9, and a twentieth is 0.45, so the fixed
                // 0..10 gives way to 19.55..29.45.
                Assert.Equal(new[] { 19.55, 29.45 }, new[] { Math.Round(historyY.Minimum, 6), Math.Round(historyY.Maximum, 6) });
            });
        }

        [Fact]
        public void HistoryLoadsALogWithHumidityIntoItsTextAndBothPlots()
        {
            string path = Ui.NewFile();
            LogData log = new LogData(true);
            log.FileName = path;
            for (int i = 0; i < 10; i++)
                log.AddReading(new TemperatureReading(Start.AddSeconds(10 * i), 20 + i), new HumidityReading(Start.AddSeconds(10 * i), 40 + i));
            log.Save();
            Ui.Run(() =>
            {
                DirecTempApp app = Ui.StartApp();
                HistorySettings history = Ui.SelectTab<HistorySettings>(app, "History");
                // History's temperature plot stays hidden until a log is loaded.
                Assert.False(history.TPlot.Visible);
                // With no log loaded yet, Reset Plot and a unit have nothing to reload.
                history.TPlot.Cms.Items["resetPlotToolStripMenuItem"].PerformClick();
                ((ToolStripMenuItem)history.TPlot.Cms.Items["measurementToolStripMenuItem"]).DropDownItems["celciusToolStripMenuItem"].PerformClick();
                Ui.AnswerFile(path);
                Ui.Find<Button>(history, "btnLoadFile").PerformClick();
                // Carriage returns are stripped from both sides, since RichTextBox text uses bare
                // line feeds while the file may hold CRLF.
                Assert.Equal(File.ReadAllText(path).Replace("\r", ""), Ui.Find<RichTextBox>(history, "historyReadings").Text.Replace("\r", ""));
                Assert.Equal(Path.GetFileName(path), Ui.Find<Label>(history, "fileName").Text);
                Assert.True(history.TPlot.Visible);
                Assert.True(history.HPlot.Visible);
                Assert.Equal(10, history.TPlot.NumReadings);
                Assert.Equal(10, history.HPlot.NumReadings);
                // The tenth humidity point is 40 + 9 = 49.
                Assert.Equal(49, history.HPlot.HumidityChart.Series[0].Points[9].YValues[0]);

                ((ToolStripMenuItem)history.TPlot.Cms.Items["measurementToolStripMenuItem"]).DropDownItems["kelvinToolStripMenuItem"].PerformClick();
                Assert.Equal("Temperature [Kelvin]", history.TPlot.TempChart.ChartAreas[0].AxisY.Title);
                // The first reading of 20 °C becomes 20 + 273.15 = 293.15 K after switching to
                // Kelvin.
                Assert.Equal(293.15, history.TPlot.TempChart.Series[0].Points[0].YValues[0], 3);

                // Clear hides both plots and empties the readings text.
                Ui.Find<Button>(history, "btnClearHistory").PerformClick();
                Assert.False(history.TPlot.Visible);
                Assert.False(history.HPlot.Visible);
                Assert.Equal("", Ui.Find<RichTextBox>(history, "historyReadings").Text);

                // A History control with only a humidity plot switches units and loads the log.
                HistorySettings humidityOnly = new HistorySettings("Humidity History", new HumidityPlot(""));
                app.Controls.Add(humidityOnly);
                humidityOnly.SwitchUnits(TemperatureUnit.Fahrenheit);
                Ui.AnswerFile(path);
                Ui.Find<Button>(humidityOnly, "btnLoadFile").PerformClick();
                Assert.Equal(10, humidityOnly.HPlot.NumReadings);
            });
        }

        [Fact]
        public void PlotsTakeAGivenMenuAndKeepTheNewestReadingsWhenSensorsShareTheRoom()
        {
            Ui.Run(() =>
            {
                ContextMenuStrip menu = new ContextMenuStrip();
                TemperaturePlot temperature = new TemperaturePlot();
                HumidityPlot humidity = new HumidityPlot("H1");
                // Assigning one ContextMenuStrip through Cms also makes it each plot's
                // ContextMenuStrip, so both plots share a single menu.
                temperature.Cms = menu;
                humidity.Cms = menu;
                Assert.Same(menu, temperature.ContextMenuStrip);
                Assert.Same(menu, humidity.ContextMenuStrip);

                for (int i = 0; i < 5000; i++)
                    humidity.AddReading(new HumidityReading(Start.AddSeconds(i), i / 100m));
                humidity.UpdateMaxSize(2);
                humidity.UpdatePlot();
                // After UpdateMaxSize(2) and UpdatePlot, 3750 readings remain, and the last one is
                // still 49.99, so the 1250 dropped are the oldest.
                Assert.Equal(3750, humidity.NumReadings);
                Assert.Equal(49.99, humidity.HumidityChart.Series[0].Points[3749].YValues[0]);
            });
        }

        [Fact]
        public void TheSampleLogOfADebugStartLoadsInHistoryAsTemperatureOnly()
        {
            string path = null;
            Ui.Run(() =>
            {
                // Mono maps the sample's C:\temp path to C:/temp below the working folder.
                Directory.CreateDirectory(Path.Combine(Environment.CurrentDirectory, "C:", "temp"));
                // The generated log is checked through its results only: 1000 temperature readings
                // that History loads, each 310 ms after the previous one.
                MockLogFile.Generate(new TimeSpan(0, 0, 0, 0, 310), 1000, 0, 100);
                path = Path.Combine(Environment.CurrentDirectory, "C:", "temp", "evnezo_mock.txt");
                DirecTempApp app = Ui.StartApp();
                HistorySettings history = Ui.SelectTab<HistorySettings>(app, "History");
                Ui.AnswerFile(path);
                Ui.Find<Button>(history, "btnLoadFile").PerformClick();
                Assert.True(history.TPlot.Visible);
                Assert.Equal(1000, history.TPlot.NumReadings);
                // A log with no humidity column leaves HPlot null in History.
                Assert.Null(history.HPlot);
            });
            LogData log = new LogData(path, false);
            // 999 gaps of 310 ms separate the first and last readings.
            Assert.Equal(TimeSpan.FromMilliseconds(310 * 999), log.TempReadings[999].ReadingDate - log.TempReadings[0].ReadingDate);
        }
    }
}
