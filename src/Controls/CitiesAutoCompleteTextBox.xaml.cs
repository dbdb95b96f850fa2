/*
 * Gives a text box that suggests cities from the server as the user types, and exposes the chosen
 * city through SelectedItem. Each text change longer than MinLength starts an asynchronous lookup.
 * Its results fill the suggestion list only if the text has not changed again in the meantime. Up
 * and Down move the list selection, and each move writes the highlighted city into the box. Return
 * and Tab close the list, and Escape clears it. The selection handler detaches the text handler
 * while it writes, so picking a city does not start a new lookup.
 */
using LiveCapture.Domain;
using LiveCapture.Network;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace LiveCapture.Controls
{
    /// <summary>
    /// Interaction logic for CitiesAutoCompleteTextBox.xaml
    /// </summary>
    public partial class CitiesAutoCompleteTextBox : UserControl
    {
        /// <summary>
        /// Set only when a suggestion is picked from the list; typing afterwards neither clears nor
        /// changes it.
        /// </summary>
        public static readonly DependencyProperty SelectedItemProperty = DependencyProperty.Register("SelectedItem", typeof(object), typeof(CitiesAutoCompleteTextBox), new UIPropertyMetadata(null));
        /// <summary>
        /// The text must be strictly longer than this, so the default of 0 queries from the first
        /// character and a value of 2 waits for the third.
        /// </summary>
        public static readonly DependencyProperty MinLengthProperty = DependencyProperty.Register("MinLength", typeof(int), typeof(CitiesAutoCompleteTextBox), new UIPropertyMetadata(0));

        #region Constructor

        public CitiesAutoCompleteTextBox()
        {
            InitializeComponent();

            suggestionListBox.Visibility = Visibility.Collapsed;

            autoTextBox.TextChanged += AutoTextBox_TextChanged;
            // Only hides the list and keeps its items, so that regaining focus can show the same
            // suggestions again.
            autoTextBox.LostFocus += (s, e) => { suggestionListBox.Visibility = Visibility.Collapsed; };
            autoTextBox.GotFocus += (s, e) =>
            {
                if (suggestionListBox.ItemsSource != null)
                {
                    suggestionListBox.Visibility = Visibility.Visible;
                }
            };
            autoTextBox.PreviewKeyDown += AutoTextBox_PreviewKeyDown;
            suggestionListBox.SelectionChanged += SuggestionListBox_SelectionChanged;
        }

        #endregion

        #region Properties

        public object SelectedItem
        {
            get { return GetValue(SelectedItemProperty); }
            set { SetValue(SelectedItemProperty, value); }
        }

        public int MinLength
        {
            get { return (int)GetValue(MinLengthProperty); }
            set { SetValue(MinLengthProperty, value); }
        }

        #endregion

        #region Private Events

        private async void AutoTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (autoTextBox.Text.Length > MinLength)
            {
                var text = autoTextBox.Text;
                // Escaping keeps spaces or ampersands in a city name from breaking the query, for
                // example "New York" becomes "New%20York".
                var url = $"cities/by-name-starts-with?name={System.Uri.EscapeDataString(text)}";
                List<City> result;
                try
                {
                    result = await HttpServices.Instance.GetListAsync<City>(url, -1);
                }
                catch (System.Exception ex)
                {
                    // A failed lookup (no network, ended session) only leaves the suggestions as they are.
                    Logger.Error(ex, nameof(AutoTextBox_TextChanged));
                    return;
                }
                // A lookup that finishes after the text changed again is outdated.
                if (text != autoTextBox.Text) return;
                // An empty result also clears the items, so refocusing the box will not reopen an
                // outdated list.
                if (result.Count > 0)
                {
                    suggestionListBox.ItemsSource = result;
                    suggestionListBox.Visibility = Visibility.Visible;
                }
                else
                {
                    suggestionListBox.Visibility = Visibility.Collapsed;
                    suggestionListBox.ItemsSource = null;
                }
            }
            else
            {
                suggestionListBox.Visibility = Visibility.Collapsed;
                suggestionListBox.ItemsSource = null;
            }
        }

        private void AutoTextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Down stops at the last item; with nothing selected (index -1) it selects the first.
            // Each change raises SelectionChanged, which copies the item into the text box.
            if (e.Key == Key.Down && suggestionListBox.SelectedIndex < suggestionListBox.Items.Count - 1)
            {
                suggestionListBox.SelectedIndex++;
            }

            // Up can step back to -1, which deselects; the selection handler then leaves the text
            // as it is.
            if (e.Key == Key.Up && suggestionListBox.SelectedIndex > -1)
            {
                suggestionListBox.SelectedIndex--;
            }

            if (e.Key == Key.Return || e.Key == Key.Tab)
            {
                suggestionListBox.Visibility = Visibility.Collapsed;
                // Return is consumed so it goes no further, while Tab stays unhandled so focus
                // still moves on.
                e.Handled = e.Key == Key.Return;
            }

            if (e.Key == Key.Escape)
            {
                // Clearing the items, not just hiding them, stops the focus handler from reopening
                // the list.
                suggestionListBox.ItemsSource = null;
                suggestionListBox.Visibility = Visibility.Collapsed;
            }
        }

        private void SuggestionListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Skips selection changes that happen while there are no suggestions.
            if (suggestionListBox.ItemsSource != null)
            {
                // Without detaching, writing the chosen city below would start a new lookup and
                // replace the list just used.
                autoTextBox.TextChanged -= AutoTextBox_TextChanged;

                if (suggestionListBox.SelectedIndex != -1)
                {
                    // The box shows whatever the city's ToString returns.
                    autoTextBox.Text = suggestionListBox.SelectedItem.ToString();
                    SelectedItem = suggestionListBox.SelectedItem;
                    suggestionListBox.Visibility = Visibility.Collapsed;
                }

                autoTextBox.TextChanged += AutoTextBox_TextChanged;
            }
        }

        #endregion
    }
}
