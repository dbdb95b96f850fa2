/*
 * Gives screens a loading flag and text. Property setters route through SetField, which stores a
 * changed value and raises PropertyChanged with the calling property's name, so bindings refresh.
 */
using LiveCapture.Properties;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace LiveCapture.ViewModel
{
    public abstract class BaseViewModel : INotifyPropertyChanged
    {
        private bool isLoading;

        public bool IsLoading
        {
            get { return isLoading; }
            set { SetField(ref isLoading, value); }
        }

        /// <summary>
        /// Starts from the localized PleaseWait resource, so the indicator has text before any
        /// screen sets one.
        /// </summary>
        private string loadingText = Resources.PleaseWait;

        public string LoadingText
        {
            get { return loadingText; }
            set { SetField(ref loadingText, value); }
        }

        #region SetField
        protected bool SetField<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            // Equal values return false without raising the event, so setting the same value again
            // does not refresh bindings.
            if (EqualityComparer<T>.Default.Equals(field, value))
            {
                return false;
            }

            field = value;

            OnPropertyChanged(propertyName);

            return true;
        }
        #endregion SetField

        #region PropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(string propertyName)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion PropertyChanged
    }
}
