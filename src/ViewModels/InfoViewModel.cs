/*
 * Exposes the app version and a command that opens a given web address with the system launcher.
 */
using Prism.Commands;
using Prism.Navigation;
using LiveCaptureCommons.Helpers;
using System;

namespace LiveCapture.ViewModels
{
    public class InfoViewModel : ViewModelBase
    {
        public string Version => DeviceInfo.VersionCheck();

        public InfoViewModel(INavigationService navigationService) : base(navigationService)
        {
        }

        /// <summary>
        /// A new command is built on each read; blank input is logged and skipped, and a malformed
        /// address throws inside the try, so it is logged instead of propagating.
        /// </summary>
        public DelegateCommand<string> OpenWebSiteCommand =>
            new DelegateCommand<string>(webSite =>
            {
                InvokeSafely(async () =>
                {
                    if (string.IsNullOrWhiteSpace(webSite))
                    {
                        logger.Error("Web site can't be empty");
                        return;
                    }

                    try
                    {
                        await Xamarin.Essentials.Launcher.OpenAsync(new Uri(webSite));
                    }
                    catch (Exception ex)
                    {
                        logger.Error("Can't open site", ex);
                    }
                });
            });
    }
}
