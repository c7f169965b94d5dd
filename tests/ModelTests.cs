/*
 * Checks how LogData writes CSV logs to disk and reads them back, how SavePointsAt batches writes,
 * which header marks a humidity log, and how Humidity.NaN orders against real readings. Each log
 * goes to a fresh path from Ui.NewFile. It is then read with File.ReadAllLines, which checks the
 * exact text, or with the LogData(path, bool) constructor, which checks the parsed readings. Only
 * the header test needs Ui.Run, because HistorySettings is a control.
 */
using System;
using System.IO;
using System.Linq;
using DirecTemp.Controls;
using DirecTemp.Model;
using Xunit;

namespace DirecTemp.Tests
{
    public class ModelTests
    {
        /// <summary>
        /// The 125 ms part shows up in the time column as "08:00:00.125", which proves that
        /// milliseconds are written and read back.
        /// </summary>
        private static readonly DateTime Start = new DateTime(2026, 3, 1, 8, 0, 0, 125);

        [Fact]
        public void FlushWritesTheHeaderOnceThenNewReadingsThenThePendingComment()
        {
            LogData log = new LogData(true);
            log.FileName = Ui.NewFile();
            log.AddReading(new TemperatureReading(Start, 21.5m), new HumidityReading(Start, 40.25m));
            log.Comment = "door open";
            log.HasNewComment = true;
            // Flush writes the header once, then the pending reading converted to Fahrenheit (21.5
            // × 9/5 + 32 = 70.70 F), then the comment prefixed with "#", and clears both flags.
            log.Flush(TemperatureUnit.Fahrenheit);
            Assert.False(log.HasNewData || log.HasNewComment);
            log.AddReading(new TemperatureReading(Start.AddSeconds(1), 22m), new HumidityReading(Start.AddSeconds(1), 41m));
            // FlushTempAndHumidity appends only the new row, with no second header, and writes it
            // in Celsius ("22.00,C").
            log.FlushTempAndHumidity();
            Assert.Equal(new[]
            {
                "Date,Time,Temperature,Unit,Humidity (%RH)",
                "03/01/2026,08:00:00.125,70.70,F,40.25",
                "#door open",
                "03/01/2026,08:00:01.125,22.00,C,41.00",
            }, File.ReadAllLines(log.FileName));
            // Reading back gives Celsius values even for the row stored in Fahrenheit, and the
            // first date keeps its 125 ms.
            LogData read = new LogData(log.FileName, true);
            Assert.Equal(new[] { 21.5m, 22m }, read.TempReadings.Select(r => r.CelsiusReadingValue));
            Assert.Equal(Start, read.TempReadings[0].ReadingDate);
        }

        [Fact]
        public void ReadingsReachTheFileOnceSavePointsAtHaveGathered()
        {
            LogData log = new LogData(false);
            log.FileName = Ui.NewFile();
            // With SavePointsAt at 2, the first reading stays in memory (no file yet, HasNewData
            // true), and the second writes the header plus both rows, which gives 3 lines.
            log.SavePointsAt = 2;
            log.AddReading(new TemperatureReading(Start, 20m));
            Assert.False(File.Exists(log.FileName));
            Assert.True(log.HasNewData);
            log.AddReading(new TemperatureReading(Start.AddSeconds(1), 21m));
            Assert.Equal(3, File.ReadAllLines(log.FileName).Length);
            Assert.False(log.HasNewData);
        }

        [Fact]
        public void OnlyALogHoldingHumidityNamesItInTheHeader()
        {
            LogData temperature = new LogData(false);
            temperature.FileName = Ui.NewFile();
            temperature.AddReading(new TemperatureReading(Start, 20m));
            temperature.Save();
            LogData humidity = new LogData(true);
            humidity.FileName = Ui.NewFile();
            humidity.AddReading(new HumidityReading(Start, 55m));
            humidity.Flush(HumidityUnit.RH);
            Ui.Run(() =>
            {
                // IsDualReadings looks only at the file's header, so a HistorySettings with a null
                // plot is enough to tell the temperature log from the humidity log.
                HistorySettings history = new HistorySettings("History", (TemperaturePlot)null);
                Assert.False(history.IsDualReadings(temperature.FileName));
                Assert.True(history.IsDualReadings(humidity.FileName));
            });
            Assert.Equal(55m, new LogData(humidity.FileName, true).HumidityReadings.Single().ReadingValue);
        }

        [Fact]
        public void AMissingHumidityGivesWayToAnyReadingForMinAndMax()
        {
            // NaN counts as both below and above a real reading, so the first reading always
            // replaces a missing min or max; with NaN on the left, both comparisons are false.
            // "--.--" is the label text shown before any read.
            Humidity reading = new Humidity(45m, HumidityUnit.RH);
            Assert.True(reading < Humidity.NaN);
            Assert.True(reading > Humidity.NaN);
            Assert.False(Humidity.NaN < reading);
            Assert.False(Humidity.NaN > reading);
            Assert.Equal("--.--", Humidity.NaN.ToString());
            Assert.Equal("45.00", reading.ToString());
        }
    }
}
