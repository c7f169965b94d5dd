using System;
using System.Globalization;
using Microsoft.Win32;

namespace DirecTemp.Model
{
	/// <summary>
	/// The program's per-user settings in the registry: program-wide values under
	/// HKEY_CURRENT_USER\Software\EVNEZO\DirecTemp and a subkey per device serial number.
	/// Numbers are stored as invariant-culture strings.
	/// </summary>
	public class EVNEZORegistry
	{
		private const string ProgramKey = @"Software\EVNEZO\DirecTemp";
		/// <summary>
		/// Stored calibration value that means no offset has been saved yet.
		/// </summary>
		private const decimal NoCalibration = -1;

		#region Program settings

		public TemperatureUnit TemperatureUnit
		{
			get { return (TemperatureUnit)GetInt(null, "TemperatureUnit", (int)TemperatureUnit.Unknown); }
			set { SetValue(null, "TemperatureUnit", ((int)value).ToString(CultureInfo.InvariantCulture)); }
		}

		public bool AutoScale
		{
			get { return GetValue(null, "AutoScale") != bool.FalseString; }
			set { SetValue(null, "AutoScale", value.ToString()); }
		}

		public Temperature ScaleMin
		{
			set { SetValue(null, "ScaleMin", ToText(value.Value)); }
		}

		public Temperature ScaleMax
		{
			set { SetValue(null, "ScaleMax", ToText(value.Value)); }
		}

		public HumidityUnit HumidityUnit
		{
			set { SetValue(null, "HumidityUnit", ((int)value).ToString(CultureInfo.InvariantCulture)); }
		}

		public Humidity HumidityScaleMin
		{
			set { SetValue(null, "HumidityScaleMin", ToText(value.Value)); }
		}

		public Humidity HumidityScaleMax
		{
			set { SetValue(null, "HumidityScaleMax", ToText(value.Value)); }
		}

		#endregion

		#region Device settings

		/// <summary>
		/// Returns true when the device's key was already there; otherwise creates it and returns
		/// false, so the caller writes its defaults.
		/// </summary>
		public bool CreateDeviceTree(string serialNumber)
		{
			using (RegistryKey key = Registry.CurrentUser.OpenSubKey(ProgramKey + @"\" + serialNumber))
			{
				if (key != null)
					return true;
			}
			Registry.CurrentUser.CreateSubKey(ProgramKey + @"\" + serialNumber).Close();
			return false;
		}

		public string GetDeviceAlias(string serialNumber)
		{
			return GetValue(serialNumber, "Alias");
		}

		public void SetDeviceAlias(string serialNumber, string alias)
		{
			SetValue(serialNumber, "Alias", alias);
		}

		/// <summary>
		/// Records what the device is doing: "Idle", "Read" or "Log".
		/// </summary>
		public void SetDeviceState(string serialNumber, string state)
		{
			SetValue(serialNumber, "State", state);
		}

		public TimeSpan GetDevicePollInterval(string serialNumber, TimeSpan fallback)
		{
			string value = GetValue(serialNumber, "PollInterval");
			return value == null ? fallback : TimeSpan.Parse(value, CultureInfo.InvariantCulture);
		}

		public void SetDevicePollInterval(string serialNumber, TimeSpan interval)
		{
			SetValue(serialNumber, "PollInterval", interval.ToString("c", CultureInfo.InvariantCulture));
		}

		public string GetDeviceLogFile(string serialNumber)
		{
			return GetValue(serialNumber, "LogFile");
		}

		public void SetDeviceLogFile(string serialNumber, string logFile)
		{
			SetValue(serialNumber, "LogFile", logFile);
		}

		/// <summary>
		/// The number of readings gathered before a log is flushed; 1 when none is stored.
		/// </summary>
		public int GetDeviceAutoSave(string serialNumber)
		{
			return GetInt(serialNumber, "AutoSave", 1);
		}

		public void SetDeviceAutoSave(string serialNumber, int points)
		{
			SetValue(serialNumber, "AutoSave", points.ToString(CultureInfo.InvariantCulture));
		}

		public bool GetDeviceAutoLog(string serialNumber)
		{
			return GetValue(serialNumber, "AutoLog") == bool.TrueString;
		}

		public void SetDeviceAutoLog(string serialNumber, bool autoLog)
		{
			SetValue(serialNumber, "AutoLog", autoLog.ToString());
		}

		// A humidity-only device keeps these settings under the same names.
		public TimeSpan GetDevicePollIntervalHumidity(string serialNumber, TimeSpan fallback) { return GetDevicePollInterval(serialNumber, fallback); }
		public void SetDevicePollIntervalHumidity(string serialNumber, TimeSpan interval) { SetDevicePollInterval(serialNumber, interval); }
		public string GetDeviceLogFileHumidity(string serialNumber) { return GetDeviceLogFile(serialNumber); }
		public void SetDeviceLogFileHumidity(string serialNumber, string logFile) { SetDeviceLogFile(serialNumber, logFile); }
		public int GetDeviceAutoSaveHumidity(string serialNumber) { return GetDeviceAutoSave(serialNumber); }
		public void SetDeviceAutoSaveHumidity(string serialNumber, int points) { SetDeviceAutoSave(serialNumber, points); }
		public bool GetDeviceAutoLogHumidity(string serialNumber) { return GetDeviceAutoLog(serialNumber); }
		public void SetDeviceAutoLogHumidity(string serialNumber, bool autoLog) { SetDeviceAutoLog(serialNumber, autoLog); }

		/// <summary>
		/// The stored temperature offset, or -1 when none is stored.
		/// </summary>
		public decimal GetDeviceCalibration(string serialNumber)
		{
			return GetDecimal(serialNumber, "Calibration", NoCalibration);
		}

		/// <summary>
		/// The stored humidity offset, or -1 when none is stored.
		/// </summary>
		public decimal GetDeviceCalibrationHumidity(string serialNumber)
		{
			return GetDecimal(serialNumber, "CalibrationHumidity", NoCalibration);
		}

		public void SetDeviceCalibration(string serialNumber, decimal calibration)
		{
			SetValue(serialNumber, "Calibration", ToText(calibration));
		}

		public void SetDeviceCalibrationHumidity(string serialNumber, decimal calibration)
		{
			SetValue(serialNumber, "CalibrationHumidity", ToText(calibration));
		}

		/// <summary>
		/// Stores a zero humidity (true) or temperature (false) offset when none is stored yet; a
		/// stored offset stays.
		/// </summary>
		public void SetDeviceCalibration(string serialNumber, bool humidity)
		{
			string name = humidity ? "CalibrationHumidity" : "Calibration";
			if (GetValue(serialNumber, name) == null)
				SetValue(serialNumber, name, ToText(0));
		}

		public void SetDeviceCalibrationBoth(string serialNumber)
		{
			SetDeviceCalibration(serialNumber, false);
			SetDeviceCalibration(serialNumber, true);
		}

		/// <summary>
		/// A value under a device's subkey, such as "serial\Alerts"; null when absent.
		/// </summary>
		public string GetDeviceKeyValue(string subKey, string name)
		{
			return GetValue(subKey, name);
		}

		public void SetDeviceKeyValue(string subKey, string name, string value)
		{
			SetValue(subKey, name, value);
		}

		#endregion

		#region Helpers

		private static string KeyPath(string subKey)
		{
			return subKey == null ? ProgramKey : ProgramKey + @"\" + subKey;
		}

		private static string GetValue(string subKey, string name)
		{
			using (RegistryKey key = Registry.CurrentUser.OpenSubKey(KeyPath(subKey)))
			{
				return key == null ? null : key.GetValue(name) as string;
			}
		}

		/// <summary>
		/// Creates the key when missing; a null value is stored as an empty string.
		/// </summary>
		private static void SetValue(string subKey, string name, string value)
		{
			using (RegistryKey key = Registry.CurrentUser.CreateSubKey(KeyPath(subKey)))
			{
				key.SetValue(name, value ?? "");
			}
		}

		private static int GetInt(string subKey, string name, int fallback)
		{
			string value = GetValue(subKey, name);
			return value == null ? fallback : int.Parse(value, CultureInfo.InvariantCulture);
		}

		private static decimal GetDecimal(string subKey, string name, decimal fallback)
		{
			string value = GetValue(subKey, name);
			return value == null ? fallback : decimal.Parse(value, CultureInfo.InvariantCulture);
		}

		private static string ToText(decimal value)
		{
			return value.ToString(CultureInfo.InvariantCulture);
		}

		#endregion
	}
}
