/*
 * Starts the application. In debug builds it first writes a mock log, then exits if a named mutex
 * shows another instance running. It sets en-US culture and hooks UI-thread and domain-wide
 * exception handlers that log to the Windows event log and show the error. Then it runs the main
 * form.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using System.Globalization;

namespace DirecTemp
{
	/// <summary>
	/// Summary description for Program.
	/// </summary>
	internal static class Program
	{
		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main()
		{
			if (DirecTemp.Model.AppSettings.IsDebug)
			{
				// 1000 points, 310 ms apart, walking from 50 within a 0..100 spread.
				DirecTemp.Model.MockLogFile.Generate(new TimeSpan(0, 0, 0, 0, 310), 1000, 0, 100);
			}

			bool NewInstance;
			Mutex mutex = new Mutex(true, "DirecTemp", out NewInstance);
			if (!NewInstance) 
			{
				MessageBox.Show("Only one instance of DirecTemp can be run at a time.");
				return;
			}

            // Culture information
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
            Thread.CurrentThread.CurrentUICulture = new CultureInfo("en-US");
			
			// Setting process properties
			Thread.CurrentThread.Name = "MainThread";
			Application.ThreadException += new ThreadExceptionEventHandler(OnThreadException);
			AppDomain.CurrentDomain.UnhandledException
				+=new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);

			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);
			Application.Run(new DirecTempApp());

			// Keeps the mutex reachable until Run returns, so it is not collected and released
			// while the app runs.
			GC.KeepAlive(mutex);
		}

		private static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
		{
			LogException(e.ExceptionObject.ToString());
			MessageBox.Show("Exception: " + e.ExceptionObject + "\n Exception logged to event viewer."); 
		}

		private static void OnThreadException(object sender, ThreadExceptionEventArgs t)
		{
			LogException(t.Exception.ToString());
			MessageBox.Show("Exception: " + t.Exception + "\n Exception logged to event viewer.");
		}
		
		public static void LogException(string errDesc)
		{
			System.Diagnostics.EventLog el = new System.Diagnostics.EventLog();
			// Creates the source only when it is missing, before WriteEntry needs it.
			if (!System.Diagnostics.EventLog.SourceExists("Application"))
			{
				System.Diagnostics.EventLog.CreateEventSource("Application", "Application");
			}
			el.Source = "Application";
			el.WriteEntry(errDesc, System.Diagnostics.EventLogEntryType.Error);
		}
	}
}
