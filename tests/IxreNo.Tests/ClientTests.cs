/*
 * Runs the IxreNo client against the local API server that StandIn starts, with one server shared
 * by the whole class through ServiceFixture. The fixture writes a rescue record whose secret host
 * is that server and loads it once, so the client's API address points there before any test runs.
 * Each test's constructor then resets Settings, so sign-in state, version and stored token from an
 * earlier test do not carry over. Tests that need a session call LogIn first, and any call that
 * may open a modal form goes through CaptionOfMessageBox. Parallel runs are switched off because
 * the tests share the static client, Globals and Settings.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using IxreNo.Models;
using IxreNo.Properties;
using Shadowsocks.Controller;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace IxreNo.Tests
{
    /// <summary>
    /// Points the program at the API stand-in the way a run does: through a saved rescue record
    /// whose secret host is the stand-in.
    /// </summary>
    public sealed class ServiceFixture : IDisposable
    {
        public readonly StandIn StandIn = new StandIn();

        public ServiceFixture()
        {
            // The domain written here is not the one the tests end up using: LoadRescue reads the
            // rescue from the secret host, and that answer names the server itself as API domain
            // and website.
            WriteRescueRecord(StandIn.BaseUrl, "http://127.0.0.1:9/");
            NetworkClient.FenrelorAPIClient.LoadRescue();
        }

        public static void WriteRescueRecord(string secret, string domain)
        {
            // The JSON is built by concatenation, so secret and domain must not hold quotes or
            // backslashes; the domain gets date_start 0 and no is_blocked field.
            File.WriteAllText(Path.Combine(Globals.WorkingDirectory, Globals.RescueRecordFile), "{\"secret\":\"" + secret + "\",\"website\":\"\",\"domains\":[{\"url\":\"" + domain + "\",\"date_start\":0}]}");
        }

        public void Dispose()
        {
            StandIn.Dispose();
        }
    }

    public class ClientTests : IClassFixture<ServiceFixture>
    {
        private readonly ServiceFixture service;
        /// <summary>
        /// FenrelorAPIClient is one shared instance, so every handler a test adds to its events is
        /// removed again before the test ends.
        /// </summary>
        private readonly NetworkClient client = NetworkClient.FenrelorAPIClient;

        public ClientTests(ServiceFixture service)
        {
            this.service = service;
            // Reset clears IsLoggedIn, Version and the stored token, so each test starts signed
            // out.
            Settings.Default.Reset();
        }

        [Fact]
        public void LoadRescue_TakesTheSecretHostsRescueAndRaisesRescueLoaded()
        {
            // Rewritten so that this test starts from the same record whatever earlier tests left
            // in the file.
            ServiceFixture.WriteRescueRecord(service.StandIn.BaseUrl, "http://127.0.0.1:9/");
            bool raised = false;
            EventHandler<AuthEventArgs> handler = (sender, e) => raised = true;
            client.RescueLoaded += handler;
            client.LoadRescue();
            client.RescueLoaded -= handler;

            Assert.True(raised);
            Assert.Equal(service.StandIn.BaseUrl, Globals.APIURI);
            Assert.Equal(service.StandIn.BaseUrl, Globals.Website);
            Assert.Contains(service.StandIn.BaseUrl, File.ReadAllText(Globals.RescueRecordFile));
        }

        [Fact]
        public void APIURI_SkipsBlockedAndUnstartedDomainsAndFallsBackToTheDefaults()
        {
            // Globals.Rescue is shared; the loaded record is put back in finally so that later
            // tests still reach the server.
            Rescue loaded = Globals.Rescue;
            try
            {
                Globals.Rescue = new Rescue() { secret = "" };
                Globals.Rescue.domains.Add(new Domain() { url = "blocked", is_blocked = true });
                // A start this far ahead counts as unstarted, and the blocked domain is skipped
                // too, so "usable" is the only domain left to pick.
                Globals.Rescue.domains.Add(new Domain() { url = "unstarted", date_start = int.MaxValue });
                Globals.Rescue.domains.Add(new Domain() { url = "usable" });
                Assert.Equal("usable", Globals.APIURI);
                // An empty secret is returned as it is; SecretURI falls back to the default only
                // when Rescue itself is null, as checked below.
                Assert.Equal("", Globals.SecretURI);

                // Removing "usable" leaves only skipped domains, so APIURI falls back to
                // DefaultAPIURI.
                Globals.Rescue.domains.RemoveAt(2);
                Assert.Equal(Globals.DefaultAPIURI, Globals.APIURI);
                Globals.Rescue = null;
                Assert.Equal(Globals.DefaultSecretURI, Globals.SecretURI);
            }
            finally
            {
                Globals.Rescue = loaded;
            }
        }

        [Fact]
        public void CheckVersion_StoresOnlyANewerAssemblyVersion()
        {
            // checkVersion is private to Program, so it is reached by reflection. After Reset the
            // stored version is replaced by the assembly's, while a stored "99.0" is kept because
            // the assembly version is not newer than it.
            MethodInfo checkVersion = typeof(Program).GetMethod("checkVersion", BindingFlags.NonPublic | BindingFlags.Static);
            checkVersion.Invoke(null, null);
            Assert.Equal(Globals.GetVersion().ToString(), Settings.Default.Version);

            Settings.Default.Version = "99.0";
            checkVersion.Invoke(null, null);
            Assert.Equal("99.0", Settings.Default.Version);
        }

        [Fact]
        public void RefreshAuth_RenewsTheTokenOrRaisesFailed()
        {
            LogIn();
            // The server issues a new random token on each refresh, so a successful refresh must
            // change the stored value.
            string token = FenrelorConnection.LoadText(NetworkClient.TokenProperty);
            Assert.Equal(AuthRefreshResult.Success, Refresh());
            Assert.NotEqual(token, FenrelorConnection.LoadText(NetworkClient.TokenProperty));

            // The server never issued "refused", so the refresh is answered with BadRequest and
            // reported as Failed.
            FenrelorConnection.StoreText("refused", NetworkClient.TokenProperty);
            Assert.Equal(AuthRefreshResult.Failed, Refresh());
        }

        [Fact]
        public void FailedStartUpRefresh_SignsOutAndLeavesOnlyLogInForm()
        {
            Settings.Default.IsLoggedIn = true;
            FenrelorConnection.StoreText("refused", NetworkClient.TokenProperty);
            // Binds Program's private OnAuthRefreshed handler, so the failed refresh goes through
            // the same sign-out path as a run of the program.
            EventHandler<AuthRefreshArgs> onAuthRefreshed = (EventHandler<AuthRefreshArgs>)Delegate.CreateDelegate(typeof(EventHandler<AuthRefreshArgs>), typeof(Program).GetMethod("OnAuthRefreshed", BindingFlags.NonPublic | BindingFlags.Static));
            client.AuthRefreshed += onAuthRefreshed;
            string caption = CaptionOfMessageBox(() => client.RefreshAuth(false));
            client.AuthRefreshed -= onAuthRefreshed;

            Assert.Equal(GlobalStrings.Wrong, caption);
            Assert.False(Settings.Default.IsLoggedIn);
            // With IsLoggedIn now false, the context makes a LogInForm its main form even though
            // it was handed a ConnectForm.
            CurrentAppContext context = new CurrentAppContext(new ConnectForm());
            Assert.IsType<LogInForm>(context.MainForm);
            // The tray icon is hidden before the form closes, so that it does not stay in the
            // notification area after the test.
            context.notifyIcon.Visible = false;
            context.MainForm.Close();
        }

        [Fact]
        public void LogInForm_SignsInKeepsTheTokenAndHandsOverToConnectForm()
        {
            LogInForm form = new LogInForm();
            // CurrentContext is reached through a new CurrentAppContext both times, and the second
            // read sees the ConnectForm that the sign-in set, so that state outlives the instance
            // it was read from.
            new CurrentAppContext().CurrentContext.SetAndShowForm(form);
            form.emailBox.Text = StandIn.Email;
            form.passwordBox.Text = StandIn.Password;
            // A null caption means the sign-in opened no modal form.
            Assert.Null(CaptionOfMessageBox(form.logInButton.PerformClick));

            Assert.True(Settings.Default.IsLoggedIn);
            Assert.True(form.IsDisposed);
            ConnectForm connect = Assert.IsType<ConnectForm>(new CurrentAppContext().CurrentContext.MainForm);
            // The two rows come from the user info that the server returns for this user.
            Assert.Equal(2, connect.serverList.Items.Count);
            connect.Close();
        }

        [Fact]
        public void LogInForm_TellsAnEmptyFieldAndARefusedSignIn()
        {
            LogInForm form = new LogInForm();
            form.Show();
            // With both fields empty, the Wrong caption is expected. A refused password then gives
            // FailedLoginTitle instead and leaves the user signed out.
            Assert.Equal(GlobalStrings.Wrong, CaptionOfMessageBox(form.logInButton.PerformClick));

            form.emailBox.Text = StandIn.Email;
            form.passwordBox.Text = "wrong";
            Assert.Equal(GlobalStrings.FailedLoginTitle, CaptionOfMessageBox(form.logInButton.PerformClick));
            Assert.False(Settings.Default.IsLoggedIn);
            form.Close();
        }

        [Fact]
        public void ConnectForm_ConnectsTheChosenServerAndDisconnects()
        {
            LogIn();
            ConnectForm form = new ConnectForm();
            // Show loads the user, and a failed load opens a modal form, so Show runs through
            // CaptionOfMessageBox even when none is expected.
            Assert.Null(CaptionOfMessageBox(form.Show));
            Assert.Equal(2, form.serverList.Items.Count);
            Assert.Equal(GlobalStrings.T3, form.serverList.Items[1].SubItems[2].Text);

            form.serverList.Items[1].Selected = true;
            form.connectButton.PerformClick();
            // The proxy controller only records the server it was started with, so CurrentServer
            // shows exactly what the connect button passed on, remark and port taken from the
            // chosen row's user info.
            Assert.Equal("Frankfurt 2", Globals.controller.CurrentServer.remarks);
            Assert.Equal(8389, Globals.controller.CurrentServer.server_port);
            Assert.Contains("Frankfurt 2", form.statusLabel.Text);

            form.disconnectButton.PerformClick();
            // Disconnect stops the controller, which sets CurrentServer back to null.
            Assert.Null(Globals.controller.CurrentServer);
            Assert.Equal(GlobalStrings.ModelValueLabelOff, form.statusLabel.Text);
            form.Close();
        }

        [Fact]
        public void ConnectForm_TellsAFailedUserLoad()
        {
            // With no sign-in and a token the server never issued, loading the user fails, so a
            // Wrong form is expected and the list stays empty.
            FenrelorConnection.StoreText("refused", NetworkClient.TokenProperty);
            ConnectForm form = new ConnectForm();
            Assert.Equal(GlobalStrings.Wrong, CaptionOfMessageBox(form.Show));
            Assert.Empty(form.serverList.Items);
            form.Close();
        }

        [Fact]
        public void ApplicationExit_HidesTheTrayIconAndStopsTheControllerInPac()
        {
            // The exit handler sets Globals.controller to null, so the instance is kept here and
            // restored in finally for later tests.
            ShadowsocksController controller = Globals.controller;
            controller.Start(new Shadowsocks.Model.Server());
            // The exit handler reads the tray icon from Program.myApplicationContext, so a context
            // with a visible icon is put there first.
            Program.myApplicationContext = new CurrentAppContext() { notifyIcon = new NotifyIcon() { Visible = true } };
            try
            {
                typeof(Program).GetMethod("Application_ApplicationExit", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { null, EventArgs.Empty });
                Assert.False(Program.myApplicationContext.notifyIcon.Visible);
                Assert.Null(controller.CurrentServer);
                // Exit leaves the controller stopped and in Pac mode before Globals drops it.
                Assert.Equal(ProxyMode.Pac, controller.Mode);
                Assert.Null(Globals.controller);
            }
            finally
            {
                Globals.controller = controller;
            }
        }

        [Fact]
        public void Requests_CarryTheDeviceKeyAndJwtAndTheAbsoluteDownloadGivesNull()
        {
            LogIn();
            string token = FenrelorConnection.LoadText(NetworkClient.TokenProperty);
            // Given a relative path and a token, both downloads send the token, and the server
            // answers the user info only for a token it issued. With a null token the refusal
            // surfaces as a WebException.
            Assert.Contains(StandIn.Email, FenrelorConnection.DownloadString(Globals.UserInfoURI, token));
            Assert.Contains(StandIn.Email, Encoding.UTF8.GetString(FenrelorConnection.DownloadData(Globals.UserInfoURI, token)));
            Assert.Throws<WebException>(() => FenrelorConnection.DownloadString(Globals.UserInfoURI, null));

            // The overload without a token returns null instead of throwing when the user info is
            // refused. The rescue, which the server answers without a token, still gives text.
            Assert.Null(FenrelorConnection.DownloadString(Globals.APIURI + Globals.UserInfoURI));
            Assert.NotNull(FenrelorConnection.DownloadString(Globals.APIURI + Globals.RescueURI));
        }

        [Fact]
        public void StoreText_SavesOnlyCiphertextThatLoadTextReads()
        {
            FenrelorConnection.StoreText("a token", NetworkClient.TokenProperty);
            // The setting holds something other than the plain text, yet LoadText gives the text
            // back; an unknown setting name gives null.
            Assert.NotEqual("a token", Settings.Default.AuthToken);
            Assert.Equal("a token", FenrelorConnection.LoadText(NetworkClient.TokenProperty));
            Assert.Null(FenrelorConnection.LoadText("NoSuchSetting"));
        }

        [Fact]
        public void Reachability_DelayWaitsAndThisMachineAnswersPing()
        {
            Stopwatch watch = Stopwatch.StartNew();
            // Waiting is capped at 5000 ms so that a hung Delay fails the test. The lower bound of
            // 150 ms allows for timer slack below the 200 ms requested.
            Assert.True(FenrelorConnection.Delay(200).Wait(5000));
            Assert.True(watch.ElapsedMilliseconds >= 150);
            // A non-negative result means the host answered; the loopback address always answers.
            Assert.True(FenrelorConnection.PingHost("127.0.0.1") >= 0);
        }

        [Fact]
        public void Globals_ContactsFollowTheSignedInUserAndParamsTextsComeFromGlobalStrings()
        {
            // With no signed-in user, the contacts are the defaults. After LoadUser they come from
            // the user info the server returns.
            Globals.SafeUser = null;
            Assert.Equal(Globals.DefaultQQ, Globals.QQ);
            LogIn();
            Assert.True(client.LoadUser());
            Assert.Equal("20000000", Globals.QQ);
            Assert.Equal("https://t.me/demo-support", Globals.Telegram);
            // Key "15" of kParamsAdd maps to GlobalStrings.T15.
            Assert.Equal(GlobalStrings.T15, Globals.kParamsAdd["15"]);
            Assert.False(string.IsNullOrEmpty(Globals.kParamsAdd["0"]));
        }

        private void LogIn()
        {
            // A successful LogIn stores the token that other tests read back through LoadText.
            Assert.True(client.LogIn(StandIn.Email, StandIn.Password));
        }

        private AuthRefreshResult? Refresh()
        {
            // Stays null unless AuthRefreshed is raised before RefreshAuth returns, so a null
            // result means the event did not fire in time.
            AuthRefreshResult? result = null;
            EventHandler<AuthRefreshArgs> handler = (sender, e) => result = e.Result;
            client.AuthRefreshed += handler;
            client.RefreshAuth(false);
            client.AuthRefreshed -= handler;
            return result;
        }

        /// <summary>
        /// Runs the action and closes the message box that it shows, giving that box's caption
        /// (null when it shows none), so that no test waits on a box.
        /// </summary>
        private static string CaptionOfMessageBox(Action action)
        {
            string caption = null;
            // A Windows Forms timer ticks through the message loop, which a modal form keeps
            // running, so the tick comes while the action is still blocked on that form.
            using (Timer timer = new Timer() { Interval = 50 })
            {
                timer.Tick += (sender, e) =>
                {
                    foreach (Form open in Application.OpenForms)
                    {
                        if (open.Modal)
                        {
                            caption = open.Text;
                            // The timer is stopped before the form closes, so only the first modal
                            // form's caption is recorded.
                            timer.Stop();
                            open.Close();
                            return;
                        }
                    }
                };
                timer.Start();
                // If the action returns without opening a modal form, the using block disposes the
                // timer and caption stays null.
                action();
            }
            return caption;
        }
    }
}
