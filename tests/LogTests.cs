/*
 * Runs the app against simulated sensors to test reading logs. One test starts and stops logging
 * by hand, one lets auto-logging start on its own, one saves a read session to a file, and one
 * clears the values and plots. Each written file is read back with LogData and checked for its
 * readings, the comment and the device's firmware line.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DirecTemp.Controls;
using DirecTemp.Model;
using Xunit;

namespace DirecTemp.Tests
{
    public class LogTests
    {
        [Fact]
        public void LoggingAsksForAFileOnceAndWritesReadingsCommentAndDeviceInfo()
        {
            string path = Ui.NewFile();
            Ui.Run(() =>
            {
                DirecTempApp app = Ui.StartApp();
                HumidityTempSettings tab = Ui.Find<HumidityTempSettings>(app, "T1");
                // The test waits until the firmware text has arrived, so that the log header can
                // contain the "#Firmware: Recalibrate" line asserted at the end.
                Ui.WaitFor(() => Ui.Find<RichTextBox>(tab, "tbFirmware").Text.Contains("Recalibrate"));
                Ui.Find<RichTextBox>(tab, "tbComment").Text = "bench test";
                // The file answer is queued before the click, because the first start of logging
                // asks for a file.
                Ui.AnswerFile(path);
                Ui.Find<Button>(tab, "btnLog").PerformClick();
                // The device's menu entry now reads "Stop Logging", which shows that the menu
                // follows the logging state.
                Assert.Equal("Stop Logging", ((ToolStripMenuItem)app.devicesToolStripMenuItem.DropDownItems[0]).DropDownItems["LogMenu"].Text);
                // Browsing for another file and cancelling leaves the log running.
                Ui.AnswerFile(null);
                Ui.Find<Button>(tab, "btnFile").PerformClick();
                // Two temperature readings, 20.00 and 22.00, are enough before stopping.
                // Afterwards, the comment and file name boxes must be editable again.
                Ui.WaitFor(() => File.Exists(path) && new LogData(path, true).TempReadings.Count == 2);
                Ui.Find<Button>(tab, "btnLog").PerformClick();
                Assert.True(Ui.Find<RichTextBox>(tab, "tbComment").Enabled && Ui.Find<TextBox>(tab, "tbFilename").Enabled);

                // A second start logs on to the same file without asking.
                Ui.Find<Button>(tab, "btnLog").PerformClick();
                // Logging resumes in the same file, adding the third reading, 21.00. The humidity
                // readings, 40, 44 and 42, come with the same samples.
                Ui.WaitFor(() => new LogData(path, true).TempReadings.Count == 3);
                Ui.Find<Button>(tab, "btnLog").PerformClick();
            });
            LogData log = new LogData(path, true);
            Assert.Equal(new[] { 20.00m, 22.00m, 21.00m }, log.TempReadings.Select(r => r.Temperature.Value));
            Assert.Equal(new[] { 40.00m, 44.00m, 42.00m }, log.HumidityReadings.Select(r => r.ReadingValue));
            Assert.Contains("#bench test", log.FileContents);
            Assert.Contains("#Firmware: Recalibrate 12/31/2099", log.FileContents);
            // The chosen file is remembered in the registry under the device's serial number.
            Assert.Equal(path, new EVNEZORegistry().GetDeviceLogFile("T1"));
        }

        [Fact]
        public void AutoLogStartsLoggingWhenTheSensorIsFound()
        {
            string path = Ui.NewFile();
            Ui.Run(() =>
            {
                // The test starts from an empty registry, so only the auto-log flag, file and
                // one-second poll interval set here apply to H1.
                Ui.ClearRegistry();
                EVNEZORegistry reg = new EVNEZORegistry();
                reg.SetDeviceAutoLog("H1", true);
                reg.SetDeviceLogFile("H1", path);
                reg.SetDevicePollInterval("H1", TimeSpan.FromSeconds(1));
                DirecTempApp app = Ui.ShowApp();
                HumidityDeviceSettings tab = Ui.SelectTab<HumidityDeviceSettings>(app, "H1");
                // Logging is already on as soon as the tab is shown, without any click, and
                // cancelling a file browse does not stop it.
                Assert.True(tab.IsLogging);
                Ui.AnswerFile(null);
                Ui.Find<Button>(tab, "btnFile").PerformClick();
                Assert.True(tab.IsLogging);
                Ui.WaitFor(() => File.Exists(path) && new LogData(path, true).HumidityReadings.Count >= 2);
                app.Close();
            });
            LogData log = new LogData(path, true);
            // Only the first two readings are compared, because more may be logged before the app
            // closes. H1 gives humidity only, so there are no temperature rows.
            Assert.Equal(new[] { 50.00m, 56.00m }, log.HumidityReadings.Take(2).Select(r => r.ReadingValue));
            Assert.Empty(log.TempReadings);
        }

        [Fact]
        public void SaveWritesTheReadSessionToAChosenFileAndCloseRemovesTheTemporaryFile()
        {
            string path = Ui.NewFile();
            Ui.Run(() =>
            {
                DirecTempApp app = Ui.StartApp();
                HumidityTempSettings tab = Ui.Find<HumidityTempSettings>(app, "T1");
                Ui.Find<Button>(tab, "btnPoll").PerformClick();
                Ui.WaitFor(() => Ui.Find<Label>(tab, "lbCurrentTemp").Text == "22.00");
                // While polling, the session's readings go to a temporary CSV in the working
                // folder, named after the sensor.
                Assert.True(File.Exists("temporaryReadHumidityT1.csv"));
                Ui.AnswerFile(path);
                Ui.Find<Button>(tab, "_buttonSave").PerformClick();
                // Saving copies the session to the chosen file and resets the current value to
                // "--.--". Closing the app then deletes the temporary file.
                Assert.Equal("--.--", Ui.Find<Label>(tab, "lbCurrentTemp").Text);
                app.Close();
                Assert.False(File.Exists("temporaryReadHumidityT1.csv"));
            });
            LogData log = new LogData(path, true);
            Assert.Equal(new[] { 20.00m, 22.00m }, log.TempReadings.Select(r => r.Temperature.Value));
            Assert.Equal(new[] { 40.00m, 44.00m }, log.HumidityReadings.Select(r => r.ReadingValue));
            Assert.Contains("#Firmware", log.FileContents);
        }

        [Fact]
        public void ClearEmptiesTheValuesAndThePlots()
        {
            Ui.Run(() =>
            {
                DirecTempApp app = Ui.StartApp();
                HumidityDeviceSettings tab = Ui.SelectTab<HumidityDeviceSettings>(app, "H1");
                Ui.Find<Button>(tab, "btnPoll").PerformClick();
                // The test waits until the maximum shows 50.00, so that there are values to clear.
                Ui.WaitFor(() => Ui.Find<Label>(tab, "lbMaxHumidity").Text == "50.00");
                Ui.Find<Button>(tab, "btnClear").PerformClick();
                Assert.Equal(new[] { "--.--", "--.--", "--.--" },
                    new[] { "lbCurrentHumidity", "lbMinHumidity", "lbMaxHumidity" }.Select(n => Ui.Find<Label>(tab, n).Text));
                FlowLayoutPanel plots = Ui.Find<FlowLayoutPanel>(app, "_flowLayoutPanelPlot");
                // Single throws unless exactly one humidity plot belongs to H1. Its reading count
                // must drop to zero.
                Assert.Equal(0, plots.Controls.OfType<HumidityPlot>().Single(p => p.SerialNumber == "H1").NumReadings);
            });
        }
    }
}
