/*
 * Exposes two commands that open the initialize and download pages, navigating by each view
 * model's type name.
 */
using System;
using LiveCaptureCommons;
using Plugin.BLE.Abstractions.Contracts;
using Prism.Commands;
using Prism.Navigation;
using Xamarin.Essentials;
using LiveCaptureCommons.Domain;
using Prism.Mvvm;

namespace LiveCapture.ViewModels
{
    public class AbpmHomePageViewModel : ViewModelBase
    {
        #region command declarations

        public DelegateCommand InitAbpmCommand { get; }
        public DelegateCommand DownloadAbpmCommand { get; }

        #endregion command declarations

        #region command actions

        /// <summary>
        /// Because the method is async void, any exception from NavigateAsync is not returned to
        /// the command that invoked it.
        /// </summary>
        private async void NavigateToInitPage()
        {
            await NavigationService.NavigateAsync(
                    name: nameof(AbpmInitializePageViewModel)
                );
        }

        private async void NavigateToDownloadPage()
        {
            await NavigationService.NavigateAsync(
                    name: nameof(AbpmDownloadPageViewModel)
                );
        }
        
        #endregion command actions
    }
}
