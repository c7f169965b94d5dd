#region Using directives

using System;
using System.Collections.Generic;
using System.Windows.Forms;

using DirecTemp.Model;

#endregion

namespace DirecTemp
{
    /// <summary>
    /// List for Temperature alerts
    /// </summary>
    public class TemperatureAlerts
    {
        #region Members

        private string serialNumber;
        private string alias;

        private decimal lowAlertTemperature;
        private bool lowAlertSound;
        private bool lowAlertPopup;
        private bool lowAlertEmail;

        private decimal highAlertTemperature;
        private bool highAlertSound;
        private bool highAlertPopup;
        private bool highAlertEmail;

        private string wavFile;
        private string email;

        /// <summary>
        /// Kept per instance, that is, per sensor. It records the type of the last alert that
        /// sent, or would send, an e-mail.
        /// </summary>
        private AlertType lastEmailAlert = AlertType.Invalid;

        /// <summary>
        /// Start values that any real reading replaces: MinValue for the maximum and MaxValue for
        /// the minimum. Test resets them to these values when temperatures return to normal.
        /// </summary>
        private decimal maxAlertTemperature = decimal.MinValue;
        private decimal minAlertTemperature = decimal.MaxValue;

        /// <summary>
        /// Per sensor like the extremes above. They keep the time of the most extreme reading
        /// since the last return to normal.
        /// </summary>
        private DateTime maxAlertTemperatureTime;
        private DateTime minAlertTemperatureTime;

        private string smtpServer;
        private string smtpPort;
        private string smtpUser;
        private string smtpPassword;
        private bool smtpAuthorization;

        #endregion

        #region Properties

        public string SerialNumber
        {
            get { return serialNumber; }
            set { serialNumber = value; }
        }

        public string Alias
        {
            get { return alias; }
            set { alias = value; }
        }

        public decimal LowAlertTemperature
        {
            get { return lowAlertTemperature; }
            set { lowAlertTemperature = value; }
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

        public decimal HighAlertTemperature
        {
            get { return highAlertTemperature; }
            set { highAlertTemperature = value; }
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

        public string WavFile
        {
            get { return wavFile; }
            set { wavFile = value; }
        }

        public string Email
        {
            get { return email; }
            set { email = value; }
        }

        public string SmtpServer
        {
            get { return smtpServer; }
            set { smtpServer = value; }
        }

        public string SmtpPort
        {
            get { return smtpPort; }
            set { smtpPort = value; }
        }

        public string SmtpUser
        {
            get { return smtpUser; }
            set { smtpUser = value; }
        }

        public string SmtpPassword
        {
            get { return smtpPassword; }
            set { smtpPassword = value; }
        }

        public bool SmtpAuthorization
        {
            get { return smtpAuthorization; }
            set { smtpAuthorization = value; }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Construst a new TemperatureAlerts
        /// </summary>
        /// <param name="sn"></param>
        public TemperatureAlerts(string sn)
        {
            serialNumber = sn;
            lowAlertSound = false;
            lowAlertPopup = false;
            lowAlertEmail = false;
            // The defaults are a 0.0 low limit and a 100.0 high limit, with every notification
            // off, so IsAlertOn is false until a flag is set.
            lowAlertTemperature = 0.0M;

            highAlertSound = false;
            highAlertPopup = false;
            highAlertEmail = false;
            highAlertTemperature = 100.0M;

            wavFile = @"C:\windows\media\ding.wav";
            email = "";

            smtpAuthorization = false;
            smtpServer = "localhost";
            smtpUser = "";
            smtpPassword = "";
            smtpPort = "25";
        }

        #endregion

        #region Methods

        #region Public

        /// <summary>
        /// Clears this sensor's e-mail state, so its next alert sends an e-mail again.
        /// </summary>
        public void ResetEmailAlert()
        {
            lastEmailAlert = AlertType.Invalid;
        }

        /// <summary>
        /// Write the Alert to Registry
        /// </summary>
        public void WriteRegistry()
        {
            EVNEZORegistry reg = new EVNEZORegistry();
            // Values are stored under "<serial>\Alerts". Limits are written with one decimal
            // place, so 21.25 is stored as "21.3". The number format follows the current culture,
            // and so does Convert.ToDecimal when reading back.
            string subKey = serialNumber + @"\Alerts";

            //
            // Low Alerts 
            //
            reg.SetDeviceKeyValue(subKey, "lowAlertTemp", lowAlertTemperature.ToString("0.0"));
            reg.SetDeviceKeyValue(subKey, "lowAlertSound", lowAlertSound.ToString());
            reg.SetDeviceKeyValue(subKey, "lowAlertPopup", lowAlertPopup.ToString());
            reg.SetDeviceKeyValue(subKey, "lowAlertEmail", lowAlertEmail.ToString());
            
            //
            // High Alerts 
            //
            reg.SetDeviceKeyValue(subKey, "highAlertTemp", highAlertTemperature.ToString("0.0"));
            reg.SetDeviceKeyValue(subKey, "highAlertSound", highAlertSound.ToString());
            reg.SetDeviceKeyValue(subKey, "highAlertPopup", highAlertPopup.ToString());
            reg.SetDeviceKeyValue(subKey, "highAlertEmail", highAlertEmail.ToString()); 
            
            reg.SetDeviceKeyValue(subKey, "wavFile", wavFile);
            reg.SetDeviceKeyValue(subKey, "email", email);

            //
            // SMTP
            //
            reg.SetDeviceKeyValue(subKey, "smtp", smtpServer);
            reg.SetDeviceKeyValue(subKey, "port", SmtpPort);
            reg.SetDeviceKeyValue(subKey, "user", smtpUser);
            // The password is stored encrypted, and GetRegistry decrypts it with the matching
            // call.
            reg.SetDeviceKeyValue(subKey, "pwd", CEncryption.Encrypt(smtpPassword));
            reg.SetDeviceKeyValue(subKey, "authorization", smtpAuthorization.ToString());
     
        }

        /// <summary>
        /// Get and Load the Alert from Registry
        /// </summary>
        public void GetRegistry()
        {
            EVNEZORegistry reg = new EVNEZORegistry();
            string subKey = serialNumber + @"\Alerts";

            //
            // Low Alerts 
            //
            lowAlertTemperature = Convert.ToDecimal(reg.GetDeviceKeyValue(subKey, "lowAlertTemp"));
            // bool.ToString writes "True"/"False", which Convert.ToBoolean reads back. A missing
            // (null) value reads as false, and a missing limit reads as 0.
            lowAlertSound = Convert.ToBoolean(reg.GetDeviceKeyValue(subKey, "lowAlertSound"));
            lowAlertPopup = Convert.ToBoolean(reg.GetDeviceKeyValue(subKey, "lowAlertPopup"));
            lowAlertEmail = Convert.ToBoolean(reg.GetDeviceKeyValue(subKey, "lowAlertEmail"));

            //
            // High Alerts 
            //
            highAlertTemperature = Convert.ToDecimal(reg.GetDeviceKeyValue(subKey, "highAlertTemp"));
            highAlertSound = Convert.ToBoolean(reg.GetDeviceKeyValue(subKey, "highAlertSound"));
            highAlertPopup = Convert.ToBoolean(reg.GetDeviceKeyValue(subKey, "highAlertPopup"));
            highAlertEmail = Convert.ToBoolean(reg.GetDeviceKeyValue(subKey, "highAlertEmail"));
            
            wavFile = reg.GetDeviceKeyValue(subKey, "wavFile");
            email = reg.GetDeviceKeyValue(subKey, "email");

            //
            // SMTP
            //
            smtpServer = reg.GetDeviceKeyValue(subKey, "smtp");
            smtpPort = reg.GetDeviceKeyValue(subKey, "port");
            smtpUser = reg.GetDeviceKeyValue(subKey, "user");
            smtpPassword = CEncryption.Decrypt(reg.GetDeviceKeyValue(subKey, "pwd"));
            smtpAuthorization = Convert.ToBoolean(reg.GetDeviceKeyValue(subKey, "authorization"));
        }

        /// <summary>
        /// Test for High alert temperature
        /// </summary>
        /// <param name="temp"></param>
        /// <returns></returns>
        public bool HighAlert(decimal temp)
        {
            // The comparison is strict, so a reading exactly at the limit is not an alert. With a
            // limit of 100, 100.0 is not high but 100.1 is.
            return (temp > highAlertTemperature);
        }

        /// <summary>
        /// Test for Low alert temperature
        /// </summary>
        /// <param name="temp"></param>
        /// <returns></returns>
        public bool LowAlert(decimal temp)
        {
            return (temp < lowAlertTemperature);
        }

        public AlertType GetAlertType(decimal temp)
        {
            // Low is checked before high. This only matters if the low limit is set above the high
            // limit.
            if (LowAlert(temp) && IsLowAlertOn)
                return AlertType.LowAlert;

            if (HighAlert(temp) && IsHighAlertOn)
                return AlertType.HighAlert;

            if (NormalAlert(temp))
                return AlertType.NormalAlert;

            return AlertType.Invalid;
        }

        /// <summary>
        /// Returns true if temp is low or high alert
        /// </summary>
        /// <param name="temp"></param>
        /// <returns></returns>
        public bool FireAlert(decimal temp)
        {
            // Returns true for a low or high reading with notifications on, and also for a return
            // to normal after such an alert. That lets Test send the recovery notice.
            if (LowAlert(temp) && IsLowAlertOn)
                return true;

            if (HighAlert(temp) && IsHighAlertOn)
                return true;

            if (NormalAlert(temp))
                return true;

            return false;
        }

        /// <summary>
        /// Evaluates if Low Alert notification is on
        /// </summary>
        public bool IsLowAlertOn
        {
            get { return lowAlertSound || lowAlertPopup || lowAlertEmail; }
        }

        /// <summary>
        /// Evaluates if High Alert notification is on
        /// </summary>
        public bool IsHighAlertOn
        {
            get { return highAlertSound || highAlertPopup || highAlertEmail; }
        }

        /// <summary>
        /// Evaluates if either Low or High alert notification is on.
        /// </summary>
        public bool IsAlertOn
        {
            get { return (IsLowAlertOn || IsHighAlertOn); }
        }

        /// <summary>
        /// Resolve if the temp is an Normal Alert temperature
        /// </summary>
        /// <param name="temp"></param>
        /// <returns></returns>
        public bool NormalAlert(decimal temp)
        {
            // The range is inclusive at both ends. A reading counts as a "normal alert" only right
            // after a low or high e-mail state, so recovery is reported once and then
            // lastEmailAlert becomes NormalAlert.
            if (temp >= lowAlertTemperature && temp <= highAlertTemperature)
            {
                if (( lastEmailAlert == AlertType.LowAlert) || 
                    ( lastEmailAlert == AlertType.HighAlert))
                return true;
            }

            return false;
        }

        /// <summary>
        /// Test the the temperature reading for a task(s) to perform and event
        /// fire is raised
        /// </summary>
        /// <param name="?"></param>
        public AlertType Test(decimal temp, DateTime when)
        {
            AlertType retVal = AlertType.Invalid;

            // Nothing is raised, and the alert state is untouched, unless at least one
            // notification flag is set and the reading needs action.
            if (IsAlertOn && FireAlert(temp))
            {
                TemperatureAlertEventArgs args = new TemperatureAlertEventArgs();

                args.LastAlertType = lastEmailAlert;
                args.Type = GetAlertType(temp);

                if (args.Type == AlertType.LowAlert)
                {
                    // here we set the Notify to the type of notification enqueued
                    // in this case a low alert
                    args.Notify = LowNotify;
                    retVal = AlertType.LowAlert;

                    // The condition holds only when temp is below the current minimum. For
                    // example, minimum -3, then temp = -5 records -5 and its time, while temp = -2
                    // changes nothing.
                    if (minAlertTemperature > Math.Min(temp, minAlertTemperature))
                    {
                        minAlertTemperature = Math.Min(temp, minAlertTemperature);
                        minAlertTemperatureTime = when;
                    }

                    // Only the first reading of a run of low alerts keeps the e-mail flag. Later
                    // low readings still sound and pop up, but send no e-mail until the state
                    // changes to high or normal.
                    if ((args.Notify & AlertNotification.EmailAlert) == AlertNotification.EmailAlert)
                    {
                        if (lastEmailAlert == AlertType.LowAlert)
                            args.Notify &= ~AlertNotification.EmailAlert;
                        else
                            lastEmailAlert = AlertType.LowAlert;
                    }
                    
                }
                else if (args.Type == AlertType.HighAlert)
                {
                    // here we set the Notify to the type of notification enqueued
                    // in this case a high temperature alert
                    args.Notify = HighNotify;
                    retVal = AlertType.HighAlert;

                    if (maxAlertTemperature < Math.Max(temp, maxAlertTemperature))
                    {
                        maxAlertTemperature = Math.Max(temp, maxAlertTemperature);
                        maxAlertTemperatureTime = when;
                    }

                    // Same rule for high alerts: after e-mails at 101 and then 102 in a row, only
                    // the 101 reading carries the e-mail flag.
                    if ((args.Notify & AlertNotification.EmailAlert) == AlertNotification.EmailAlert)
                    {
                        if (lastEmailAlert == AlertType.HighAlert)
                            args.Notify &= ~AlertNotification.EmailAlert;
                        else
                            lastEmailAlert = AlertType.HighAlert;
                    }

                }
                else if (args.Type == AlertType.NormalAlert)
                {
                    // The recovery notice always asks only for e-mail, whatever the high and low
                    // e-mail flags are. It reports the extremes seen, then resets them for the
                    // next excursion.
                    lastEmailAlert = AlertType.NormalAlert;
                    args.Notify = AlertNotification.EmailAlert;

                    args.MaxAlertTemp = maxAlertTemperature;
                    args.MinAlertTemp = minAlertTemperature;

                    maxAlertTemperature = decimal.MinValue;
                    minAlertTemperature = decimal.MaxValue;
                    
                }
                else 
                {
                    lastEmailAlert = AlertType.Invalid; 
                }

                args.LowAlertTemp = lowAlertTemperature;
                args.HighAlertTemp = highAlertTemperature;

                args.When = when;
                args.Temperature = temp;

                // Low: temp minus the low limit, negative when below (limit 0, temp -2.5 gives
                // -2.5). Otherwise: the high limit minus temp, negative when above (limit 100,
                // temp 103 gives -3). For a normal reading of 50 this gives 50.
                if (args.Type == AlertType.LowAlert)
                    args.Delta = temp - lowAlertTemperature;
                else
                    args.Delta = highAlertTemperature - temp;


                args.Alias = alias;
                // These times are not cleared on recovery, so they may belong to an earlier
                // excursion.
                args.MaxTemperatureAlertTime = maxAlertTemperatureTime;
                args.MinTemperatureAlertTime = minAlertTemperatureTime;

                args.Sound = wavFile;
                args.Email = email;

                args.SmtpAuthorization = smtpAuthorization;
                args.Server = SmtpServer;
                // A port that is empty or not numeric is taken as 25, as the alert dialog shows it.
                int port;
                args.Port = int.TryParse(smtpPort, out port) ? port : 25;
                args.User = smtpUser;
                args.Password = smtpPassword;
                
                // raise the execute test event
                raiseAlertEvent(args);
            }
            return retVal;
        }

        #region Eval Notify
        /// <summary>
        /// Evaluate the low notification options
        /// </summary>
        public AlertNotification LowNotify
        {
            get
            {
                AlertNotification retVal = AlertNotification.None;

                // The literal 0 converts implicitly to the enum, so a cleared flag adds nothing to
                // the result.
                retVal |= (lowAlertSound ? AlertNotification.SoundAlert : 0);
                retVal |= (lowAlertPopup ? AlertNotification.PopupAlert : 0);
                retVal |= (lowAlertEmail ? AlertNotification.EmailAlert : 0);

                return retVal;
            }
        }

        /// <summary>
        /// Evaluates the High notification options
        /// </summary>
        public AlertNotification HighNotify
        {
            get
            {
                AlertNotification retVal = AlertNotification.None;

                retVal |= (highAlertSound ? AlertNotification.SoundAlert : 0);
                retVal |= (highAlertPopup ? AlertNotification.PopupAlert : 0);
                retVal |= (highAlertEmail ? AlertNotification.EmailAlert : 0);

                return retVal;
            }
        }

        #endregion

        /// <summary>
        /// Event Handler for a temperature alert test that has been raised
        /// </summary>
        public event EventHandler<TemperatureAlertEventArgs> alertEvent;

        /// <summary>
        /// raises the  event alertEvent
        /// </summary>
        /// <param name="args"></param>
        public void raiseAlertEvent(TemperatureAlertEventArgs args)
        {
            // Handlers run synchronously on the caller's thread before Test returns.
            if (alertEvent != null)
                alertEvent(this, args);
        }
        #endregion

        #endregion
    }
}
