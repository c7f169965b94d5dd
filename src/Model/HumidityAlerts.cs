/*
 * Holds one device's humidity alert settings, stores them in the registry under the device's
 * serial-number key, and classifies each reading against them. Test is the entry point for each
 * reading: it gates on IsAlertOn and FireAlert, picks the type with GetAlertType, fills a
 * HumidityAlertEventArgs and raises alertEvent. The field lastEmailAlert is state shared across
 * calls. It suppresses repeat e-mails for the same excursion, and NormalAlert needs it before a
 * return to range is reported. GetRegistry loads saved settings after construction, and it first
 * seeds the registry from the current values when none exist.
 */
using System;
using Microsoft.Win32;

namespace DirecTemp.Model
{
    /// <summary>
    /// Threshold of humidity temperature values.
    /// </summary>
    public class HumidityAlerts
	{
		private string serialNumber;
		private string alias;

		/// <summary>
		/// Lower bound: a reading strictly below it is low (see LowAlert), and a reading equal to
		/// it is still in range.
		/// </summary>
		private decimal lowAlertHumidity;
		/// <summary>
		/// Each flag is one notification channel for low alerts. LowNotify turns them into
		/// AlertNotification bits, and IsLowAlertOn is true when any of them is set.
		/// </summary>
		private bool lowAlertSound;
		private bool lowAlertPopup;
		private bool lowAlertEmail;
		
		/// <summary>
		/// Upper bound: a reading strictly above it is high, and a reading equal to it is still in
		/// range.
		/// </summary>
		private decimal highAlertHumidity;
		private bool highAlertSound;
		private bool highAlertPopup;
		private bool highAlertEmail;

		private string wavFile;
		private string email;


		/// <summary>
		/// The alert state, the extremes and their times are kept per instance, that is, per
		/// device.
		/// </summary>
		private AlertType lastEmailAlert = AlertType.Invalid;
		/// <summary>
		/// The extremes start at the opposite sentinel so the first low or high reading always
		/// replaces them. Test resets the values, but not the times, after a return-to-normal
		/// report.
		/// </summary>
		private decimal maxAlertHumidity = Decimal.MinValue;
		private decimal minAlertHumidity = Decimal.MaxValue;
		private DateTime maxAlertHumidityTime = DateTime.MinValue;
		private DateTime minAlertHumidityTime = DateTime.MaxValue;
		
		/// <summary>
		/// The SMTP settings are only passed through to the event args; the port is kept as text
		/// and parsed in Test.
		/// </summary>
		private string smtpServer;
		private string smtpPort;
		private string smtpUser;
		private string smtpPassword;
		private bool smtpAuthorization;

		public string SerialNumber { 
			get{ return serialNumber; }
			set{ serialNumber = value; }
		}

		public string Alias {
			get { return alias; }
			set { alias = value; }
		}

		public decimal LowAlertHumidity
		{
			get { return lowAlertHumidity; }
			set { lowAlertHumidity = value; }
		}

		public bool LowAlertSound 
		{
			get { return lowAlertSound; }
			set { lowAlertSound = value; }
		}

		public bool LowAlertPopup
		{
			get { return lowAlertPopup; }
			set { lowAlertPopup = value; }
		}

		public bool LowAlertEmail
		{
			get { return lowAlertEmail; }
			set { lowAlertEmail = value; }
		}

		public decimal HighAlertHumidity
		{
			get { return highAlertHumidity; }
			set { highAlertHumidity = value; }
		}

		public bool HighAlertSound 
		{
			get { return highAlertSound; }
			set { highAlertSound = value; }
		}

		public bool HighAlertPopup
		{
			get { return highAlertPopup; }
			set { highAlertPopup = value; }
		}

		public bool HighAlertEmail
		{
			get { return highAlertEmail; }
			set { highAlertEmail = value; }
		}

		public string WavFile {
			get { return wavFile; }
			set { wavFile = value; }
		}

		public string Email {
			get { return email; }
			set { email = value; }
		}
		public string SmtpServer {
			get { return smtpServer; }
			set { smtpServer = value; }
		}
		public string SmtpPort {
			get { return smtpPort; }
			set { smtpPort = value; }
		}
		public string SmtpUser {
			get { return smtpUser; }
			set { smtpUser = value; }
		}
		public string SmtpPassword {
			get { return smtpPassword; }
			set { smtpPassword = value; }
		}
		public bool SmtpAuthorization {
			get { return smtpAuthorization; }
			set { smtpAuthorization = value; }
		}

		/// <summary>
		/// Every channel starts off, so a new instance raises no alerts until a flag is set or
		/// GetRegistry loads saved ones. The thresholds 0.0 and 100.0 span the whole range.
		/// </summary>
		public HumidityAlerts(string sn)
		{
			this.serialNumber = sn;

			// low alerts
			this.lowAlertSound = false;
			this.lowAlertPopup = false;
			this.lowAlertEmail = false;
			this.lowAlertHumidity = 0.0M;

			// high alerts
			this.highAlertSound = false;
			this.highAlertPopup = false;
			this.highAlertEmail = false;
			this.highAlertHumidity = 100.0M;

			// default wav file
			this.wavFile = @"C:\windows\media\ding.wav";
			this.email = "";

			this.smtpAuthorization = false;
			this.smtpServer = "localhost";
			this.smtpUser = "";
			this.smtpPassword = "";
			this.smtpPort = "25";
		}

		/// <summary>
		/// Clears this device's e-mail state, so its next alert sends an e-mail again.
		/// </summary>
		public void ResetEmailAlert()
		{
			lastEmailAlert = AlertType.Invalid;
		}

		/// <summary>
		/// Writes every setting as a string value under "&lt;serial&gt;\Alerts". Decimals are
		/// written with one decimal place (45 becomes "45.0") and booleans as True or False, which
		/// GetRegistry reads back with Convert.
		/// </summary>
		public void WriteRegistry()
		{
			EVNEZORegistry evnezo = new EVNEZORegistry();
			string keyName = serialNumber + @"\Alerts";
			// low alert humidity
			evnezo.SetDeviceKeyValue(keyName, "lowAlertHumidity", lowAlertHumidity.ToString("0.0"));
			evnezo.SetDeviceKeyValue(keyName, "lowAlertHumiditySound", lowAlertSound.ToString());
			evnezo.SetDeviceKeyValue(keyName, "lowAlertHumidityPopup", lowAlertPopup.ToString());
			evnezo.SetDeviceKeyValue(keyName, "lowAlertHumidityEmail", lowAlertEmail.ToString());

			// high alert humidity
			evnezo.SetDeviceKeyValue(keyName, "highAlertHumidity", highAlertHumidity.ToString("0.0"));
			evnezo.SetDeviceKeyValue(keyName, "highAlertHumiditySound", highAlertSound.ToString());
			evnezo.SetDeviceKeyValue(keyName, "highAlertHumidityPopup", highAlertPopup.ToString());
			evnezo.SetDeviceKeyValue(keyName, "highAlertHumidityEmail", highAlertEmail.ToString());

			// wav file
			evnezo.SetDeviceKeyValue(keyName, "wavFileHumidity", wavFile);

			// email
			evnezo.SetDeviceKeyValue(keyName, "emailHumidity", email);

			// smtp server
			evnezo.SetDeviceKeyValue(keyName, "smtpHumidity", smtpServer);


			// smtp port
			evnezo.SetDeviceKeyValue(keyName, "portHumidity", SmtpPort);

			// smtp user
			evnezo.SetDeviceKeyValue(keyName, "userHumidity", smtpUser);

			// smtp password
			evnezo.SetDeviceKeyValue(keyName, "pwdHumidity", CEncryption.Encrypt(smtpPassword));
			// smtp authorization
			evnezo.SetDeviceKeyValue(keyName, "authorizationHumidity", smtpAuthorization.ToString());
		}

		/// <summary>
		/// The wavFileHumidity value serves as a marker. When it is missing, WriteRegistry first
		/// stores the current values (the constructor defaults if nothing changed them), so each
		/// read that follows finds a value to convert.
		/// </summary>
		public void GetRegistry()
		{
			EVNEZORegistry evnezo = new EVNEZORegistry();
			string keyName = serialNumber + @"\Alerts";

			string wav = evnezo.GetDeviceKeyValue(keyName, "wavFileHumidity");

			if (wav == null)
			{
				WriteRegistry();
			}

			wavFile = evnezo.GetDeviceKeyValue(keyName, "wavFileHumidity");
			
			// humidity  alerts
			lowAlertHumidity = Convert.ToDecimal( evnezo.GetDeviceKeyValue(keyName, "lowAlertHumidity") );
			lowAlertSound = Convert.ToBoolean(evnezo.GetDeviceKeyValue(keyName, "lowAlertHumiditySound"));
			lowAlertPopup = Convert.ToBoolean(evnezo.GetDeviceKeyValue(keyName, "lowAlertHumidityPopup"));
			lowAlertEmail = Convert.ToBoolean(evnezo.GetDeviceKeyValue(keyName, "lowAlertHumidityEmail"));

			highAlertHumidity = Convert.ToDecimal(evnezo.GetDeviceKeyValue(keyName, "highAlertHumidity") );
			highAlertSound = Convert.ToBoolean(evnezo.GetDeviceKeyValue(keyName, "highAlertHumiditySound"));
			highAlertPopup = Convert.ToBoolean(evnezo.GetDeviceKeyValue(keyName, "highAlertHumidityPopup"));
			highAlertEmail = Convert.ToBoolean(evnezo.GetDeviceKeyValue(keyName, "highAlertHumidityEmail"));

			wavFile = evnezo.GetDeviceKeyValue(keyName, "wavFileHumidity");			
			email = evnezo.GetDeviceKeyValue(keyName, "emailHumidity");
			
			smtpServer = evnezo.GetDeviceKeyValue(keyName, "smtpHumidity");
			smtpPort = evnezo.GetDeviceKeyValue(keyName, "portHumidity");
			smtpUser = evnezo.GetDeviceKeyValue(keyName, "userHumidity");
		
			// The stored password is the CEncryption.Encrypt form written by WriteRegistry, so it
			// is turned back with Decrypt.
			smtpPassword = CEncryption.Decrypt(evnezo.GetDeviceKeyValue(keyName, "pwdHumidity"));

			smtpAuthorization = Convert.ToBoolean(evnezo.GetDeviceKeyValue(keyName, "authorizationHumidity"));
		}

		/// <summary>
		/// The comparison is strict: with a threshold of 80, a reading of 80 is not high.
		/// </summary>
		public bool HighAlert(decimal humidity)
		{
			return humidity > highAlertHumidity;
		}

		public bool LowAlert(decimal humidity)
		{
			return humidity < lowAlertHumidity;
		}

		/// <summary>
		/// Low is checked before high, so a reading that matches both reports only low. A reading
		/// counts as low or high only when that side has a channel on. Otherwise it falls through
		/// to NormalAlert, and to Invalid when that is false too.
		/// </summary>
		public AlertType GetAlertType(decimal humidity)
		{
			if (LowAlert(humidity) && IsLowAlertOn) { return AlertType.LowAlert; }
			if (HighAlert(humidity) && IsHighAlertOn) { return AlertType.HighAlert; }
			if (NormalAlert(humidity)) { return AlertType.NormalAlert; }
			return AlertType.Invalid;
		}

		public bool IsLowAlertOn { 
			get {return (lowAlertSound == true) || (lowAlertPopup == true) || (lowAlertEmail == true); }
		}
		
		// one or other
		public bool IsHighAlertOn {
			get {return (highAlertSound == true || highAlertPopup == true || highAlertEmail == true); }
		}

		public bool IsAlertOn {
			get { return IsLowAlertOn || IsHighAlertOn;}
		}

		/// <summary>
		/// True only for an in-range reading (bounds inclusive) that follows an e-mailed low or
		/// high alert. Test sets lastEmailAlert to LowAlert or HighAlert only when the e-mail
		/// channel is on, so with e-mail off a return to range is never reported. Once Test records
		/// NormalAlert, later in-range readings return false.
		/// </summary>
		public bool NormalAlert(decimal humidity)
		{
			if (humidity >= lowAlertHumidity && humidity <= highAlertHumidity)
			{
				if (lastEmailAlert == AlertType.LowAlert || lastEmailAlert == AlertType.HighAlert)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Uses the same three checks in the same order as GetAlertType, so it is true exactly when
		/// GetAlertType gives a type other than Invalid.
		/// </summary>
		public bool FireAlert(decimal humidity)
		{
			// if humidity is too low and low alert is on
			if (LowAlert(humidity) && IsLowAlertOn) {return true; }
			if (HighAlert(humidity) && IsHighAlertOn) { return true; }
			if (NormalAlert(humidity)) { return true; }
			return false;

			}

		/// <summary>
		/// Test an alert.  If an alert occurs invoke a AlertEvent.
		/// </summary>
		/// <param name="humidity"></param>
		/// <returns>Type of alert</returns>
		public AlertType Test(decimal humidity, DateTime when)
		{
			// Only the low and high branches change this value, so an event raised for a return to
			// normal still returns Invalid.
			AlertType type = AlertType.Invalid;

			if (IsAlertOn)
			{
				if (FireAlert(humidity))
				{
					// raise event handler
					HumidityAlertEventArgs args = new HumidityAlertEventArgs();
					// The previous e-mail state is captured before the branches below can change
					// it.
					args.LastAlertType = lastEmailAlert;
					args.Type = GetAlertType(humidity);

					if (args.Type == AlertType.LowAlert)
					{
						args.Notify = LowNotify;
						type = AlertType.LowAlert;
						// Equivalent to humidity < minAlertHumidity, so the first low reading
						// always beats the Decimal.MaxValue start.
						if (minAlertHumidity > Math.Min(humidity, minAlertHumidity))
						{
							minAlertHumidity = Math.Min(humidity, minAlertHumidity);
							minAlertHumidityTime = when;
						}
						// Example with a low threshold of 30 and e-mail on: a reading of 25 sends
						// e-mail and sets lastEmailAlert to LowAlert. A reading of 20 then lowers
						// the minimum to 20 but clears the e-mail bit with XOR. Sound and popup
						// still fire each time, while only one e-mail goes out per excursion.
						if ((args.Notify & AlertNotification.EmailAlert) == AlertNotification.EmailAlert)
						{
							if (lastEmailAlert == AlertType.LowAlert)
							{
								args.Notify ^= AlertNotification.EmailAlert;
							}
							else
							{
								lastEmailAlert = AlertType.LowAlert;
							}
						}
					}
					else if (args.Type == AlertType.HighAlert)
					{
						args.Notify = HighNotify;
						type = AlertType.HighAlert;
						// Mirror of the low branch: it tracks the highest reading and its time,
						// and keeps the e-mail bit only when the last e-mailed state was not
						// already high.
						if (maxAlertHumidity < Math.Max(humidity, maxAlertHumidity))
						{
							maxAlertHumidity = Math.Max(humidity, maxAlertHumidity);
							maxAlertHumidityTime = when;
						}
						if ((args.Notify & AlertNotification.EmailAlert) == AlertNotification.EmailAlert)
						{
							if (lastEmailAlert == AlertType.HighAlert)
							{
								args.Notify ^= AlertNotification.EmailAlert;
							}
							else
							{
								lastEmailAlert = AlertType.HighAlert;
							}
						}
					}
					else if (args.Type == AlertType.NormalAlert)
					{
						// Continuing the example, a reading of 40 lands here. The e-mail reports
						// the minimum of 20, the extremes are reset, and lastEmailAlert becomes
						// NormalAlert, so further in-range readings don't fire.
						lastEmailAlert = AlertType.NormalAlert;
						args.Notify = AlertNotification.EmailAlert;
						args.MaxAlertHumidity = maxAlertHumidity;
						args.MinAlertHumidity = minAlertHumidity;
						maxAlertHumidity = Decimal.MinValue;
						minAlertHumidity = Decimal.MaxValue;
					}
					else
					{
						lastEmailAlert = AlertType.Invalid;
					}

					args.LowAlertHumidity = lowAlertHumidity;
					args.HighAlertHumidity = HighAlertHumidity;
					args.When = when;
					args.Humidity = humidity;
					// The result is negative on either side when out of range: a low threshold of
					// 30 with a reading of 25 gives -5, and a high threshold of 80 with a reading
					// of 85 gives 80 - 85 = -5. Every type other than LowAlert, NormalAlert
					// included, uses the high formula.
					args.Delta = (args.Type == AlertType.LowAlert ? humidity - lowAlertHumidity : HighAlertHumidity - humidity);
					args.Alias = this.alias;
					args.MaxHumidityAlertTime = maxAlertHumidityTime;
					args.MinHumidityAlertTime = minAlertHumidityTime;
					args.Sound = wavFile;																														 
					args.Email = email;

					args.SmtpAuthorization = smtpAuthorization;
					args.Server = SmtpServer;
					// A port that is not numeric, or is null, is taken as 25, as the alert dialog
					// shows it.
					int port;
					args.Port = int.TryParse(smtpPort, out port) ? port : 25;
					args.User = smtpUser;
					args.Password = smtpPassword;

					raiseAlertEvent(args);
				}
			}

			return type;
		}


		/// <summary>
		/// Combines the low flags into one bit set. For example, sound and e-mail on gives
		/// SoundAlert | EmailAlert, and all off gives None.
		/// </summary>
		public AlertNotification LowNotify
		{
			get
			{
				AlertNotification notify = AlertNotification.None;
				notify |= (lowAlertSound == true ? AlertNotification.SoundAlert : 0);
				notify |= (lowAlertPopup == true ? AlertNotification.PopupAlert : 0);
				notify |= (lowAlertEmail == true ? AlertNotification.EmailAlert : 0);
				return notify;
			}
		}


		public AlertNotification HighNotify
		{
			get 
			{
				AlertNotification notify = AlertNotification.None;
				notify |= (highAlertSound == true ? AlertNotification.SoundAlert : 0);
				notify |= (highAlertPopup == true ? AlertNotification.PopupAlert : 0);
				notify |= (highAlertEmail == true ? AlertNotification.EmailAlert : 0);
				return notify;
			}
		}


		public event EventHandler<HumidityAlertEventArgs> alertEvent;

		/// <summary>
		/// Subscribers receive this instance as sender. When there are none, the args are built and
		/// then dropped.
		/// </summary>
		public void raiseAlertEvent(HumidityAlertEventArgs args)
		{
			if(alertEvent != null)
			{
				alertEvent(this, args);
			}
		}
	} // End class

    /// <summary>
    /// A snapshot of one alert from Test: the reading, thresholds, notification bits, sound file,
    /// e-mail and SMTP settings. Min and max times are set on every event, but the min and max
    /// values are set only for NormalAlert.
    /// </summary>
    public class HumidityAlertEventArgs : EventArgs
    {
        private string alias;

        private DateTime when;
        private AlertType type;
        private AlertType lastAlertType;

        private decimal humidity;
        private decimal lowAlertHumidity;
        private decimal highAlertHumidity;
        private AlertNotification notify;

        private string sound;
        private string email;

        private string server;
        private int port;
        private string user;
        private string password;
        private bool smtpAuthorization;

        private decimal delta;
		private decimal minAlertHumidity;
		private decimal maxAlertHumidity;
		private DateTime maxHumidityAlertTime;
		private DateTime minHumidityAlertTime;

		public string Alias
		{
			get { return alias; }
			set { alias = value; }
		}

		public DateTime When
		{
			get { return when; }
			set { when = value; }
		}

		public AlertType Type
		{
			get { return type; }
			set { type = value; }
		}

		public AlertType LastAlertType
		{
			get { return lastAlertType; }
			set { lastAlertType = value; }
		}

		public decimal Humidity
		{
			get { return humidity; }
			set { humidity = value; }
		}

		public decimal LowAlertHumidity
		{
			get { return lowAlertHumidity; }
			set { lowAlertHumidity = value; }
		}

		public decimal HighAlertHumidity
		{
			get { return highAlertHumidity; }
			set { highAlertHumidity = value; }
		}

		public AlertNotification Notify
		{
			get { return notify; }
			set { notify = value; }
		}

		public string Sound
		{
			get { return sound; }
			set { sound = value; }
		}

		public string Email
		{
			get { return email; }
			set { email = value; }
		}

		public string Server
		{
			get { return server; }
			set { server = value; }
		}

		public int Port
		{
			get { return port; }
			set { port = value; }
		}

		public string User
		{
			get { return user; }
			set { user = value; }
		}

		public string Password
		{
			get { return password; }
			set { password = value; }
		}

		public bool SmtpAuthorization 
		{
			get { return smtpAuthorization; }
			set { smtpAuthorization = value; }
		}

		public decimal Delta
		{
			get { return delta; }
			set { delta = value; }
		}
		
		public decimal MinAlertHumidity 
		{
			get { return minAlertHumidity; }
			set { minAlertHumidity = value; }
		}

		public decimal MaxAlertHumidity 
		{
			get { return maxAlertHumidity; }
			set { maxAlertHumidity = value; }
		}

		public DateTime MaxHumidityAlertTime
		{
			get { return maxHumidityAlertTime; }
			set { maxHumidityAlertTime = value; }
		}

		public DateTime MinHumidityAlertTime
		{
			get { return minHumidityAlertTime; }
			set { minHumidityAlertTime = value; }
		}
	}
}
