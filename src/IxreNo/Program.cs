/*
 * Entry point. It allows only one running instance by means of a named mutex, switches the proxy
 * to PAC mode, loads rescue data and records the app version. It then runs an application context
 * with either the connect form or the login form, depending on the saved logged-in flag. The exit
 * handler hides the notify icon, puts the controller back in PAC mode and stops it.
 */
using System;
using System.Windows.Forms;
using System.Threading;
using Shadowsocks.Controller;

namespace IxreNo
{
    public class Program
    {
        public static CurrentAppContext myApplicationContext;

        [STAThread]
        static void Main()
        {
            // Create/use a mutex to detect multiple instances; it is named by this program's own
            // Program type, so other programs don't share it.
            using (Mutex mutex = new Mutex(false, typeof(Program).GUID.ToString()))
            {
                bool hasHandle = false;
                try
                {
                    // if another instance is already running, exit this new instance
                    try
                    {
                        // A zero timeout returns at once; false means another process holds the
                        // mutex.
                        hasHandle = mutex.WaitOne(0, false);
                        if (!hasHandle)
                        {
                            MessageBox.Show(GlobalStrings.MultipleInstancesMessage, GlobalStrings.MultipleInstances);
                            return;
                        }
                    }
                    catch (AbandonedMutexException)
                    {
                        // A previous instance ended without releasing the mutex; this process now
                        // owns it and carries on as the only instance.
                        hasHandle = true;
                    }

                    // Need to call this FIRST before other shadowsocks/RNC related class.
                    NetworkClient nc = NetworkClient.FenrelorAPIClient;

                    // The controller and Globals.CurrentMode are set together so they agree on the
                    // starting mode.
                    Globals.controller.ToggleMode(ProxyMode.Pac);
                    Globals.CurrentMode = ProxyMode.Pac;

                    Application.EnableVisualStyles();
                    Application.SetCompatibleTextRenderingDefault(false);
                    Application.ApplicationExit += new EventHandler(Application_ApplicationExit);

                    // The handler is attached only while LoadRescue runs, so any event raised
                    // after it returns does not reach OnRescueLoaded.
                    nc.RescueLoaded += OnRescueLoaded;
                    nc.LoadRescue();
                    nc.RescueLoaded -= OnRescueLoaded;

                    checkVersion();

                    if (Properties.Settings.Default.IsLoggedIn)
                    {
                        // If the refresh reports Failed, OnAuthRefreshed clears the saved flag,
                        // but the ConnectForm below is still created whatever the result.
                        nc.AuthRefreshed += OnAuthRefreshed;
                        nc.RefreshAuth(false);
                        nc.AuthRefreshed -= OnAuthRefreshed;

                        if (myApplicationContext != null)
                        {
                            myApplicationContext = null;
                        }
                        myApplicationContext = new CurrentAppContext(new ConnectForm());
                        Application.Run(myApplicationContext);
                    }
                    else
                    {
                        if (myApplicationContext != null)
                        {
                            myApplicationContext = null;
                        }
                        myApplicationContext = new CurrentAppContext(new LogInForm());
                        Application.Run(myApplicationContext);
                    }
                }
                finally
                {
                    // Only the owning thread may release a mutex; releasing without ownership
                    // throws.
                    if (hasHandle)
                    {
                        mutex.ReleaseMutex();
                    }
                }
            }
        }

        static void OnAuthRefreshed(object sender, AuthRefreshArgs e)
        {
            // Saving IsLoggedIn as false makes the next start open the login form; results other
            // than Failed are ignored.
            if (e.Result == AuthRefreshResult.Failed)
            {
                Properties.Settings.Default.IsLoggedIn = false;
                Properties.Settings.Default.Save();
                MessageBox.Show(GlobalStrings.FailedLoadUser, GlobalStrings.Wrong, MessageBoxButtons.OK);
                new CurrentAppContext().CurrentContext.SetAndShowForm(new LogInForm());
            }
        }

        private static void Application_ApplicationExit(object sender, EventArgs e)
        {
            // Assumes myApplicationContext was set, which happens before either Application.Run
            // call.
            myApplicationContext.notifyIcon.Visible = false;
            NetworkClient.FenrelorAPIClient.RescueLoaded -= OnRescueLoaded;

            if (Globals.controller != null)
            {
                Globals.controller.ToggleMode(ProxyMode.Pac);
                Globals.controller.Stop();
                Globals.controller = null;
            }
        }

        private static void OnRescueLoaded(object source, AuthEventArgs e)
        {
        }

        static void checkVersion()
        {
            Version storedVersion = new Version(Properties.Settings.Default.Version);
            Version currentVersion = Globals.GetVersion();

            if (currentVersion.CompareTo(storedVersion) > 0)
            {
                Properties.Settings.Default.Version = currentVersion.ToString();
                Properties.Settings.Default.Save();
            }
        }
    }
}
