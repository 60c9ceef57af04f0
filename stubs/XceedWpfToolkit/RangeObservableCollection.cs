// Stand-in for the Extended WPF Toolkit type of the same name, written from its callers in this
// tree (005_XceedWpfToolkit: MultiCalendar, CalendarConfig); not the library's code.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;

namespace Xceed.Wpf.Toolkit
{
  /// <summary>
  /// An ObservableCollection that adds many items with one Reset notification instead of one
  /// notification per item.
  /// </summary>
  public class RangeObservableCollection<T> : ObservableCollection<T>
  {
    public RangeObservableCollection()
    {
    }

    public RangeObservableCollection( IEnumerable<T> collection )
      : base( collection )
    {
    }

    public void AddRange( IEnumerable<T> items )
    {
      this.CheckReentrancy();
      bool added = false;
      foreach( T item in items )
      {
        this.Items.Add( item );
        added = true;
      }

      if( !added )
        return;

      this.OnPropertyChanged( new PropertyChangedEventArgs( "Count" ) );
      this.OnPropertyChanged( new PropertyChangedEventArgs( "Item[]" ) );
      this.OnCollectionChanged( new NotifyCollectionChangedEventArgs( NotifyCollectionChangedAction.Reset ) );
    }
  }
}
