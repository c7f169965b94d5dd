using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace DirecTemp.Model
{
	/// <summary>
	/// A log of readings kept as a comma separated text file in en-US formats: a header line naming
	/// the columns, then one line per reading (date, time, temperature and its unit letter, and/or
	/// humidity). Comment and device-info lines start with '#'.
	/// </summary>
	public class LogData
	{
		private const string DateFormat = "MM/dd/yyyy";
		private const string TimeFormat = "HH:mm:ss.fff";
		private const string TemperatureColumns = "Temperature,Unit";
		private const string HumidityColumn = "Humidity (%RH)";
		private static readonly CultureInfo FileCulture = new CultureInfo("en-US");

		private readonly bool humidity;
		private readonly List<TemperatureReading> tempReadings = new List<TemperatureReading>();
		private readonly List<HumidityReading> humidityReadings = new List<HumidityReading>();
		private string fileName;
		private string comment;
		private string deviceInfo;
		private string fileContents = "";
		private bool hasNewData;
		private bool hasNewComment;
		private int savePointsAt;
		private int lastSavedPoint;

		/// <summary>
		/// A new, empty log; humidity tells whether it is meant to hold humidity readings.
		/// </summary>
		public LogData(bool humidity)
		{
			this.humidity = humidity;
		}

		/// <summary>
		/// Reads a log file. The temperatures go to TempReadings and, when humidity is set, the
		/// humidity values to HumidityReadings.
		/// </summary>
		public LogData(string path, bool humidity) : this(humidity)
		{
			fileName = path;
			fileContents = File.ReadAllText(path);
			int temperatureColumn = 2, unitColumn = 3, humidityColumn = -1;
			foreach (string line in fileContents.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
			{
				if (line.StartsWith("#"))
					continue;
				string[] fields = line.Split(',');
				if (line.StartsWith("Date"))
				{
					temperatureColumn = Array.IndexOf(fields, "Temperature");
					unitColumn = Array.IndexOf(fields, "Unit");
					humidityColumn = Array.IndexOf(fields, HumidityColumn);
					continue;
				}
				DateTime date = DateTime.Parse(fields[0] + " " + fields[1], FileCulture);
				if (temperatureColumn >= 0)
				{
					tempReadings.Add(new TemperatureReading(date, decimal.Parse(fields[temperatureColumn], FileCulture),
						UnitConversion.ParseTemperatureUnit(fields[unitColumn][0])));
				}
				if (humidity && humidityColumn >= 0)
				{
					humidityReadings.Add(new HumidityReading(date, decimal.Parse(fields[humidityColumn], FileCulture)));
				}
			}
			lastSavedPoint = RowCount;
		}

		#region Properties

		public string FileName
		{
			get { return fileName; }
			set { fileName = value; }
		}

		public string Comment
		{
			get { return comment; }
			set { comment = value; }
		}

		public string DeviceInfo
		{
			get { return deviceInfo; }
			set { deviceInfo = value; }
		}

		public bool HasNewData
		{
			get { return hasNewData; }
			set { hasNewData = value; }
		}

		public bool HasNewComment
		{
			get { return hasNewComment; }
			set { hasNewComment = value; }
		}

		/// <summary>
		/// When above 0, AddReading flushes by itself once this many unwritten readings gathered.
		/// </summary>
		public int SavePointsAt
		{
			get { return savePointsAt; }
			set { savePointsAt = value; }
		}

		/// <summary>
		/// The number of readings already written to the file.
		/// </summary>
		public int LastSavedPoint
		{
			get { return lastSavedPoint; }
			set { lastSavedPoint = value; }
		}

		public List<TemperatureReading> TempReadings
		{
			get { return tempReadings; }
		}

		public List<HumidityReading> HumidityReadings
		{
			get { return humidityReadings; }
		}

		/// <summary>
		/// The text of a log that was read.
		/// </summary>
		public string FileContents
		{
			get { return fileContents; }
		}

		#endregion

		#region Adding readings

		public void AddReading(TemperatureReading reading)
		{
			tempReadings.Add(reading);
			ReadingAdded();
		}

		public void AddReading(HumidityReading reading)
		{
			humidityReadings.Add(reading);
			ReadingAdded();
		}

		public void AddReading(TemperatureReading reading, HumidityReading humidityReading)
		{
			tempReadings.Add(reading);
			humidityReadings.Add(humidityReading);
			ReadingAdded();
		}

		private void ReadingAdded()
		{
			hasNewData = true;
			if (savePointsAt > 0 && RowCount - lastSavedPoint >= savePointsAt)
				Flush();
		}

		#endregion

		#region Writing

		/// <summary>
		/// Writes the readings not yet written, with temperatures in Celsius.
		/// </summary>
		public void Flush()
		{
			Flush(TemperatureUnit.Celsius);
		}

		/// <summary>
		/// Writes the readings not yet written to the end of the file, the header first when none
		/// has been written, then the pending comment.
		/// </summary>
		public void Flush(TemperatureUnit unit)
		{
			bool hasRows = RowCount > lastSavedPoint;
			if (String.IsNullOrEmpty(fileName) || (!hasRows && !hasNewComment))
				return;
			StringBuilder text = new StringBuilder();
			if (lastSavedPoint == 0 && hasRows)
			{
				text.AppendLine(Header);
				AppendCommentLines(text, deviceInfo);
			}
			AppendRows(text, lastSavedPoint, unit);
			if (hasNewComment)
				AppendCommentLines(text, comment);
			File.AppendAllText(fileName, text.ToString());
			lastSavedPoint = RowCount;
			hasNewData = false;
			hasNewComment = false;
		}

		/// <summary>
		/// Humidity has the one unit, so temperatures are written in Celsius.
		/// </summary>
		public void Flush(HumidityUnit unit)
		{
			Flush();
		}

		public void FlushTempAndHumidity()
		{
			Flush();
		}

		/// <summary>
		/// Rewrites the file with the whole log: header, device info, comment and every reading.
		/// </summary>
		public void Save()
		{
			StringBuilder text = new StringBuilder();
			text.AppendLine(Header);
			AppendCommentLines(text, deviceInfo);
			AppendCommentLines(text, comment);
			AppendRows(text, 0, TemperatureUnit.Celsius);
			File.WriteAllText(fileName, text.ToString());
			lastSavedPoint = RowCount;
			hasNewData = false;
			hasNewComment = false;
		}

		public void Delete()
		{
			if (File.Exists(fileName))
				File.Delete(fileName);
		}

		#endregion

		#region Helpers

		private int RowCount
		{
			get { return Math.Max(tempReadings.Count, humidityReadings.Count); }
		}

		/// <summary>
		/// The columns follow what the log holds; an empty log takes the kind it was made for.
		/// </summary>
		private bool HasTemperature
		{
			get { return tempReadings.Count > 0 || (humidityReadings.Count == 0 && !humidity); }
		}

		private bool HasHumidity
		{
			get { return humidityReadings.Count > 0 || (tempReadings.Count == 0 && humidity); }
		}

		private string Header
		{
			get
			{
				return "Date,Time" + (HasTemperature ? "," + TemperatureColumns : "") +
					(HasHumidity ? "," + HumidityColumn : "");
			}
		}

		private void AppendRows(StringBuilder text, int first, TemperatureUnit unit)
		{
			for (int i = first; i < RowCount; i++)
			{
				DateTime date = i < tempReadings.Count ? tempReadings[i].ReadingDate : humidityReadings[i].ReadingDate;
				text.Append(date.ToString(DateFormat, FileCulture)).Append(',').Append(date.ToString(TimeFormat, FileCulture));
				if (HasTemperature)
				{
					Temperature temperature = tempReadings[i].Temperature.Convert(unit);
					text.Append(',').Append(temperature.Value.ToString("0.00", FileCulture))
						.Append(',').Append(temperature.Unit.ToString()[0]);
				}
				if (HasHumidity)
					text.Append(',').Append(humidityReadings[i].ReadingValue.ToString("0.00", FileCulture));
				text.AppendLine();
			}
		}

		/// <summary>
		/// Writes each line of the text as a '#' line.
		/// </summary>
		private static void AppendCommentLines(StringBuilder text, string lines)
		{
			if (String.IsNullOrEmpty(lines))
				return;
			foreach (string line in lines.Split('\n'))
				text.AppendLine(line.StartsWith("#") ? line : "#" + line);
		}

		#endregion
	}
}
