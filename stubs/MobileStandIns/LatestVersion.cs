// Stand-in for Plugin.LatestVersion (not served here) as an app-store stand-in: opening the
// app's store page is recorded on the stand-in phone.
using System.Threading.Tasks;
using LiveCapture.StandIns;
using Plugin.LatestVersion.Abstractions;

namespace Plugin.LatestVersion.Abstractions
{
    public interface ILatestVersion
    {
        Task OpenAppInStore();
    }
}

namespace Plugin.LatestVersion
{
    public static class CrossLatestVersion
    {
        public static ILatestVersion Current { get; } = new StoreStandIn();

        private class StoreStandIn : ILatestVersion
        {
            public Task OpenAppInStore()
            {
                PhonePlatform.Alerts.Add("store: the app's page");
                return Task.CompletedTask;
            }
        }
    }
}
