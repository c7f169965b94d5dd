using System;
using System.Linq;

namespace DirecTemp.Model
{
    /// <summary>
    /// Contains utility functions related to unit conversion.
    /// </summary>
    public static class UnitConversion
	{
		/// <summary>
		/// Parses the temperature unit.
		/// </summary>
		/// <param name="unit">The unit.</param>
		/// <returns></returns>
		public static TemperatureUnit ParseTemperatureUnit(char unit)
        {
            // Only upper-case 'C', 'F' and 'K' are recognised, so a lower-case letter gets the
            // default.
            switch(unit)
            {
                case 'C':
                    return TemperatureUnit.Celsius;
                case 'F':
                    return TemperatureUnit.Fahrenheit;
                case 'K':
                    return TemperatureUnit.Kelvin;
                // Any other character, including lower-case letters, falls back to Celsius instead
                // of throwing.
                default:
                    return TemperatureUnit.Celsius;
            }
        }

		/// <summary>
		/// Converts a temperature from one unit to another.
		/// </summary>
		/// <param name="fromUnit">The unit to convert from.</param>
		/// <param name="toUnit">The unit to convert to.</param>
		/// <param name="value">The value.</param>
		/// <returns></returns>
		public static decimal ConvertTemperature(TemperatureUnit fromUnit, TemperatureUnit toUnit, decimal value)
        {
            // When both units are the same, the inner default returns the value unchanged.
            switch(fromUnit)
            {
                case TemperatureUnit.Celsius:
                    switch(toUnit)
                    {
                        case TemperatureUnit.Fahrenheit:
                            // For example, 100 °C becomes 1.8 × 100 + 32 = 212 °F.
                            return 1.8m * value + 32m;
                        case TemperatureUnit.Kelvin:
                            return value + 273.15m;
                        default:
                            return value;
                    }
                case TemperatureUnit.Fahrenheit:
                    switch (toUnit)
                    {
                        case TemperatureUnit.Celsius:
                            // The decimal 5m / 9m is rounded, so results can differ from the exact
                            // value in the last digits. For example, 212 °F gives 100 °C.
                            return (value - 32m) * (5m / 9m);
                        case TemperatureUnit.Kelvin:
                            // Adding 459.67 moves Fahrenheit to absolute zero before scaling. For
                            // example, 32 °F gives 273.15 K.
                            return (value + 459.67m) * (5m / 9m);
                        default:
                            return value;
                    }
                case TemperatureUnit.Kelvin:
                    switch (toUnit)
                    {
                        case TemperatureUnit.Celsius:
                            return value - 273.15m;
                        case TemperatureUnit.Fahrenheit:
                            // For example, 273.15 K becomes 1.8 × 273.15 − 459.67 = 32 °F.
                            return 1.8m * value - 459.67m;
                        default:
                            return value;
                    }
                default:
                    return value;
            }
        }

		/// <summary>
		/// Converts a time stored in minutes and seconds into a TimeSpan.
		/// </summary>
		/// <param name="minutes">The minutes.</param>
		/// <param name="seconds">The seconds.</param>
		/// <returns></returns>
		public static TimeSpan FromMinuteSeconds(decimal minutes, decimal seconds)
        {
            // For example, 2 minutes and 30.5 seconds give 150.5 seconds. Seconds above 59 are
            // simply added on.
            decimal totalSeconds = minutes * 60m + seconds;
            return TimeSpan.FromSeconds((double)totalSeconds);
        }

		/// <summary>
		/// Converts a TimeSpan to minutes and seconds.
		/// </summary>
		/// <param name="value">The value.</param>
		/// <param name="minutes">The minutes.</param>
		/// <param name="seconds">The seconds.</param>
		public static void ToMinuteSeconds(TimeSpan value, out decimal minutes, out decimal seconds)
        {
            minutes = value.Minutes;
            // Milliseconds are folded into the fractional seconds. For example, 0.750 seconds
            // gives a fraction of .750.
            seconds = value.Seconds + value.Milliseconds / 1000m;
        }
    }
}
