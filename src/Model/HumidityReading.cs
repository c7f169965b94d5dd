using System;

namespace DirecTemp.Model
{
	/// <summary>
	/// One humidity reading, in %RH.
	/// </summary>
	public struct HumidityReading
	{
		/// <summary>
		/// Date and time are joined with a space and parsed with the current culture, as in
		/// TemperatureReading.
		/// </summary>
		public HumidityReading(string dt, string tm, decimal humidity) :
			this(DateTime.Parse(dt+" "+tm), humidity)
		{}

		public HumidityReading(DateTime dt, decimal humidity)
		{
			this.readingDate = dt;
			this.value = new Humidity(humidity, HumidityUnit.RH);
		}

		public DateTime ReadingDate
		{
			get {return this.readingDate;}
		}

		public Humidity Humidity
		{
			get {return this.value;}
		}

		/// <summary>
		/// The value the humidity plot binds to by name.
		/// </summary>
		public decimal ReadingValue
		{
			get {return this.value.Value;}
		}

		private readonly DateTime readingDate;
		private readonly Humidity value;
	}
}
