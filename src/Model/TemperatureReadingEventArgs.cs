/*
 * Mutable event data holding a reading's time, its temperature as a bare decimal with no unit, and
 * a device serial number.
 */
using System;

namespace DirecTemp.Model
{
	/// <summary>
	/// Summary description for TemperatureReadingEventArgs.
	/// </summary>
	public class TemperatureReadingEventArgs : EventArgs
	{
		public TemperatureReadingEventArgs()
		{
		}

		public DateTime When
		{
			get{return when;}
			set{when = value;}
		}

		public decimal Temperature
		{
			get{return temperature;}
			set{temperature = value;}
		}

		public string SerialNumber
		{
			get{return serialNumber;}
			set{serialNumber = value;}
		}

		private DateTime when;
		private decimal temperature;
		private string serialNumber;
	}
}
