/*
 * Checks that settings changed through the sensor tabs and the plots' context menus take effect at
 * once and are kept in EVNEZORegistry across Ui.Restart. Dialogs are answered in advance with
 * Ui.Answer, optionally with a DialogResult such as Cancel. Stored values are read back through
 * fresh EVNEZORegistry instances, both during and after the UI run. The tests that restart rely on
 * Ui.Restart returning the new window, so they reassign app before using it again.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using DirecTemp.Controls;
using DirecTemp.Dialogs;
using DirecTemp.Model;
using Xunit;

namespace DirecTemp.Tests
{
    public class SettingsTests
    {
        /// <summary>
        /// Plot index 0 is T1's temperature plot, 1 is T1's humidity plot and 2 is H1's plot. The
        /// two plot types expose Cms separately, so the control is cast to whichever type it is;
        /// any other control would make the cast throw.
        /// </summary>
        private static ToolStripItem PlotMenu(DirecTempApp app, int plot, string name)
        {
            FlowLayoutPanel plots = Ui.Find<FlowLayoutPanel>(app, "_flowLayoutPanelPlot");
            ContextMenuStrip menu = plots.Controls[plot] is TemperaturePlot
                ? ((TemperaturePlot)plots.Controls[plot]).Cms : ((HumidityPlot)plots.Controls[plot]).Cms;
            return menu.Items[name];
        }

        [Fact]
        public void PollIntervalFollowsTheSpinnersAndTheSettingsDialog()
        {
            Ui.Run(() =>
            {
                DirecTempApp app = Ui.StartApp();
                HumidityTempSettings tab = Ui.Find<HumidityTempSettings>(app, "T1");
                // Changing a spinner updates PollInterval and the stored poll interval right away,
                // with no dialog or restart needed.
                Ui.Find<NumericUpDown>(tab, "nbSeconds").Value = 2;
                Assert.Equal(TimeSpan.FromSeconds(2), tab.PollInterval);
                Assert.Equal(TimeSpan.FromSeconds(2), new EVNEZORegistry().GetDevicePollInterval("T1", TimeSpan.Zero));

                // 1 minute 5 seconds gives 65 s, the spinners are set to 1 and 5, and AutoLog is
                // stored for T1.
                Ui.Answer<LogSettingsDialog>(d => { d.Minutes = 1; d.Seconds = 5; d.AutoLog = true; });
                PlotMenu(app, 0, "settingsToolStripMenuItem").PerformClick();
                Assert.Equal(TimeSpan.FromSeconds(65), tab.PollInterval);
                Assert.Equal(1, Ui.Find<NumericUpDown>(tab, "nbMinutes").Value);
                Assert.Equal(5, Ui.Find<NumericUpDown>(tab, "nbSeconds").Value);
                Assert.True(new EVNEZORegistry().GetDeviceAutoLog("T1"));

                // A cancelled dialog changes nothing, so the Seconds value of 9 is discarded and
                // 65 s remains.
                Ui.Answer<LogSettingsDialog>(d => d.Seconds = 9, DialogResult.Cancel);
                PlotMenu(app, 0, "settingsToolStripMenuItem").PerformClick();
                Assert.Equal(TimeSpan.FromSeconds(65), tab.PollInterval);

                // A whole minute, typed into the seconds spinner or set in the dialog, shows as 1 min 0 s
                // and is kept for the next start.
                Ui.Find<NumericUpDown>(tab, "nbMinutes").Value = 0;
                Ui.Find<NumericUpDown>(tab, "nbSeconds").Value = 60;
                Ui.SelectTab<HumidityDeviceSettings>(app, "H1");
                Ui.Answer<LogSettingsDialog>(d => { d.Minutes = 0; d.Seconds = 60; d.AutoLog = true; });
                // H1's tab is selected first, then its plot's menu at index 2 opens the settings
                // dialog with 0 min 60 s.
                PlotMenu(app, 2, "settingsToolStripMenuItem").PerformClick();
                EVNEZORegistry reg = new EVNEZORegistry();
                Assert.True(reg.GetDeviceAutoLog("H1"));
                // Auto Log, on for both sensors now, logs to these files at the next start.
                reg.SetDeviceLogFile("T1", Ui.NewFile());
                reg.SetDeviceLogFile("H1", Ui.NewFile());
                // After the restart, the 60 s entered in both places comes back as one minute,
                // shown as 1 min 0 s. H1 exposes it as HumidityPollInterval.
                app = Ui.Restart(app);
                Assert.Equal(TimeSpan.FromMinutes(1), Ui.Find<HumidityTempSettings>(app, "T1").PollInterval);
                Assert.Equal(TimeSpan.FromMinutes(1), Ui.Find<HumidityDeviceSettings>(app, "H1").HumidityPollInterval);
                foreach (string name in new[] { "T1", "H1" })
                {
                    // Find searches all child controls, and Single asserts that exactly one
                    // control has the sensor's name.
                    Control sensor = app.Controls.Find(name, true).Single();
                    Assert.Equal(new[] { 1m, 0m }, new[] { "nbMinutes", "nbSeconds" }.Select(n => Ui.Find<NumericUpDown>(sensor, n).Value));
                }
            });
        }

        [Fact]
        public void AliasRenamesTheTabAndDevicesMenuAndIsKept()
        {
            Ui.Run(() =>
            {
                DirecTempApp app = Ui.StartApp();
                // The alias dialog opens with the sensor's serial number, which is checked before
                // the alias is set.
                Ui.Answer<AliasDialog>(d => { Assert.Equal("T1", d.SerialNumber); d.Alias = "Bench"; });
                PlotMenu(app, 0, "aliasToolStripMenuItem").PerformClick();
                Ui.SelectTab<HumidityDeviceSettings>(app, "H1");
                Ui.Answer<AliasDialog>(d => d.Alias = "Shelf");
                PlotMenu(app, 2, "aliasToolStripMenuItem").PerformClick();
                Assert.Equal(new[] { "Bench", "Shelf", "History" },
                    Ui.Find<TabControl>(app, "tabControl").TabPages.Cast<TabPage>().Select(p => p.Text));
                // The alias replaces the name in all three Devices entries, keeping each "(H)"
                // suffix with its own spacing.
                Assert.Equal(new[] { "Bench", "Bench (H)", "Shelf(H)" },
                    app.devicesToolStripMenuItem.DropDownItems.Cast<ToolStripItem>().Select(i => i.Text));
                app = Ui.Restart(app);
                Assert.Equal(new[] { "Bench", "Shelf", "History" },
                    Ui.Find<TabControl>(app, "tabControl").TabPages.Cast<TabPage>().Select(p => p.Text));
            });
        }

        [Fact]
        public void CalibrationOffsetsAreAddedToEachReadingAndKeptApart()
        {
            Ui.Run(() =>
            {
                DirecTempApp app = Ui.StartApp();
                // T1 gets separate offsets: 1.5 for temperature through plot 0, and −2 for
                // humidity through plot 1.
                Ui.Answer<CalibrateDialog>(d => d.Calibration = 1.5m);
                PlotMenu(app, 0, "calibrateTempToolStripMenuItem").PerformClick();
                Ui.Answer<CalibrateDialog>(d => d.Calibration = -2m);
                PlotMenu(app, 1, "calibrateHumidityToolStripMenuItem").PerformClick();
                app = Ui.Restart(app);
                HumidityTempSettings tab = Ui.Find<HumidityTempSettings>(app, "T1");
                Ui.Find<Button>(tab, "btnPoll").PerformClick();
                Ui.WaitFor(() => Ui.Find<Label>(tab, "lbCurrentTemp").Text != "--.--");
                // After the restart, the first values read are 20 + 1.5 = 21.50 and 40 − 2 =
                // 38.00.
                Assert.Equal("21.50", Ui.Find<Label>(tab, "lbCurrentTemp").Text);
                Assert.Equal("38.00", Ui.Find<Label>(tab, "lbCurrentHumidity").Text);

                HumidityDeviceSettings humidityTab = Ui.SelectTab<HumidityDeviceSettings>(app, "H1");
                Ui.Answer<CalibrateDialog>(d => d.Calibration = 3m);
                PlotMenu(app, 2, "calibrateToolStripMenuItem").PerformClick();
            });
            EVNEZORegistry reg = new EVNEZORegistry();
            Assert.Equal(1.5m, reg.GetDeviceCalibration("T1"));
            Assert.Equal(-2m, reg.GetDeviceCalibrationHumidity("T1"));
            Assert.Equal(3m, reg.GetDeviceCalibrationHumidity("H1"));
        }

        [Fact]
        public void TemperatureUnitChangesLabelsAndPlotAndIsKept()
        {
            Ui.Run(() =>
            {
                DirecTempApp app = Ui.StartApp();
                HumidityTempSettings tab = Ui.Find<HumidityTempSettings>(app, "T1");
                Ui.Find<Button>(tab, "btnPoll").PerformClick();
                Ui.WaitFor(() => Ui.Find<Label>(tab, "lbCurrentTemp").Text == "20.00");
                ((ToolStripMenuItem)PlotMenu(app, 0, "measurementToolStripMenuItem")).DropDownItems["fahrenheitToolStripMenuItem"].PerformClick();
                // 20 °C × 9/5 + 32 = 68 °F. The label, the label caption, the axis title and the
                // existing plot point all switch.
                Assert.Equal("68.00", Ui.Find<Label>(tab, "lbCurrentTemp").Text);
                Assert.Equal("Current Temperature (Fahrenheit)", Ui.Find<Label>(tab, "lblCurrentTemp").Text);
                TemperaturePlot plot = (TemperaturePlot)Ui.Find<FlowLayoutPanel>(app, "_flowLayoutPanelPlot").Controls[0];
                Assert.Equal("Temperature [Fahrenheit]", plot.TempChart.ChartAreas[0].AxisY.Title);
                Assert.Equal(68, plot.TempChart.Series[0].Points[0].YValues[0], 3);
                app = Ui.Restart(app);
                Assert.Equal("Current Temperature (Fahrenheit)", Ui.Find<Label>(Ui.Find<HumidityTempSettings>(app, "T1"), "lblCurrentTemp").Text);
            });
            Assert.Equal(TemperatureUnit.Fahrenheit, new EVNEZORegistry().TemperatureUnit);
        }

        [Fact]
        public void StoredCalibrationIsMinusOneUntilSetAndNotWipedByLaterDefaults()
        {
            Ui.ClearRegistry();
            EVNEZORegistry reg = new EVNEZORegistry();
            // CreateDeviceTree returns false the first time, for a new device, and true once the
            // tree exists.
            Assert.False(reg.CreateDeviceTree("R1"));
            Assert.True(reg.CreateDeviceTree("R1"));
            // A device that has never been calibrated reads −1.
            Assert.Equal(-1m, reg.GetDeviceCalibration("R1"));
            // SetDeviceCalibrationBoth sets an unset humidity calibration to 0.
            reg.SetDeviceCalibrationBoth("R1");
            Assert.Equal(0m, reg.GetDeviceCalibrationHumidity("R1"));
            reg.SetDeviceCalibration("R1", 0.75m);
            reg.SetDeviceCalibrationHumidity("R1", -1.25m);
            // Called again after real values are set, SetDeviceCalibrationBoth and the bool
            // overload of SetDeviceCalibration leave 0.75 and −1.25 in place.
            reg.SetDeviceCalibrationBoth("R1");
            reg.SetDeviceCalibration("R1", true);
            Assert.Equal(0.75m, reg.GetDeviceCalibration("R1"));
            Assert.Equal(-1.25m, reg.GetDeviceCalibrationHumidity("R1"));
        }
    }
}
