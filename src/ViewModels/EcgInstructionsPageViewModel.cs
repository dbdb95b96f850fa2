/*
 * Supplies the three-step ECG placement instructions shown to the user. InitItems builds a fixed
 * list of InstructionModel entries, each pairing an image file with a localized title and text.
 * The list is assigned through Items, so change notification fires. InstructionModel is a plain
 * holder for those three strings.
 */
using System.Collections.Generic;
using Prism.Navigation;

namespace LiveCapture.ViewModels
{
    public class EcgInstructionsPageViewModel : ViewModelBase
    {
        private List<InstructionModel> items;

        public List<InstructionModel> Items
        {
            get => items;
            set => SetProperty(ref items, value);
        }

        public EcgInstructionsPageViewModel(INavigationService navigationService) : base(navigationService)
        {
            InitItems();
        }

        private void InitItems()
        {
            // List order is display order: device selection first, then two chest-placement steps
            // that share one title key but use different text keys.
            Items = new List<InstructionModel>
            {
                new InstructionModel
                {
                    ImageSource = "Step1.png",
                    StepTitle = Utils.Resources.GetString("EcgDeviceSelectionTitle"),
                    Text = Utils.Resources.GetString("EcgDeviceSelectionText")
                },

                new InstructionModel
                {
                    ImageSource = "Step2.png",
                    StepTitle =
                        Utils.Resources.GetString("EcgDeviceSelectionChestTitle"),
                    Text = Utils.Resources.GetString("EcgDeviceSelectionChestText")
                },

                new InstructionModel
                {
                    ImageSource = "Step3.png",
                    StepTitle = Utils.Resources.GetString("EcgDeviceSelectionChestTitle"),
                    Text = Utils.Resources.GetString("EcgDeviceSelectionChestText2")
                }
            };
        }
    }

    /// <summary>
    /// The setters store values directly and raise no change notification. Values are set once, in
    /// the object initializers.
    /// </summary>
    public class InstructionModel
    {
        private string imageSource;
        private string stepTitle;
        private string text;

        public string ImageSource
        {
            get => imageSource;
            set => imageSource = value;
        }

        public string StepTitle
        {
            get => stepTitle;
            set => stepTitle = value;
        }

        public string Text
        {
            get => text;
            set => text = value;
        }
    }
}
