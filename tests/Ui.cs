using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;

// The tests share one window thread, the registry and the device stand-in: they run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace DirecTemp.Tests
{
    /// <summary>
    /// Runs the tests' window code on one thread, pumps its messages while waiting, and answers
    /// modal dialogs from a timer.
    /// </summary>
    public static class Ui
    {
        private static readonly BlockingCollection<Action> Work = new BlockingCollection<Action>();
        /// <summary>
        /// The device tabs' poll timers outlive their window; they are stopped after each test so
        /// that they don't read the next test's sensors.
        /// </summary>
        private static readonly List<System.Timers.Timer> Polling = new List<System.Timers.Timer>();

        static Ui()
        {
            // The tabs write their temporary read files to the working folder.
            Environment.CurrentDirectory = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "DirecTemp.Tests." + Guid.NewGuid().ToString("N"))).FullName;
            Thread thread = new Thread(() => { foreach (Action action in Work.GetConsumingEnumerable()) action(); });
            thread.IsBackground = true;
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
        }

        public static void Run(Action test)
        {
            Exception error = null;
            using (ManualResetEventSlim done = new ManualResetEventSlim())
            {
                Work.Add(() =>
                {
                    try { test(); }
                    catch (Exception e) { error = e; }
                    finally
                    {
                        foreach (System.Timers.Timer timer in Polling)
                            timer.Dispose();
                        Polling.Clear();
                        foreach (Form form in Application.OpenForms.Cast<Form>().ToArray())
                            form.Dispose();
                        done.Set();
                    }
                });
                done.Wait();
            }
            if (error != null)
                throw new Exception(error.Message, error);
        }

        private static void FindPolling(Control control)
        {
            FieldInfo timer = control.GetType().GetField("timer", BindingFlags.Instance | BindingFlags.NonPublic);
            if (timer != null && timer.GetValue(control) is System.Timers.Timer)
                Polling.Add((System.Timers.Timer)timer.GetValue(control));
            foreach (Control child in control.Controls)
                FindPolling(child);
        }

        public static void WaitFor(Func<bool> condition, int milliseconds = 10000)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!condition())
            {
                if (watch.ElapsedMilliseconds > milliseconds)
                    throw new TimeoutException("condition not met");
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        /// <summary>
        /// Answers the next modal dialog of type T: answer fills it, then it closes with OK
        /// (or the given result) by its button.
        /// </summary>
        public static void Answer<T>(Action<T> answer, DialogResult result = DialogResult.OK) where T : Form
        {
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
            timer.Interval = 50;
            timer.Tick += delegate
            {
                T dialog = Application.OpenForms.OfType<T>().FirstOrDefault();
                if (dialog == null || !dialog.Visible)
                    return;
                timer.Dispose();
                answer(dialog);
                (result == DialogResult.OK ? dialog.AcceptButton : dialog.CancelButton).PerformClick();
            };
            timer.Start();
        }

        /// <summary>
        /// Answers the next file dialog with a path, as a user typing the name and pressing
        /// Open or Save; with no path, as a user pressing Cancel.
        /// </summary>
        public static void AnswerFile(string path)
        {
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
            timer.Interval = 50;
            timer.Tick += delegate
            {
                Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && f.GetType().Name == "DialogForm");
                if (dialog == null)
                    return;
                timer.Dispose();
                if (path == null)
                {
                    dialog.Controls.OfType<Button>().Single(b => b.Text == "Cancel").PerformClick();
                    return;
                }
                dialog.Controls.OfType<ComboBox>().Single(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = path;
                dialog.Controls.OfType<Button>().Single(b => b.Text == "Save" || b.Text == "Open").PerformClick();
            };
            timer.Start();
        }

        /// <summary>
        /// Selects the tab of the sensor named name and returns the sensor's control.
        /// </summary>
        public static T SelectTab<T>(DirecTempApp app, string name) where T : Control
        {
            TabControl tabs = Find<TabControl>(app, "tabControl");
            tabs.SelectedTab = tabs.TabPages.Cast<TabPage>().Single(p => p.Text == name);
            Application.DoEvents();
            return Find<T>(app, name);
        }

        public static T Find<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true).Single();
        }

        /// <summary>
        /// Starts the main window on the test sensors with an empty registry.
        /// </summary>
        public static DirecTempApp StartApp()
        {
            ClearRegistry();
            return ShowApp();
        }

        public static void ClearRegistry()
        {
            Registry.CurrentUser.DeleteSubKeyTree(@"Software\EVNEZO\DirecTemp", false);
        }

        /// <summary>
        /// A new file name in the working folder.
        /// </summary>
        public static string NewFile(string extension = ".csv")
        {
            return Path.Combine(Environment.CurrentDirectory, Guid.NewGuid().ToString("N") + extension);
        }

        /// <summary>
        /// Closes the main window and starts it again, keeping the registry.
        /// </summary>
        public static DirecTempApp Restart(DirecTempApp app)
        {
            foreach (System.Timers.Timer timer in Polling)
                timer.Stop();
            app.Close();
            return ShowApp();
        }

        /// <summary>
        /// Starts the main window, keeping the registry.
        /// </summary>
        public static DirecTempApp ShowApp()
        {
            Environment.SetEnvironmentVariable("MCHID_DEVICES", Path.Combine(Folder, "devices.txt"));
            DirecTempApp app = new DirecTempApp();
            app.Show();
            Application.DoEvents();
            FindPolling(app);
            return app;
        }

        public static string Folder
        {
            get { return Path.GetDirectoryName(typeof(Ui).Assembly.Location); }
        }
    }
}
