/*
 * Drives a paged list of ECG measurements and the navigation away from it. Showing the page and
 * loading more both go through the base class's LoadList, while a refresh first empties Items.
 * Setting SelectedEcgMeasurement stores the item and runs navigation to its detail page. Starting
 * a measurement reads a stored preference to choose between the preparation page and the live
 * page.
 */
using LiveCapture.Services;
using LiveCapture.Views;
using LiveCaptureCommons;
using LiveCaptureCommons.Domain;
using Prism.AppModel;
using Prism.Commands;
using Prism.Navigation;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Essentials;

namespace LiveCapture.ViewModels
{
    public partial class EcgMeasurementsViewModel : PagedListViewModel<Measurement>, IPageLifecycleAware
    {
        private const string PreparationShownKey = "PreparationShown";

        private Measurement selectedEcgMeasurement;

        private static readonly List<DomainBase> categoryIds = new List<DomainBase>
        {
            EcgState.OpenRecording,
            EcgState.CloseRecording
        };

        public Measurement SelectedEcgMeasurement
        {
            set
            {
                // Stored before the command runs, because NavigateToEcgPage reads this field, not
                // the value; null clears it without navigating.
                selectedEcgMeasurement = value;

                if (value != null)
                {
                    SelectedMeasurementCommand.Execute(null);
                }
            }
        }

        public override DelegateCommand LoadMoreItemsCommand
        {
            // Built once; it can run only while loadingLock is false and the current page isn't
            // the last, rechecked when Items or loadingLock raise a change.
            get => loadMoreItemsCommand ?? (loadMoreItemsCommand = new DelegateCommand(
                () => LoadMoreItems(),
                () => !loadingLock && !CurrentPage.Last
            ).ObservesProperty(() => Items).ObservesProperty(() => loadingLock));
        }

        public override DelegateCommand RefreshCommand
        {
            get => refreshCommand ?? (refreshCommand = new DelegateCommand(
                () => Refresh()
            ));
        }

        public DelegateCommand StartMeasureCommand => new DelegateCommand(() => StartMeasure());

        public DelegateCommand ShowInstructionsCommand => new DelegateCommand(() => ShowInstructions());

        public DelegateCommand SelectedMeasurementCommand => new DelegateCommand(() => NavigateToEcgPage());

        private async void NavigateToEcgPage()
        {
            // The Id travels in the query string under the key Measurement; a null selection
            // leaves the value empty.
            await NavigationService.NavigateAsync($"{nameof(EcgMeasurementDetailPage)}?{nameof(Measurement)}={selectedEcgMeasurement?.Id}");
        }

        private async void ShowInstructionsPage()
        {
            await NavigationService.NavigateAsync(nameof(InstructionsPage));
        }

        public async void OnAppearing()
        {
            await LoadList(true);
        }

        public void OnDisappearing()
        { }

        private async void LoadMoreItems()
        {
            await LoadList(false);
        }

        private async void Refresh()
        {
            // Dropping the shown items first means LoadList rebuilds the list from nothing.
            Items.Clear();

            await LoadList();
        }

        private async void StartMeasure()
        {
            if (Preferences.Get(PreparationShownKey, false))
            {
                await NavigationService.NavigateAsync(nameof(EcgLivePage));
            }

            else
            {
                // Set before navigating, so only the first start shows PreparationPage and later
                // starts go straight to EcgLivePage.
                Preferences.Set(PreparationShownKey, true);

                await NavigationService.NavigateAsync(nameof(PreparationPage));
            }
        }

        private async void ShowInstructions()
        {
            await NavigationService.NavigateAsync(nameof(InstructionsPage));
        }
    }
}
