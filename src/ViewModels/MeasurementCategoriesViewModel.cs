/*
 * Lists measurement categories for selection. The list starts empty at Init. Selecting a category
 * pushes MeasurementCategoryPage and passes the chosen category under the key
 * "MeasurementCategory".
 */
using LiveCapture.Utility;
using LiveCapture.Views;
using LiveCaptureCommons.Domain;
using Prism.AppModel;
using Prism.Commands;
using Prism.Navigation;
using System;
using System.Collections.ObjectModel;

namespace LiveCapture.ViewModels {
    public class MeasurementCategoriesViewModel : ViewModelBase, IPageLifecycleAware {
        /// <summary>
        /// Not referenced by the methods in this class.
        /// </summary>
        private const int RequestedColumnCount = 2;
        private ObservableCollection<MeasurementCategory> measurementCategories;

        public ObservableCollection<MeasurementCategory> MeasurementCategories { get => measurementCategories; set => SetProperty(ref measurementCategories, value); }
        public DelegateCommand<MeasurementCategory> SelectMeasurementCategoryCommand { get; private set; }

        public MeasurementCategoriesViewModel(INavigationService navigationService) : base(navigationService) {
            SelectMeasurementCategoryCommand = new DelegateCommand<MeasurementCategory>(OpenMeasurementCategoryPage);
            Init();
        }

        private void Init() {
            MeasurementCategories = new ObservableCollection<MeasurementCategory>
            {
            };
        }

        async void OpenMeasurementCategoryPage(MeasurementCategory measurementCategory) {
            // Relative navigation, so the category page is pushed on top of this one.
            await NavigationService.NavigateAsync(nameof(MeasurementCategoryPage), new NavigationParameters { { nameof(MeasurementCategory), measurementCategory } });
        }

        public void OnAppearing() {
        }
        public void OnDisappearing() {
        }
    }
}
