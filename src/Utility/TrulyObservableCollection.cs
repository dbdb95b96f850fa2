/*
 * Observable collection that also reports changes inside its items. It subscribes to each item's
 * PropertyChanged as items arrive, unsubscribes as they leave, and turns every item property
 * change into a Replace notification for that item at its current index.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;

namespace LiveCapture.Utility
{
	public sealed class TrulyObservableCollection<T> : ObservableCollection<T>
		where T : INotifyPropertyChanged
	{
		public TrulyObservableCollection()
		{
			// Hooked before anything is added, so items passed to the second constructor are
			// subscribed through this handler.
			CollectionChanged += FullObservableCollectionCollectionChanged;
		}

		public TrulyObservableCollection(IEnumerable<T> pItems) : this()
		{
			foreach (var item in pItems)
			{
				this.Add(item);
			}
		}

		private void FullObservableCollectionCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			if (e.NewItems != null)
			{
				foreach (Object item in e.NewItems)
				{
					((INotifyPropertyChanged)item).PropertyChanged += ItemPropertyChanged;
				}
			}
			if (e.OldItems != null)
			{
				foreach (Object item in e.OldItems)
				{
					((INotifyPropertyChanged)item).PropertyChanged -= ItemPropertyChanged;
				}
			}
		}

		/// <summary>
		/// Clear raises a Reset with no old items, so the items are unhooked here first.
		/// </summary>
		protected override void ClearItems()
		{
			foreach (var item in this)
			{
				item.PropertyChanged -= ItemPropertyChanged;
			}
			base.ClearItems();
		}

		private void ItemPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Old and new item are the same object; IndexOf gives its current position, or -1 if
			// the sender is no longer in the collection.
			NotifyCollectionChangedEventArgs args = 
				   new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, sender, sender, this.IndexOf((T)sender));
			OnCollectionChanged(args);
		}
	}
}
