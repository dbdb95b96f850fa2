/*
 * Drives the popup for ECG display and filter settings: paper speed, amplitude scale, baseline
 * filter and line-frequency filter. Each setting is a fixed list of string options paired with a
 * bound selected index. OnNavigatedTo takes the current values from the navigation parameters and
 * turns them into indices, and a TaskCompletionSource<EcgSettings> from the caller carries the
 * result back.
 */
using LiveCaptureCommons.Domain;
using Prism.Commands;
using Prism.Navigation;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace LiveCapture.ViewModels.Popups
{
    public class EcgSettingsPopupViewModel : ViewModelBase, INavigatedAware
    {
        private EcgSettings ecgSettings;
        public EcgSettings EcgSettings
        {
            get => ecgSettings;
            set { SetProperty(ref ecgSettings, value); }
        }
        public DelegateCommand SetTaskCompletedCommand { get; }

        /// <summary>
        /// Set only when the caller passes the completion parameter, and left as is otherwise.
        /// </summary>
        private TaskCompletionSource<EcgSettings> mTaskCompletation;
        private int selectedMmSecIndex;
        private int selectedMmMvIndex;
        private int selectedFilterIndex;
        private int selectedLineFilterIndex;

        public EcgSettingsPopupViewModel(INavigationService navigationService) : base(navigationService)
        {
            InitData();
            SetTaskCompletedCommand = new DelegateCommand(SetTaskCompleted);
        }

        /// <summary>Hands the chosen settings to the caller, marked dirty when they differ from those it sent, and closes.</summary>
        private void SetTaskCompleted()
        {
            var chosen = Chosen();
            chosen.IsDirty = ecgSettings == null || chosen.MmSec != ecgSettings.MmSec || chosen.MmMv != ecgSettings.MmMv
                || chosen.Filter != ecgSettings.Filter || chosen.LineFilter != ecgSettings.LineFilter;
            mTaskCompletation?.TrySetResult(chosen);
            NavigationService.GoBackAsync();
        }

        private EcgSettings Chosen() => new EcgSettings
        {
            MmSec = double.Parse(MmSecItems[Math.Max(selectedMmSecIndex, 0)], System.Globalization.CultureInfo.InvariantCulture),
            MmMv = int.Parse(MmMvItems[Math.Max(selectedMmMvIndex, 0)]),
            Filter = FilterItems[selectedFilterIndex],
            LineFilter = LineFilterItems[selectedLineFilterIndex]
        };

        public int SelectedMmSecIndex
        {
            get => selectedMmSecIndex;
            set
            {
                SetProperty(ref selectedMmSecIndex, value);
            }
        }

        public int SelectedMmMvIndex
        {
            get => selectedMmMvIndex;
            set
            {
                SetProperty(ref selectedMmMvIndex, value);
            }
        }

        public int SelectedFilterIndex
        {
            get => selectedFilterIndex;
            set
            {
                SetProperty(ref selectedFilterIndex, value);
            }
        }

        public int SelectedLineFilterIndex
        {
            get => selectedLineFilterIndex;
            set
            {
                SetProperty(ref selectedLineFilterIndex, value);
            }
        }

        /// <summary>
        /// Start as empty lists, so the getters never return null. Any IndexOf lookup against an
        /// empty list returns -1.
        /// </summary>
        private List<string> mmSecItems = new List<string>();
        private List<string> mmMvItems = new List<string>();
        private List<string> filterItems = new List<string>();
        private List<string> lineFilterItems = new List<string>();

        public List<string> MmSecItems
        {
            get { return mmSecItems; }
            private set { SetProperty(ref mmSecItems, value); }
        }
        
        public List<string> MmMvItems
        {
            get { return mmMvItems; }
            private set { SetProperty(ref mmMvItems, value); }
        }
        
        public List<string> FilterItems
        {
            get { return filterItems; }
            private set { SetProperty(ref filterItems, value); }
        }
        
        public List<string> LineFilterItems
        {
            get { return lineFilterItems; }
            private set { SetProperty(ref lineFilterItems, value); }
        }
        
        /// <summary>
        /// Fills the option lists. The index mapping in OnNavigatedTo depends on their order.
        /// </summary>
        private void InitData()
        {
            MmSecItems = new List<string> { "12.5", "25", "50" };
            MmMvItems = new List<string> { "5", "10", "20" };
            FilterItems = new List<string> { "0.05 Hz", "0.15 Hz", "Off" };
            LineFilterItems = new List<string> { "50 Hz", "60 Hz", "Off" };
        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {

        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
            if (parameters.ContainsKey(LiveCapture.Constants.Navigation.EcgSettingsPopup.PARAMETER_TASK_COMPLETION))
            {
                mTaskCompletation = parameters[LiveCapture.Constants.Navigation.EcgSettingsPopup.PARAMETER_TASK_COMPLETION] as TaskCompletionSource<EcgSettings>;
            }
            if (parameters.ContainsKey(LiveCapture.Constants.Navigation.EcgSettingsPopup.PARAMETER_MM_SEC))
            {
                // The int parameter is matched against the string options by its text. For
                // example, 25 becomes "25", which is index 1, while a value not in the list gives
                // -1. The parameter must be a boxed int for the cast to succeed.
                SelectedMmSecIndex = MmSecItems.IndexOf(((int)parameters[LiveCapture.Constants.Navigation.EcgSettingsPopup.PARAMETER_MM_SEC]).ToString());
            }
            if (parameters.ContainsKey(LiveCapture.Constants.Navigation.EcgSettingsPopup.PARAMETER_MM_MV))
            {
                SelectedMmMvIndex = MmMvItems.IndexOf(((int)parameters[LiveCapture.Constants.Navigation.EcgSettingsPopup.PARAMETER_MM_MV]).ToString());
            }
            if (parameters.ContainsKey(LiveCapture.Constants.Navigation.EcgSettingsPopup.PARAMETER_FILTER))
            {
                var filter = (string)parameters[LiveCapture.Constants.Navigation.EcgSettingsPopup.PARAMETER_FILTER];

                // Indices are counted back from the end of the three-item list. "Off" maps to 2
                // and "0.15 Hz" to 1, and any other string, including "0.05 Hz", falls to 0.
                if (filter == "Off")
                {
                    SelectedFilterIndex = FilterItems.Count - 1;
                }
                else if (filter == "0.15 Hz")
                {
                    SelectedFilterIndex = FilterItems.Count - 2;
                }
                else 
                {
                    SelectedFilterIndex = FilterItems.Count - 3;
                }
            }
            if (parameters.ContainsKey(LiveCapture.Constants.Navigation.EcgSettingsPopup.PARAMETER_LINE_FILTER))
            {
                var lineFilter = (string)parameters[LiveCapture.Constants.Navigation.EcgSettingsPopup.PARAMETER_LINE_FILTER];
                // "50 Hz" maps to 0 and "60 Hz" to 1, and anything else selects 2, which is "Off".
                // An unrecognised value therefore means no line filter, whereas an unrecognised
                // baseline filter picks the first option.
                if (lineFilter == "50 Hz")
                {
                    SelectedLineFilterIndex = LineFilterItems.Count - 3;
                }
                else if (lineFilter == "60 Hz")
                {
                    SelectedLineFilterIndex = LineFilterItems.Count - 2;
                }
                else
                {
                    SelectedLineFilterIndex = LineFilterItems.Count - 1;
                }
            }
            EcgSettings = Chosen();
        }
    }
}
