/*
 * Writes a test log of random-walk temperature readings to a fixed temp path and replaces any
 * earlier file there. Readings start at the current time and step by the given interval.
 */
using System;
using System.IO;


namespace DirecTemp.Model
{
    public static class MockLogFile
    {

        /// <summary>
        /// Generates a log file with random numbers for testing purposes
        /// </summary>
        /// <param name="interval"></param>
        /// <param name="points"></param>
        /// <param name="low"></param>
        /// <param name="high"></param>
        public static void Generate(TimeSpan interval, int points, int low, int high)
        {
            string tempFile = @"C:\temp\evnezo_mock.txt";
            if (File.Exists(tempFile))
            {
                File.Delete(tempFile);
            }

            var logData = new LogData(false);
            logData.FileName = tempFile;

            DateTime time = DateTime.Now;

            var rand = new Random();
            // Starts at the midpoint with integer division, so low 0 and high 5 gives 2.
            double currentTemp = low + ((high - low) / 2);
            double randomRange = (high - low) / 25.0;
            for (int i = 0; i < points; i++)
            {
                // Each step moves by up to half of randomRange either way. For 0..100 the range is
                // 4, so a step falls in [-2, 2).
                double randomTemp = (rand.NextDouble() * randomRange) - (randomRange / 2.0);
                currentTemp += randomTemp;
                // Uses the overload that defaults the unit to Celsius.
                var temp = new TemperatureReading(time, (decimal)currentTemp);
                logData.AddReading(temp);
                time += interval;
            }

            logData.Flush();
        }
    }
}
