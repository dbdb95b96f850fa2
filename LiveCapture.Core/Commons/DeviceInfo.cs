using System.Reflection;

namespace LiveCaptureCommons.Helpers
{
    public static class DeviceInfo
    {
        /// <summary>The version of the app that asks, as major.minor.build.</summary>
        public static string VersionCheck()
        {
            return Assembly.GetCallingAssembly().GetName().Version.ToString(3);
        }
    }
}
