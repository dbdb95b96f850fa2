/*
 * Reads LiveCapture settings from LiveCapture.INI, with the path resolved against the process's
 * current working directory on every call, so a different working directory means a different
 * file. Each reader passes its section, key and default to IniConfigHelper.ReadValue. String
 * readers return that value as it is, and bool readers fall back to false when the text is not a
 * boolean. The two timeout readers take minutes and convert them to milliseconds.
 */
using System.IO;

namespace LiveCapture.Helpers
{
    public static class LcIniHelper
    {
        public static string ReadAppVersion()
        {
            // Path.GetFullPath combines the relative path with the current directory, not with the
            // executable's folder.
            var iniFilePath = Path.GetFullPath(".\\LiveCapture.INI");
            return IniConfigHelper.ReadValue(iniFilePath, "INFO", "AppVersion", "1.0.0");
        }

        public static string ReadCardioExplorerRootPath()
        {
            var iniFilePath = Path.GetFullPath(".\\LiveCapture.INI");
            return IniConfigHelper.ReadValue(iniFilePath, "CARDIOEXPLORER", "RootPath", "C:\\CardioScout6ch");
        }

        public static string ReadHolterExpertPath()
        {
            var iniFilePath = Path.GetFullPath(".\\LiveCapture.INI");
            return IniConfigHelper.ReadValue(iniFilePath, "HolterExpert", "Path", "C:\\Program Files (x86)\\HolterExpert\\HolterExpert.exe");
        }

        public static string ReadEnvironment()
        {
            var iniFilePath = Path.GetFullPath(".\\LiveCapture.INI");
            return IniConfigHelper.ReadValue(iniFilePath, "LC", "Environment", "Dev");
        }

        public static bool EcgLongEnabled()
        {
            var iniFilePath = Path.GetFullPath(".\\LiveCapture.INI");

            if (!bool.TryParse(IniConfigHelper.ReadValue(iniFilePath, "LC", "EcgLongEnabled", bool.FalseString), out bool result))
            {
                // if cannot parse to bool, return false (disable ecg long)
                return false;
            }

            return result;
        }

        public static bool HolterAutoStart()
        {
            var iniFilePath = Path.GetFullPath(".\\LiveCapture.INI");

            if (!bool.TryParse(IniConfigHelper.ReadValue(iniFilePath, "LC", "HolterAutoStart", bool.FalseString), out bool result))
            {
                // if cannot parse to bool, return false (disable holter auto start)
                return false;
            }

            return result;
        }

        /// <summary>
        /// UploadTimeout is in minutes: a value of 5 gives 5 * 60 * 1000 = 300000 ms. An empty or
        /// non-integer value uses defaultTimeoutMinutes instead, and UploadStart passes 30.
        /// </summary>
        public static int ReadUploadTimeoutInMilliseconds(int defaultTimeoutMinutes)
        {
            var iniFilePath = Path.GetFullPath(".\\LiveCapture.INI");

            var timeoutStr = IniConfigHelper.ReadValue(iniFilePath, "LC", "UploadTimeout", "");

            if (!int.TryParse(timeoutStr, out int timeout))
            {
                timeout = defaultTimeoutMinutes;
            }

            timeout *= 60 * 1000; // Min to milliseconds

            Logger.Debug("Upload timeout: {0} ms", timeout);

            return timeout;
        }

        /// <summary>
        /// Same conversion for the DownloadTimeout key; the caller's default is also given in
        /// minutes.
        /// </summary>
        public static int ReadDownloadTimeoutInMilliseconds(int defaultTimeoutMinutes)
        {
            var iniFilePath = Path.GetFullPath(".\\LiveCapture.INI");

            var timeoutStr = IniConfigHelper.ReadValue(iniFilePath, "LC", "DownloadTimeout", "");

            if (!int.TryParse(timeoutStr, out int timeout))
            {
                timeout = defaultTimeoutMinutes;
            }

            timeout *= 60 * 1000; // Min to milliseconds

            Logger.Debug("Download timeout: {0} ms", timeout);

            return timeout;
        }
        /// <summary>
        /// Reads the MedicalReportCoverPage key; a missing key yields the default text False, which
        /// parses to false.
        /// </summary>
        public static bool UserMedicalReportCoverPage()
        {
            var iniFilePath = Path.GetFullPath(".\\LiveCapture.INI");
            bool result;
            if (!bool.TryParse(IniConfigHelper.ReadValue(iniFilePath, "LC", "MedicalReportCoverPage", bool.FalseString), out result))
            {
                // if cannot parse to bool, return false
                result = false;
            }
            return result;
        }

        public static string MedicalReportLogo()
        {
            var iniFilePath = Path.GetFullPath(".\\LiveCapture.INI");
            // A null default is passed, so what a missing key returns depends on IniConfigHelper.
            return IniConfigHelper.ReadValue(iniFilePath, "LC", "MedicalReportLogo", null);
        }

    }

}
