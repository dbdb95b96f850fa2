// Stand-in for AutoUpdater.NET (AutoUpdaterDotNET, not served here): Start reads the update XML
// (<item><version/><url/><mandatory/></item>), compares its version with the running program's
// and raises CheckForUpdateEvent; DownloadUpdate fetches the installer to .\temp\ and starts it.
using System;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Threading.Tasks;
using System.Xml.Linq;

namespace AutoUpdaterDotNET
{
    public class UpdateInfoEventArgs : EventArgs
    {
        public bool IsUpdateAvailable { get; set; }
        public bool Mandatory { get; set; }
        public string DownloadURL { get; set; }
        public Exception Error { get; set; }
    }

    public static class AutoUpdater
    {
        public delegate void CheckForUpdateEventHandler(UpdateInfoEventArgs args);

        public static event CheckForUpdateEventHandler CheckForUpdateEvent;

        /// <summary>
        /// This stub never reads this property, so a failed check reaches callers only through
        /// args.Error. In AutoUpdater.NET, setting it to true makes the library show an error
        /// message when the check fails.
        /// </summary>
        public static bool ReportErrors { get; set; }

        private static UpdateInfoEventArgs last;

        public static void Start(string appCast)
        {
            Task.Run(async () =>
            {
                var args = new UpdateInfoEventArgs();
                try
                {
                    using (var client = new HttpClient())
                    {
                        var item = XDocument.Parse(await client.GetStringAsync(appCast)).Root;
                        var version = new Version((string)item.Element("version"));
                        var current = (Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly()).GetName().Version;
                        args.DownloadURL = (string)item.Element("url");
                        args.Mandatory = string.Equals((string)item.Element("mandatory"), "true", StringComparison.OrdinalIgnoreCase);
                        args.IsUpdateAvailable = version > current;
                    }
                }
                catch (Exception ex)
                {
                    args.Error = ex;
                }
                last = args;
                System.Windows.Application.Current?.Dispatcher.Invoke(() => CheckForUpdateEvent?.Invoke(args));
            });
        }

        public static bool DownloadUpdate()
        {
            if (last?.DownloadURL == null)
                return false;
            var path = Path.Combine(".\\temp\\", Path.GetFileName(new Uri(last.DownloadURL).LocalPath));
            using (var client = new HttpClient())
                File.WriteAllBytes(path, client.GetByteArrayAsync(last.DownloadURL).Result);
            System.Diagnostics.Process.Start(path);
            return true;
        }
    }
}
