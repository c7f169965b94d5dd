/*
 * Immutable timestamped temperature. Every constructor chains into the DateTime, value and unit
 * one, defaulting the unit to Celsius or the time to now. The three unit properties convert the
 * stored Temperature on each read.
 */
using System;

namespace DirecTemp.Model
{
	/// <summary>
	/// Summary description for TemperatureReading.
	/// </summary>
	public struct TemperatureReading
	{
		/// <summary>
		/// Joins date and time with a space before DateTime.Parse, which uses the current culture
		/// (en-US after Main) and throws on unparsable text.
		/// </summary>
		public TemperatureReading(string dt, string tm, decimal temp, TemperatureUnit fmt) : 
			this(DateTime.Parse(dt+" "+tm), temp, fmt) 
		{}

		public TemperatureReading(DateTime dt, decimal temp, TemperatureUnit fmt)
		{
			this.readingDate = dt;
			this.value = new Temperature(temp, fmt);
		}

		public TemperatureReading(DateTime dt, decimal temp) : this(dt, temp, TemperatureUnit.Celsius) {}

		public TemperatureReading(decimal temp, TemperatureUnit fmt) : this(DateTime.Now, temp, fmt) {}

		public DateTime ReadingDate
		{
			get {return this.readingDate;}
		}

		public Temperature Temperature
		{
			get {return this.value;}
		}

		public decimal CelsiusReadingValue
		{
			get {return this.Temperature.Convert(TemperatureUnit.Celsius).Value;}
		}

		public decimal FahrenheitReadingValue
		{
			get {return this.Temperature.Convert(TemperatureUnit.Fahrenheit).Value;}
		}

		public decimal KelvinReadingValue
		{
			get {return this.Temperature.Convert(TemperatureUnit.Kelvin).Value;}
		}

		private readonly DateTime readingDate;
		private readonly Temperature value;
	}
}
