/*
 * AlertHandler turns temperature and humidity alert events into sound, popup and e-mail
 * notifications, with one overload of each method per event-args type. HandleTemperatureAlert and
 * HandleHumidityAlert test each bit of Notify and call SoundAlert, PopupAlert and EmailAlert in
 * that order. Popups of both kinds share one AlertMessageBox per handler instance: it is created
 * on first use, appended to by later alerts, and forgotten when closed. E-mails are built from the
 * args' reading, setpoints and SMTP settings, then sent synchronously; a failed send is ignored.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Net.Mail;

namespace DirecTemp
{
	/// <summary>
	/// Mutable carrier for one temperature alert: reading, setpoints, extremes, notification flags
	/// and SMTP settings. Nothing here validates or relates the values to each other.
	/// </summary>
	public class TemperatureAlertEventArgs : EventArgs
	{
		private string alias;
		public string Alias {
			get { return alias; }
			set { alias = value; }
		}

		private DateTime when;
		public DateTime When {
			get { return when; }
			set { when = value; }
		}

		private AlertType type;
		public AlertType Type {
			get { return type; }
			set { type = value; }
		}

		/// <summary>
		/// Only read for NormalAlert e-mails: HighAlert reports recovery against the high setpoint,
		/// and any other value reports it against the low setpoint.
		/// </summary>
		private AlertType lastAlertType;
		public AlertType LastAlertType {
			get { return lastAlertType; }
			set { lastAlertType = value; }
		}

		private Decimal temperature;
		public Decimal Temperature {
			get { return temperature; }
			set { temperature = value; }
		}

		private Decimal lowAlertTemp;
		public Decimal LowAlertTemp {
			get { return lowAlertTemp; }
			set { lowAlertTemp = value; }
		}

		private Decimal highAlertTemp;
		public Decimal HighAlertTemp {
			get { return highAlertTemp; }
			set { highAlertTemp = value; }
		}

		/// <summary>
		/// Bit flags; each notification is chosen by its own bit, so several can fire for one
		/// alert.
		/// </summary>
		private AlertNotification notify;
		public AlertNotification Notify {
			get { return notify; }
			set { notify = value; }
		}

		private string sound;
		public string Sound {
			get { return sound; }
			set { sound = value; }
		}

		/// <summary>
		/// Used as both sender and recipient of the alert mail.
		/// </summary>
		private string email;
		public string Email {
			get { return email; }
			set { email = value; }
		}

		private string server;
		public string Server {
			get { return server; }
			set { server = value; }
		}

		/// <summary>
		/// Given to SmtpClient.Port inside the try block, so an invalid port only causes the mail
		/// to be dropped.
		/// </summary>
		private int port;
		public int Port {
			get { return port; }
			set { port = value; }
		}

		private string user;
		public string User {
			get { return user; }
			set { user = value; }
		}

		private string password;
		public string Password {
			get { return password; }
			set { password = value; }
		}

		/// <summary>
		/// When false, the SmtpClient is left with its default credential settings, and User and
		/// Password are ignored.
		/// </summary>
		private Boolean smtpAuthorization;
		public Boolean SmtpAuthorization {
			get { return smtpAuthorization; }
			set { smtpAuthorization = value; }
		}

		/// <summary>
		/// Printed through Math.Abs, so a negative undershoot such as -1.5 appears as 1.5.
		/// </summary>
		private decimal delta;
		public decimal Delta {
			get { return delta; }
			set { delta = value; }
		}

		/// <summary>
		/// With LowAlertTemp 5.0 and MinAlertTemp 3.2, the recovery mail reports a minimum
		/// deviation of 1.8.
		/// </summary>
		private decimal minAlertTemp;
		public decimal MinAlertTemp {
			get { return minAlertTemp; }
			set { minAlertTemp = value; }
		}

		/// <summary>
		/// With HighAlertTemp 30.0 and MaxAlertTemp 31.5, the recovery mail reports a maximum
		/// deviation of 1.5.
		/// </summary>
		private decimal maxAlertTemp;
		public decimal MaxAlertTemp {
			get { return maxAlertTemp; }
			set { maxAlertTemp = value; }
		}

		private System.DateTime maxTemperatureAlertTime;
		public System.DateTime MaxTemperatureAlertTime {
			get { return maxTemperatureAlertTime; }
			set { maxTemperatureAlertTime = value; }
		}

		private System.DateTime minTemperatureAlertTime;
		public System.DateTime MinTemperatureAlertTime {
			get { return minTemperatureAlertTime; }
			set { minTemperatureAlertTime = value; }
		}
	}

	public class AlertHandler
	{
		/// <summary>
		/// Shared by temperature and humidity popups. The constructor flag comes from whichever
		/// kind of alert opens the window.
		/// </summary>
		private AlertMessageBox alertMsgBox;

		public AlertHandler() {
			alertMsgBox = null;
		}
		/// <summary>
		/// Lets a sensor's new reading or logging session send alert e-mails again. A humidity-only
		/// sensor has no temperature alerts.
		/// </summary>
		public static void ResetEmailAlert(TemperatureAlerts temperature, DirecTemp.Model.HumidityAlerts humidity) {
			// Temperature may be null, but humidity is dereferenced unchecked and must be
			// non-null.
			if (temperature != null)
				temperature.ResetEmailAlert();
			humidity.ResetEmailAlert();
		}
		public void SoundAlert(TemperatureAlertEventArgs args) {
			// A new player per call; Play returns without waiting for the sound, so overlapping
			// alerts can start while another plays.
			System.Media.SoundPlayer 	player = new System.Media.SoundPlayer();
			player.SoundLocation = args.Sound;
			player.Play();
		}
		public void SoundAlert(DirecTemp.Model.HumidityAlertEventArgs args) {
			System.Media.SoundPlayer 	player = new System.Media.SoundPlayer();
			player.SoundLocation = args.Sound;
			player.Play();
		}
		public void PopupAlert(TemperatureAlertEventArgs args) {
			string msg;
			// Any Type other than LowAlert, including NormalAlert, is worded as High. Example:
			// alias P1, LowAlert, 4.25, Delta -1.5 gives "[P1] Low temperature alert 4.25 C
			// degrees at … (undertemp  1.5 C)". The format ###.0# prints 0.5 as ".5".
			msg = String.Format("[" + args.Alias + "] "+
				(args.Type == AlertType.LowAlert ? "Low " : "High ") +
				"temperature alert {0:###.0#} C degrees at {1:HH:mm:ss} {2:MM/dd/yyyy} ({3} {4:##0.0#} C)\n",
					args.Temperature, args.When, args.When,
					(args.Type == AlertType.LowAlert ? "undertemp " : "overtemp "), Math.Abs (args.Delta));

			// Lazily reopens the window; the FormClosed hook clears the field so a closed form is
			// never reused.
			if (alertMsgBox == null) {
				alertMsgBox = new AlertMessageBox (false);
				alertMsgBox.FormClosed += alertMsgBox_FormClosed;
			}
			// The color is set before the text is inserted so that only the new line takes it:
			// blue for low, red otherwise.
			if (args.Type == AlertType.LowAlert) {
				alertMsgBox.rtMessages.SelectionColor = System.Drawing.Color.Blue;
			} else {
				alertMsgBox.rtMessages.SelectionColor = System.Drawing.Color.Red;
			}
			// Replaces the current selection with itself plus msg; with nothing selected, this
			// inserts the line at the caret.
			alertMsgBox.rtMessages.SelectedText += msg;
			// Modeless show; calling it on an already visible window leaves it open with the new
			// line added.
			alertMsgBox.Show ();
		}

		/// <summary>
		/// Mirrors the temperature popup using Humidity and % RH, and passes true instead of false
		/// when it creates the window.
		/// </summary>
		public void PopupAlert(DirecTemp.Model.HumidityAlertEventArgs args) {
			string msg;
			msg = String.Format("[" + args.Alias + "] "+
				(args.Type == AlertType.LowAlert ? "Low " : "High ") +
				"humidity alert {0:###.0#} % RH at {1:HH:mm:ss} {2:MM/dd/yyyy} ({3} {4:##0.0#} % RH)\n",
					args.Humidity, args.When, args.When,
					(args.Type == AlertType.LowAlert ? "underhumidity " : "overhumidity "), Math.Abs (args.Delta));

			if (alertMsgBox == null) {
				alertMsgBox = new AlertMessageBox (true);
				alertMsgBox.FormClosed += new FormClosedEventHandler (alertMsgBox_FormClosed);
			}
			if (args.Type == AlertType.LowAlert) {
				alertMsgBox.rtMessages.SelectionColor = System.Drawing.Color.Blue;
			} else {
				alertMsgBox.rtMessages.SelectionColor = System.Drawing.Color.Red;
			}
			alertMsgBox.rtMessages.SelectedText += msg;
			alertMsgBox.Show ();
		}

		public void EmailAlert(TemperatureAlertEventArgs args) {
			string subject = "";
			String email = "Alert from probe ["+ args.Alias + "]\n";
			// A Type matching none of the cases leaves the subject empty and the body as just the
			// header line, yet the mail is still sent.
			switch (args.Type) {
			case AlertType.LowAlert:
				subject = String.Format("Temperature Alert ({0})","Low");
				email += string.Format("Low temperature alert {0:###.0#} C degrees at {1:HH:mm:ss} {2:MM/dd/yyyy} ({3} {4:##0.0#} C)",
						args.Temperature, args.When, args.When,
						(args.Type == AlertType.LowAlert ? "undertemp " : "overtemp "), Math.Abs (args.Delta));
				break;
			case AlertType.HighAlert:
				subject = String.Format("Temperature Alert ({0})","High");
				email += string.Format("High temperature alert {0:###.0#} C degrees at {1:HH:mm:ss} {2:MM/dd/yyyy} ({3} {4:##0.0#} C)",
					args.Temperature, args.When, args.When,
					(args.Type == AlertType.LowAlert ? "undertemp " : "overtemp "), Math.Abs (args.Delta));
				break;
			case AlertType.NormalAlert:
				subject = String.Format("Temperature Alert ({0})","Normal");
				email += String.Format("Temperature ({0:###.0#} C) at {1:HH:mm:ss} {2:MM/dd/yyyy} now",args.Temperature,args.When,args.When);
				// Recovery example: LastAlertType HighAlert, HighAlertTemp 30.0 and MaxAlertTemp
				// 31.5 append "below high setpoint of 30.0." and "Maximum deviation 1.5 C degrees
				// at …".
				if (args.LastAlertType == AlertType.HighAlert) {
					email += String.Format (" below high setpoint of {0:###.0#}.",args.HighAlertTemp);
					email += String.Format ("\nMaximum deviation {0:###.0#} C degrees at {1:HH:mm:ss} {2:MM/dd/yyyy}",
						args.MaxAlertTemp - args.HighAlertTemp, args.MaxTemperatureAlertTime, args.MaxTemperatureAlertTime);
				} else {
					email += String.Format (" above low setpoint of {0:###.0#}.",args.LowAlertTemp);
					email += String.Format ("\nMinimum deviation {0:###.0#} C degrees at {1:HH:mm:ss} {2:MM/dd/yyyy}",
						args.LowAlertTemp - args.MinAlertTemp, args.MinTemperatureAlertTime, args.MinTemperatureAlertTime);
				}
				break;
			}
			try {
				// Create a message and set up the recipients.
				SmtpClient client = new SmtpClient();
				client.Host = args.Server;
				client.Port = args.Port;
				if (args.SmtpAuthorization) {
					System.Net.NetworkCredential credentials = new System.Net.NetworkCredential (args.User, args.Password);
					client.UseDefaultCredentials = false;
					client.Credentials = credentials;
				}
				// Sends from and to the same address, using the subject and body built above.
				client.Send (args.Email, args.Email, subject, email);
			} catch (Exception) {
				// A mail that cannot be sent is dropped.
			}
		}
		/// <summary>
		/// Same structure as the temperature mail, using the humidity setpoints, extremes and times
		/// with % RH units.
		/// </summary>
		public void EmailAlert(DirecTemp.Model.HumidityAlertEventArgs args) {
			string subject = "";
			String email = "Alert from probe ["+ args.Alias + "]\n";
			switch (args.Type) {
			case AlertType.LowAlert:
				subject = String.Format("Humidity Alert ({0})","Low");
				email += string.Format("Low Humidity alert {0:###.0#} % RH at {1:HH:mm:ss} {2:MM/dd/yyyy} ({3} {4:##0.0#} % RH)",
					args.Humidity, args.When, args.When,
					(args.Type == AlertType.LowAlert ? "underhumidity " : "overhumidity "), Math.Abs (args.Delta));
				break;
			case AlertType.HighAlert:
				subject = String.Format("Humidity Alert ({0})","High");
				email += string.Format("High Humidity alert {0:###.0#} % RH at {1:HH:mm:ss} {2:MM/dd/yyyy} ({3} {4:##0.0#} % RH)",
					args.Humidity, args.When, args.When,
					(args.Type == AlertType.LowAlert ? "underhumidity " : "overhumidity "), Math.Abs (args.Delta));
				break;
			case AlertType.NormalAlert:
				subject = String.Format("Humidity Alert ({0})","Normal");
				email += String.Format("Humidity ({0:###.0#} % RH) at {1:HH:mm:ss} {2:MM/dd/yyyy} now",args.Humidity,args.When,args.When);
				if (args.LastAlertType == AlertType.HighAlert) {
					email += String.Format (" below high setpoint of {0:###.0#}.",args.HighAlertHumidity);
					email += String.Format ("\nMaximum deviation {0:###.0#} % RH at {1:HH:mm:ss} {2:MM/dd/yyyy}",
						args.MaxAlertHumidity - args.HighAlertHumidity, args.MaxHumidityAlertTime, args.MaxHumidityAlertTime);
				} else {
					email += String.Format (" above low setpoint of {0:###.0#}.",args.LowAlertHumidity);
					email += String.Format ("\nMinimum deviation {0:###.0#} % RH at {1:HH:mm:ss} {2:MM/dd/yyyy}",
						args.LowAlertHumidity - args.MinAlertHumidity, args.MinHumidityAlertTime, args.MinHumidityAlertTime);
				}
				break;
			}
			try {
				// Create a message and set up the recipients.
				SmtpClient client = new SmtpClient();
				client.Host = args.Server;
				client.Port = args.Port;
				if (args.SmtpAuthorization) {
					System.Net.NetworkCredential credentials = new System.Net.NetworkCredential (args.User, args.Password);
					client.UseDefaultCredentials = false;
					client.Credentials = credentials;
				}
				client.Send (args.Email, args.Email, subject, email);
			} catch (Exception) {
				// A mail that cannot be sent is dropped.
			}
		}
		/// <summary>
		/// Event handler entry point. For example, Notify = SoundAlert | EmailAlert plays the sound
		/// and then mails, with no popup. Because e-mail comes last, the blocking send does not
		/// delay the sound or the popup.
		/// </summary>
		public void HandleTemperatureAlert(object sender, TemperatureAlertEventArgs args) {
			if ((args.Notify & AlertNotification.SoundAlert) == AlertNotification.SoundAlert) {
				SoundAlert(args);
			}
			if ((args.Notify & AlertNotification.PopupAlert) == AlertNotification.PopupAlert) {
				PopupAlert(args);
			}
			if ((args.Notify & AlertNotification.EmailAlert) == AlertNotification.EmailAlert) {
				EmailAlert(args);
			}
		}
		/// <summary>
		/// Humidity counterpart, using the same flag tests and the same order.
		/// </summary>
		public void HandleHumidityAlert(object sender, DirecTemp.Model.HumidityAlertEventArgs args) {
			if ((args.Notify & AlertNotification.SoundAlert) == AlertNotification.SoundAlert) {
				SoundAlert(args);
			}
			if ((args.Notify & AlertNotification.PopupAlert) == AlertNotification.PopupAlert) {
				PopupAlert(args);
			}
			if ((args.Notify & AlertNotification.EmailAlert) == AlertNotification.EmailAlert) {
				EmailAlert(args);
			}
		}
		/// <summary>
		/// Clearing the field makes the next PopupAlert build a fresh window instead of showing a
		/// disposed one.
		/// </summary>
		public void alertMsgBox_FormClosed(object sender, EventArgs args) {
			alertMsgBox = null;
		}
	}
}
