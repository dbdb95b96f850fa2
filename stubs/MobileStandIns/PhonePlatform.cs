// Stand-in for the phone that Xamarin.Forms runs on: the platform services a device's
// Forms.Init would set (main-thread calls run at once, timers run on the thread pool), the
// system resources, the storage of the application's properties (kept in memory), the phone's
// sensors (opening one is recorded), and the alert and action sheet answers a user would tap,
// which a host or a test sets in Answers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using LiveCaptureCommons.Interfaces;
using Xamarin.Forms.Internals;

namespace LiveCapture.StandIns
{
    public class PhonePlatform : IPlatformServices, ISystemResourcesProvider, IDeserializer, IDeviceControlService
    {
        /// <summary>The alerts shown, as "title: message".</summary>
        public static List<string> Alerts { get; } = new List<string>();

        /// <summary>The answer given to the next alerts with an accept button (true = accept).</summary>
        public static Queue<bool> Answers { get; } = new Queue<bool>();

        private static bool _started;

        public static void Start()
        {
            if (_started) return;
            _started = true;
            var platform = new PhonePlatform();
            Device.PlatformServices = platform;
            DependencyService.RegisterSingleton<ISystemResourcesProvider>(platform);
            DependencyService.RegisterSingleton<IDeserializer>(platform);
            DependencyService.RegisterSingleton<IDeviceControlService>(platform);
            MessagingCenter.Subscribe<Page, AlertArguments>(platform, Page.AlertSignalName, (page, alert) =>
            {
                Alerts.Add($"{alert.Title}: {alert.Message}");
                alert.SetResult(alert.Accept != null && Answers.Count > 0 && Answers.Dequeue());
            });
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(platform, Page.ActionSheetSignalName, (page, sheet) =>
            {
                Alerts.Add($"{sheet.Title}: {string.Join(", ", sheet.Buttons)}");
                sheet.SetResult(sheet.Cancel);
            });
        }

        /// <summary>
        /// Shows the page as a phone's renderer would: from then on its alerts reach the phone
        /// instead of waiting for a renderer.
        /// </summary>
        public static void Render(Page page)
        {
            typeof(VisualElement).GetProperty("IsPlatformEnabled", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(page, true);
        }

        private IDictionary<string, object> storedProperties = new Dictionary<string, object>();

        public Task<IDictionary<string, object>> DeserializePropertiesAsync() => Task.FromResult<IDictionary<string, object>>(new Dictionary<string, object>(storedProperties));

        public Task SerializePropertiesAsync(IDictionary<string, object> properties)
        {
            storedProperties = new Dictionary<string, object>(properties);
            return Task.CompletedTask;
        }

        public Task OpenWeightScaleSensor()
        {
            Alerts.Add("sensor: weight scale");
            return Task.CompletedTask;
        }

        public IResourceDictionary GetSystemResources() => new ResourceDictionary();

        public bool IsInvokeRequired => false;
        public string RuntimePlatform => "StandIn";
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public void BeginInvokeOnMainThread(Action action) => action();
        public Ticker CreateTicker() => null;
        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
        public string GetHash(string input) => input.GetHashCode().ToString("x");
        public string GetMD5Hash(string input) => GetHash(input);
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => 14;
        public Color GetNamedColor(string name) => Color.Default;
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(new Size(0, 0));
        public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => await new HttpClient().GetStreamAsync(uri);
        public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException("The stand-in phone has no isolated storage.");
        public void OpenUriAction(Uri uri) => Alerts.Add($"open: {uri}");
        public void QuitApplication() { }

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => { if (!callback()) timer.Dispose(); }, null, interval, interval);
        }
    }
}
