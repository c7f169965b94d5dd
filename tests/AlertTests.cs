/*
 * Drives the alert features end to end: the alert dialog is filled in through a plot's context
 * menu, a sensor is polled, and the test checks the value colours, the pop-up window, the mails
 * caught by a local SMTP sink and the settings kept in the registry. Other tests call the
 * TemperatureAlerts and HumidityAlerts classes directly to trace when an e-mail goes out during a
 * spell and when it does not. A last test round-trips the password encryption.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DirecTemp.Controls;
using DirecTemp.Dialogs;
using DirecTemp.Model;
using Xunit;

namespace DirecTemp.Tests
{
    public class AlertTests
    {
        private static void Check(Control dialog, string name)
        {
            // Only ticks the box. Every tick a test needs is named, so a box left out stays as the
            // dialog opens it.
            Ui.Find<CheckBox>(dialog, name).Checked = true;
        }

        private static string SilentWav()
        {
            // Writes a minimal PCM WAV file with a 44-byte header and 1600 zero bytes. At 16-bit
            // mono and 8000 Hz, that is 800 samples, or 0.1 s of silence, so the sound alert has a
            // real file to play.
            string path = Ui.NewFile(".wav");
            using (BinaryWriter w = new BinaryWriter(File.Create(path)))
            {
                w.Write("RIFF".ToCharArray()); w.Write(36 + 1600); w.Write("WAVEfmt ".ToCharArray());
                // The fmt chunk: size 16, PCM format 1, one channel, 8000 samples a second, a byte
                // rate of 16000 (8000 × 2 bytes), block align 2 and 16 bits a sample. The RIFF
                // size above, 36 + 1600, is the file length minus the first 8 bytes.
                w.Write(16); w.Write((short)1); w.Write((short)1); w.Write(8000); w.Write(16000); w.Write((short)2); w.Write((short)16);
                w.Write("data".ToCharArray()); w.Write(1600); w.Write(new byte[1600]);
            }
            return path;
        }

        [Fact]
        public void HighTemperatureSoundsPopsUpAndMailsOncePerSpellThenMailsTheReturnToNormal()
        {
            using (SmtpSink sink = new SmtpSink())
            {
                Ui.Run(() =>
                {
                    DirecTempApp app = Ui.StartApp();
                    // The dialog's answers are set up before the menu click that opens it. The
                    // threshold 20.5 lies between the sensor's readings, so 22.00 and 21.00 are
                    // high and a later reading is back in range.
                    Ui.Answer<AlertDialog>(d =>
                    {
                        Ui.Find<NumericUpDown>(d, "nudHigh").Value = 20.5m;
                        Check(d, "chkHighSound"); Check(d, "chkHighPopup"); Check(d, "chkHighEmail"); Check(d, "chkSmtpAuthorization");
                        Ui.Find<TextBox>(d, "txtWavFile").Text = SilentWav();
                        Ui.Find<TextBox>(d, "txtEmail").Text = "me@example.test";
                        Ui.Find<TextBox>(d, "txtSmtpServer").Text = "127.0.0.1";
                        Ui.Find<NumericUpDown>(d, "nudSmtpPort").Value = sink.Port;
                        Ui.Find<TextBox>(d, "txtSmtpUser").Text = "me";
                        Ui.Find<TextBox>(d, "txtSmtpPassword").Text = "s3cret";
                    });
                    // The temperature plot is assumed to be the first control in the plot panel.
                    // If the plots are laid out in another order, the cast throws.
                    TemperaturePlot plot = (TemperaturePlot)Ui.Find<FlowLayoutPanel>(app, "_flowLayoutPanelPlot").Controls[0];
                    plot.Cms.Items["alertsTempToolStripMenuItem"].PerformClick();
                    // Authorization is switched off again so that the sink, which offers none, takes the mail.
                    Ui.Answer<AlertDialog>(d => Ui.Find<CheckBox>(d, "chkSmtpAuthorization").Checked = false);
                    plot.Cms.Items["alertsTempToolStripMenuItem"].PerformClick();

                    HumidityTempSettings tab = Ui.Find<HumidityTempSettings>(app, "T1");
                    Label current = Ui.Find<Label>(tab, "lbCurrentTemp");
                    Ui.Find<Button>(tab, "btnPoll").PerformClick();
                    Ui.WaitFor(() => current.Text == "22.00");
                    // Red marks a reading above the high limit.
                    Assert.Equal(Color.Red, current.ForeColor);
                    // Two subjects means one mail for the whole high spell and one for the return
                    // to normal. The longer wait allows for the next reading and the SMTP round
                    // trip.
                    Ui.WaitFor(() => sink.Subjects.Length == 2, 15000);
                    Assert.Equal(Color.Green, current.ForeColor);
                    AlertMessageBox popup = Application.OpenForms.OfType<AlertMessageBox>().Single();
                    // The pop-up lists every high reading, 22.0 and then 21.0, even though only
                    // the first of them is mailed. Each line is cut at " at " so that the time
                    // stamp after it does not enter the comparison.
                    Assert.Equal(new[] { "[T1] High temperature alert 22.0 C degrees", "[T1] High temperature alert 21.0 C degrees" },
                        popup.rtMessages.Lines.Where(l => l != "").Select(l => l.Substring(0, l.IndexOf(" at "))));
                });
                Assert.Equal(new[] { "Temperature Alert (High)", "Temperature Alert (Normal)" }, sink.Subjects);
            }
            EVNEZORegistry reg = new EVNEZORegistry();
            // The stored password must differ from what was typed, yet a freshly loaded
            // TemperatureAlerts gives back the plain text. GetRegistry has to run first to load
            // the saved values.
            Assert.NotEqual("s3cret", reg.GetDeviceKeyValue(@"T1\Alerts", "pwd"));
            TemperatureAlerts kept = new TemperatureAlerts("T1");
            kept.GetRegistry();
            Assert.Equal("s3cret", kept.SmtpPassword);
            Assert.Equal(20.5m, kept.HighAlertTemperature);
            Assert.True(kept.HighAlertEmail);
        }

        [Fact]
        public void LowHumidityColoursTheValueAndPopsUp()
        {
            Ui.Run(() =>
            {
                DirecTempApp app = Ui.StartApp();
                HumidityDeviceSettings tab = Ui.SelectTab<HumidityDeviceSettings>(app, "H1");
                // With a low limit of 52, the first reading of 50 is low, so it is shown in blue
                // and opens a "Humidity Alert" pop-up. The next reading of 56 turns the value
                // green.
                Ui.Answer<AlertDialog>(d => { Ui.Find<NumericUpDown>(d, "nudLow").Value = 52; Check(d, "chkLowPopup"); });
                // The humidity plot for H1 is taken as the third control in the panel.
                HumidityPlot plot = (HumidityPlot)Ui.Find<FlowLayoutPanel>(app, "_flowLayoutPanelPlot").Controls[2];
                plot.Cms.Items["alertsToolStripMenuItem"].PerformClick();
                Ui.Find<Button>(tab, "btnPoll").PerformClick();
                Label current = Ui.Find<Label>(tab, "lbCurrentHumidity");
                Ui.WaitFor(() => current.Text == "50.00");
                Assert.Equal(Color.Blue, current.ForeColor);
                AlertMessageBox popup = Application.OpenForms.OfType<AlertMessageBox>().Single();
                Assert.Equal("Humidity Alert", popup.Text);
                Assert.StartsWith("[H1] Low humidity alert 50.0 % RH", popup.rtMessages.Text);
                Ui.WaitFor(() => current.Text == "56.00");
                Assert.Equal(Color.Green, current.ForeColor);
            });
        }

        [Fact]
        public void EmailGoesOncePerSpellOfEachSensorAndAgainAfterAReset()
        {
            TemperatureAlerts first = new TemperatureAlerts("E1"), second = new TemperatureAlerts("E2");
            List<string> sent = new List<string>();
            foreach (TemperatureAlerts alerts in new[] { first, second })
            {
                alerts.HighAlertTemperature = 30;
                alerts.HighAlertEmail = true;
                // An empty port is taken as 25, as the alert dialog shows it.
                alerts.SmtpPort = "";
                // Each event is logged as serial, type, notify kind, port and peak temperature, so
                // the expected lines below show whether an e-mail was asked for and what peak was
                // reported.
                alerts.alertEvent += (s, e) => sent.Add(string.Join(" ", ((TemperatureAlerts)s).SerialNumber, e.Type, e.Notify, e.Port, e.MaxAlertTemp));
            }
            first.Test(31, DateTime.Now);
            // A second high reading in the same spell still raises HighAlert, but with Notify
            // None, so no second mail goes out.
            first.Test(32, DateTime.Now);
            // Another sensor's reading in range is no return to normal; the first sensor's is, with its own peak.
            second.Test(25, DateTime.Now);
            second.Test(35, DateTime.Now);
            first.Test(25, DateTime.Now);
            // Without the reset, E2's 36 would be a repeat within its spell. After the reset, it
            // sends EmailAlert again.
            AlertHandler.ResetEmailAlert(second, new HumidityAlerts("E2"));
            second.Test(36, DateTime.Now);
            Assert.Equal(new[] { "E1 HighAlert EmailAlert 25 0", "E1 HighAlert None 25 0", "E2 HighAlert EmailAlert 25 0",
                "E1 NormalAlert EmailAlert 25 32", "E2 HighAlert EmailAlert 25 0" }, sent);

            HumidityAlerts dry = new HumidityAlerts("H1"), damp = new HumidityAlerts("H2");
            sent.Clear();
            foreach (HumidityAlerts alerts in new[] { dry, damp })
            {
                alerts.LowAlertHumidity = 30;
                alerts.LowAlertEmail = true;
                alerts.alertEvent += (s, e) => sent.Add(((HumidityAlerts)s).SerialNumber + " " + e.Type + " " + e.MinAlertHumidity);
            }
            dry.Test(20, DateTime.Now);
            // As with temperature, the other sensor's in-range 45 produces no event. H1's return
            // to 45 reports its lowest reading, 20.
            damp.Test(45, DateTime.Now);
            dry.Test(45, DateTime.Now);
            Assert.Equal(new[] { "H1 LowAlert 0", "H1 NormalAlert 20" }, sent);
        }

        [Fact]
        public void PasswordEncryptionRoundTripsAndAMissingValueGivesEmpty()
        {
            string stored = CEncryption.Encrypt("p@ss word");
            Assert.NotEqual("p@ss word", stored);
            Assert.Equal("p@ss word", CEncryption.Decrypt(stored));
            // A null stored value decrypts to an empty string rather than throwing.
            Assert.Equal("", CEncryption.Decrypt(null));
        }
    }
}
