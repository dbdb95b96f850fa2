/*
 * Migrates earlier user settings once, then sets the shared static Constants.DEFAULT_REST_URL from
 * the environment name LcIniHelper reads, and makes sure a temp folder under the current working
 * directory exists.
 */
using LiveCapture.Domain;
using LiveCapture.Helpers;
using LiveCapture.Properties;
using System;
using System.IO;
using System.Windows;

namespace LiveCapture
{
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            if (Settings.Default.UpgradeRequired)
            {
                Settings.Default.Upgrade();
                // The flag is cleared after Upgrade so earlier settings are copied only on the
                // first run of a new version, and Save persists that.
                Settings.Default.UpgradeRequired = false;
                Settings.Default.Save();
            }
            try
            {
                var envStr = LcIniHelper.ReadEnvironment();
                // An unknown name makes Enum.Parse throw, so the address keeps its prior value,
                // the temp folder step is skipped and the error is only logged.
                var env = (EnvironmentConfig)Enum.Parse(typeof(EnvironmentConfig), envStr);
                switch (env)
                {
                    case EnvironmentConfig.Local:
                        Constants.DEFAULT_REST_URL = "http://127.0.0.1:8080/";
                        Constants.UPDATE_INFO_URL = Constants.DEFAULT_REST_URL + "updates_info.xml";
                        break;
                    case EnvironmentConfig.Dev:
                        Constants.DEFAULT_REST_URL = "http://dev-server.example:8081/live_capture/";
                        break;
                    case EnvironmentConfig.Demo:
                        Constants.DEFAULT_REST_URL = "https://demo-server.example:8443/live_capture/";
                        break;
                    case EnvironmentConfig.Prod:
                    // Prod and any parsed value without its own case fall back to the
                    // user-configurable ServerUrl setting.
                    default:
                        Constants.DEFAULT_REST_URL = Settings.Default.ServerUrl;
                        break;
                }

                // set temp folder
                var tempFolderPath = Path.Combine(Directory.GetCurrentDirectory(), ".\\temp\\");
                if (!Directory.Exists(tempFolderPath))
                {
                    Directory.CreateDirectory(tempFolderPath);
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "");
            }
        }
    }
}
