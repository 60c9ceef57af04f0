/*
 * ObservableCollection that also reports changes inside its items. It subscribes to
 * PropertyChanged on each added item and unsubscribes from each removed one. When any item
 * changes, the collection raises a change notification named ItemChanged and sets the ItemsChanged
 * flag.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Collections.Specialized;
using System.Collections.Generic;

namespace Quasania.Core.Classes
{
	public sealed class TrulyObservableCollection<T> : ObservableCollection<T>
		where T : INotifyPropertyChanged
	{
		/// <summary>
		/// Only item changes set this flag, and they only set it to true; nothing in the class
		/// clears it, so a caller must reset it.
		/// </summary>
		private bool _itemsChanged = false;

		public bool ItemsChanged
		{
			get { return _itemsChanged; }
			set
			{
				_itemsChanged = value;
				OnPropertyChanged(new PropertyChangedEventArgs("ItemsChanged"));
			}
		}

		public TrulyObservableCollection()
			: base()
		{
			CollectionChanged += TrulyObservableCollectionChanged;
		}

		public TrulyObservableCollection(IEnumerable<T> pItems)
			: this()
		{
			// Adding through Add raises CollectionChanged, so the handler wired in this()
			// subscribes to each initial item.
			foreach (var item in pItems)
			{
				this.Add(item);
			}
		}

		/// <summary>
		/// Replace events fill both NewItems and OldItems, so the new item is hooked and the old
		/// one unhooked in the same call.
		/// </summary>
		private void TrulyObservableCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			if (e.NewItems != null)
			{
				foreach (INotifyPropertyChanged item in e.NewItems)
				{
					item.PropertyChanged += ItemPropertyChanged;
				}
			}
			if (e.OldItems != null)
			{
				foreach (INotifyPropertyChanged item in e.OldItems)
				{
					item.PropertyChanged -= ItemPropertyChanged;
				}
			}
		}

		private void ItemPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// No property named ItemChanged exists on the class. The notification only signals
			// that some item's property changed.
			OnPropertyChanged(new PropertyChangedEventArgs("ItemChanged"));
			ItemsChanged = true;
		}
	}
}
