/*
 * Drives the main window to check that starting the app builds one tab per sensor plus History, a
 * Devices menu with Read and Start Logging items, the plot panel's visibility, reading labels,
 * firmware text and skin branding. Each UI test runs its body inside Ui.Run and starts a fresh
 * DirecTempApp with Ui.StartApp. It finds controls by name with Ui.Find, triggers actions with
 * PerformClick, and uses Ui.WaitFor before asserting on values that a read fills in later. The
 * sensor names T1 and H1 and the expected numbers are the ones the started app reports.
 */
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DirecTemp.Controls;
using Xunit;

namespace DirecTemp.Tests
{
    public class MainWindowTests
    {
        [Fact]
        public void StartFindsTheSensorsAndBuildsTheirTabsAndMenu()
        {
            Ui.Run(() =>
            {
                DirecTempApp app = Ui.StartApp();
                TabControl tabs = Ui.Find<TabControl>(app, "tabControl");
                // Sensor tabs come first, in the order found, and History is always the last tab.
                Assert.Equal(new[] { "T1", "H1", "History" }, tabs.TabPages.Cast<TabPage>().Select(p => p.Text));
                Assert.NotNull(Ui.Find<HumidityTempSettings>(app, "T1"));
                Assert.NotNull(Ui.Find<HumidityDeviceSettings>(app, "H1"));
                // T1 appears twice in the Devices menu, once plain and once as "T1 (H)", while H1
                // shows as "H1(H)" with no space, so these text comparisons must match exactly.
                Assert.Equal(new[] { "T1", "T1 (H)", "H1(H)" },
                    app.devicesToolStripMenuItem.DropDownItems.Cast<ToolStripItem>().Select(i => i.Text));
                ToolStripMenuItem entry = (ToolStripMenuItem)app.devicesToolStripMenuItem.DropDownItems[0];
                Assert.Equal(new[] { "Read", "Start Logging" }, entry.DropDownItems.Cast<ToolStripItem>().Select(i => i.Text));
                // The first tab's two plots show; the other sensor's and the History plot stay hidden.
                FlowLayoutPanel plots = Ui.Find<FlowLayoutPanel>(app, "_flowLayoutPanelPlot");
                Assert.Equal(new[] { true, true, false, false },
                    plots.Controls.Cast<Control>().Select(c => c.Visible));
            });
        }

        [Fact]
        public void ReadShowsCurrentMinAndMaxOfBothValuesAndFeedsThePlots()
        {
            Ui.Run(() =>
            {
                DirecTempApp app = Ui.StartApp();
                HumidityTempSettings tab = Ui.Find<HumidityTempSettings>(app, "T1");
                ((ToolStripMenuItem)app.devicesToolStripMenuItem.DropDownItems[0]).DropDownItems["PollMenu"].PerformClick();
                // The read finishes after PerformClick returns, so the test waits for the current
                // value before checking min and max.
                Ui.WaitFor(() => Ui.Find<Label>(tab, "lbCurrentTemp").Text == "21.00");
                Assert.Equal("20.00", Ui.Find<Label>(tab, "lbMinTemp").Text);
                Assert.Equal("22.00", Ui.Find<Label>(tab, "lbMaxTemp").Text);
                Assert.Equal("42.00", Ui.Find<Label>(tab, "lbCurrentHumidity").Text);
                Assert.Equal("40.00", Ui.Find<Label>(tab, "lbMinHumidity").Text);
                Assert.Equal("44.00", Ui.Find<Label>(tab, "lbMaxHumidity").Text);
                Assert.Equal(Color.Green, Ui.Find<Label>(tab, "lbCurrentTemp").ForeColor);
                FlowLayoutPanel plots = Ui.Find<FlowLayoutPanel>(app, "_flowLayoutPanelPlot");
                // Three readings reach each plot, matching the three distinct values behind
                // current, min and max (20, 21, 22 and 40, 42, 44).
                Assert.Equal(3, ((TemperaturePlot)plots.Controls[0]).NumReadings);
                Assert.Equal(3, ((HumidityPlot)plots.Controls[1]).NumReadings);

                // A second click on btnPoll stops reading, and the caption goes back to "&Read",
                // where the ampersand marks the Windows Forms mnemonic.
                Ui.Find<Button>(tab, "btnPoll").PerformClick();
                Assert.Equal("&Read", Ui.Find<Button>(tab, "btnPoll").Text);
            });
        }

        [Fact]
        public void ReadOnAHumiditySensorShowsItsValues()
        {
            Ui.Run(() =>
            {
                DirecTempApp app = Ui.StartApp();
                HumidityDeviceSettings tab = Ui.SelectTab<HumidityDeviceSettings>(app, "H1");
                Ui.Find<Button>(tab, "btnPoll").PerformClick();
                Ui.WaitFor(() => Ui.Find<Label>(tab, "lbCurrentHumidity").Text == "53.00");
                Assert.Equal("50.00", Ui.Find<Label>(tab, "lbMinHumidity").Text);
                Assert.Equal("56.00", Ui.Find<Label>(tab, "lbMaxHumidity").Text);
                // The "T1 (H)" entry is filtered out, so the sequence pairs T1 with "Read" (not
                // reading) and H1 with "Stop Reading" (reading after its btnPoll click).
                Assert.Equal(new[] { "Read", "Stop Reading" }, app.devicesToolStripMenuItem.DropDownItems.Cast<ToolStripMenuItem>()
                    .Where(i => i.Text != "T1 (H)").Select(i => i.DropDownItems["PollMenu"].Text));
            });
        }

        [Fact]
        public void FirmwareTextFillsAndADueRecalibrationShowsRed()
        {
            Ui.Run(() =>
            {
                DirecTempApp app = Ui.StartApp();
                RichTextBox both = Ui.Find<RichTextBox>(Ui.Find<HumidityTempSettings>(app, "T1"), "tbFirmware");
                RichTextBox humidity = Ui.Find<RichTextBox>(Ui.Find<HumidityDeviceSettings>(app, "H1"), "tbFirmware");
                // Firmware text arrives later than StartApp, so the test waits until both boxes
                // contain "Recalibrate".
                Ui.WaitFor(() => both.Text.Contains("Recalibrate") && humidity.Text.Contains("Recalibrate"));
                // The first line starts with the skin's HumidityDeviceInfoLine1 and the second
                // equals its Title, the values checked in BrandingComesFromTheResourceLibrary.
                Assert.Equal(new[] { "Firmware: Recalibrate 12/31/2099", "USB Reference Thermometer", "www.reseller.example" }, both.Lines);
                Assert.StartsWith("Firmware Version 1.07", humidity.Text);
                // Selecting the 8 characters of "Firmware" and then the 11 of "Recalibrate" reads
                // each word's colour: black for the label and red for the due recalibration.
                humidity.Select(humidity.Text.IndexOf("Firmware"), 8);
                Assert.Equal(Color.Black, humidity.SelectionColor);
                humidity.Select(humidity.Text.IndexOf("Recalibrate"), 11);
                Assert.Equal(Color.Red, humidity.SelectionColor);
            });
        }

        [Fact]
        public void BrandingComesFromTheResourceLibrary()
        {
            Assert.True(DirecTemp.Model.AppSettings.IsSkinned);
            Skin skin = new Skin();
            Assert.Equal("USB Reference Thermometer", skin.Title);
            Assert.Equal("Firmware: ", skin.HumidityDeviceInfoLine1);
            Ui.Run(() => Assert.Equal(skin.Title, Ui.StartApp().Text));
        }
    }
}
