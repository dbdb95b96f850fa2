/*
 * Acts as the start-up splash window: it checks for an application update and then routes the user
 * to the working-group, home or login window. The update check first requests the update-info URL.
 * If that succeeds, it hands off to AutoUpdater.NET and handles its event. If it fails with 404,
 * it asks the server's version API instead, which can lead to downloading and running an
 * installer. The non-update branches, including caught errors, call StartWindows. StartWindows
 * waits one second on a timer and then tries an automatic login. Because that timer fires off the
 * UI thread, every window switch goes through the application dispatcher.
 */
using AutoUpdaterDotNET;
using LiveCapture.Helpers;
using System;
using LiveCapture.Domain;
using LiveCapture.Properties;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;

namespace LiveCapture
{
    /// <summary>
    /// Logica di interazione per MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Delay in milliseconds before the auto-login starts, so the splash stays visible for at
        /// least one second after the update check.
        /// </summary>
        private const int LOADING_SLEEP_MS = 1000;

        /// <summary>
        /// The version is read through LcIniHelper on every get; nothing is cached.
        /// </summary>
        public string AppVersion
        {
            get
            {
                return LcIniHelper.ReadAppVersion();
            }
        }

        public MainWindow()
        {
            Logger.Info("Enter");
            InitializeComponent();
            this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            // The window is its own DataContext, so bindings in its XAML resolve against
            // properties such as AppVersion.
            this.DataContext = this;
            CheckUpdateAsync();
        }

        private async Task CheckUpdateAsync()
        {
            Logger.Info("Enter");
            try
            {
                // The response body is ignored; this request only tests whether the update-info
                // URL is reachable. Success selects the AutoUpdater path, and a thrown
                // HttpWebException selects the catch below.
                await Network.HttpServices.Instance.GetContentStringAsync(Constants.UPDATE_INFO_URL);
                Logger.Debug("User old check version method");
                AutoUpdater.ReportErrors = true;
                AutoUpdater.CheckForUpdateEvent += AutoUpdater_CheckForUpdateEvent;
                AutoUpdater.Start(Constants.UPDATE_INFO_URL);
            }
            catch (Network.HttpWebException httpEx)
            {
                // Only a 404 switches to the version API; any other HTTP error skips the update
                // check and continues start-up.
                if (httpEx.HttpStatusCode != HttpStatusCode.NotFound)
                {
                    StartWindows();
                    return;
                }

                var build = Assembly.GetExecutingAssembly().GetName().Version.Build;
                Logger.Debug("Current build: {0}", build);
                // With an assembly version whose build number is 345, the relative URL becomes
                // version/app?build=345&platform=WINDOWS.
                var relativeUrl = string.Format("version/app?build={0}&platform={1}", build, "WINDOWS");
                AppUpdate appUpdateObject = null;
                try
                {
                    appUpdateObject = await Network.HttpServices.Instance.GetObjectAsync<AppUpdate>(relativeUrl);
                }
                catch (Exception ex)
                {
                    // A failure of the version API also skips the update and continues start-up.
                    Logger.Warn(ex, "Error during check app version, skip and go on");
                    StartWindows();
                    return;
                }
                // A null response or status None means no update is needed; Mandatory downloads
                // after a notice, and Available asks the user first.
                if (appUpdateObject != null && appUpdateObject.Status != AppUpdateStatus.None)
                {
                    Logger.Debug("AppUpdateStatus: {0}", appUpdateObject);
                    if (appUpdateObject.Status == AppUpdateStatus.Mandatory)
                    {
                        MessageBox.Show(Properties.Resources.MandatoryUpdate);
                        await DownloadAndInstallUpdateAsync(appUpdateObject.Url);
                    }
                    else if (appUpdateObject.Status == AppUpdateStatus.Available)
                    {
                        var r = MessageBox.Show(Properties.Resources.OptionalUpdateAvailable, Properties.Resources.UpdateAvailable, MessageBoxButton.YesNo);
                        if (r == MessageBoxResult.Yes)
                        {
                            Logger.Info("Update is not mandatory. Downloading..");
                            await DownloadAndInstallUpdateAsync(appUpdateObject.Url);
                        }
                        else
                        {
                            StartWindows();
                        }
                    }
                }
                else //not need to update
                {
                    StartWindows();
                }
            }
            catch (Exception ex)
            {
                Logger.Warn(ex, "Error during check update, skip and go on");
                StartWindows();
            }
        }

        private async Task DownloadAndInstallUpdateAsync(string url)
        {
            Logger.Info("Enter");
            try
            {
                string fileName = GetFileNameFromUrl(url);
                // The temp folder is relative to the current working directory and is created if
                // missing; CreateDirectory does nothing when it already exists.
                Directory.CreateDirectory(".\\temp\\");
                string localFilePath = Path.Combine(".\\temp\\", fileName);
                WebClient webClient = new WebClient();
                await webClient.DownloadFileTaskAsync(url, localFilePath);
                // The downloaded file is started as a process and the application shuts down right
                // after, so start-up does not continue on success.
                System.Diagnostics.Process.Start(localFilePath);
                Application.Current.Shutdown();
            }
            catch (Exception ex)
            {
                Logger.Warn(ex, "Error during update download, skip and go on");
                StartWindows();
            }
        }

        /// <summary>
        /// Returns null for a string that is not an absolute URI. Otherwise it returns the last
        /// segment of the path, without the query. For example, a URL path of /files/setup.exe?x=1
        /// yields setup.exe.
        /// </summary>
        private static string GetFileNameFromUrl(string url)
        {
            Uri uri;
            if (!Uri.TryCreate(url, UriKind.Absolute, out uri))
                return null;

            return Path.GetFileName(uri.LocalPath);
        }

        /// <summary>
        /// Called by AutoUpdater after AutoUpdater.Start. A null argument or no available update
        /// continues start-up; a mandatory update downloads after a notice; an optional one asks
        /// the user first.
        /// </summary>
        private void AutoUpdater_CheckForUpdateEvent(UpdateInfoEventArgs args)
        {
            Logger.Info("Enter");
            if (args != null && args.IsUpdateAvailable)
            {
                Logger.Info("Update available");
                if (args.Mandatory)
                {
                    Logger.Info("Update is mandatory");
                    MessageBox.Show(Properties.Resources.MandatoryUpdate);
                    Logger.Info("Update is mandatory. Downloading..");
                    // The application shuts down only when DownloadUpdate returns true.
                    if (AutoUpdater.DownloadUpdate())
                    {
                        Application.Current.Shutdown();
                    }
                }
                else
                {
                    Logger.Info("Update is not mandatory");
                    var r = MessageBox.Show(Properties.Resources.OptionalUpdateAvailable, Properties.Resources.UpdateAvailable, MessageBoxButton.YesNo);
                    if (r == MessageBoxResult.Yes)
                    {
                        Logger.Info("Update is not mandatory. Downloading..");
                        if (AutoUpdater.DownloadUpdate())
                        {
                            Application.Current.Shutdown();
                        }
                    }
                    else
                    {
                        StartWindows();
                    }
                }
            }
            else
            {
                StartWindows();
            }
        }

        private void StartWindows()
        {
            Logger.Info("Enter");
            // System.Timers.Timer raises Elapsed on a thread-pool thread, which is why the Show
            // methods below marshal their work through the dispatcher.
            Timer loadingTimer = new Timer(LOADING_SLEEP_MS);
            loadingTimer.Elapsed += (object sender, ElapsedEventArgs e) => {
                // The timer repeats by default, so it is stopped on the first tick to make the
                // auto-login run only once.
                loadingTimer.Stop();
                DoAutoLoginAsync();
            };
            loadingTimer.Start();
        }

        private async Task DoAutoLoginAsync()
        {
            Logger.Info("Enter");
            //try auto login
            try
            {
                var r = await DoctorHelper.AutoLoginAsync();
                Logger.Info("Login result: {0}", r);
                if (r == LoginResult.Ok)
                {
                    // The working-group window opens only when the group is to be chosen now and
                    // either no group is set or the current doctor's UserGroups do not contain it;
                    // otherwise the home window opens directly.
                    if (!DoctorHelper.ChooseWorkingGroupAfter && (DoctorHelper.CurrentWorkingGroup == null || !DoctorHelper.CurrentDoctor.UserGroups.Contains(DoctorHelper.CurrentWorkingGroup)))
                    {
                        ShowWorkingGroupWindow();
                    }
                    else
                    {
                        ShowHomeWindow();
                    }
                }
                else
                {
                    ShowLoginWindow();
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "");
                // A cryptographic error clears the credentials stored under LiveCapture before the
                // login window is shown; any other exception just shows the login window.
                if(ex is System.Security.Cryptography.CryptographicException)
                {
                    Logger.Warn("CryptographicException, remove current credentials and show login window");
                    CredentialsHelper.RemoveCredentials("LiveCapture");
                }
                ShowLoginWindow();
            }
        }

        private void ShowWorkingGroupWindow()
        {
            Logger.Info("Enter");
            // If SelectWorkingGroup returns false, neither the home window opens nor this window
            // closes.
            Application.Current.Dispatcher.Invoke(() =>
            {
                if (DoctorHelper.SelectWorkingGroup())
                {
                    ShowHomeWindow();
                    Close();
                }
            });
        }

        private void ShowHomeWindow()
        {
            Logger.Info("Enter");
            // Window creation must run on the UI thread, and this method is reached from the timer
            // thread.
            Application.Current.Dispatcher.Invoke(() =>
            {
                HomeWindow homeWindow = new HomeWindow();
                homeWindow.Show();
                Close();
            });
        }

        private void ShowLoginWindow()
        {
            Logger.Info("Enter");
            Application.Current.Dispatcher.Invoke(() =>
            {
                LoginWindow loginWindow = new LoginWindow();
                loginWindow.Show();
                Close();
            });
        }
    }
}
