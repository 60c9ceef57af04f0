/*
 * Keeps per-day flag arrays for the month shown by one WPF Calendar, so its day buttons can be
 * painted as selected, dragged, highlighted, today or blacked out. A config is attached to a
 * Calendar through the ConfigObject attached property, which sets its Calendar property. That
 * hooks the calendar's Loaded and display events, and once the calendar is loaded the config binds
 * four date lists from the nearest MultiCalendar ancestor and builds the arrays. Replacing a list,
 * or changing its contents (heard through weak collection-changed listening), resets or updates
 * the matching array and raises an event. The brush and template getters then read the arrays,
 * each indexed by day of month for the calendar's current DisplayDate month.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Media;
using Xceed.Wpf.Toolkit.Core;
using Xceed.Wpf.Toolkit.Core.Utilities;

namespace Xceed.Wpf.Toolkit
{
  /// <summary>
  /// Derives from DependencyObject so the four date lists can be data-bound from the MultiCalendar.
  /// Implements IWeakEventListener so that listening to those collections goes through
  /// CollectionChangedEventManager instead of direct event subscriptions.
  /// </summary>
  internal class CalendarConfig : DependencyObject, IWeakEventListener
  {
    #region ConfigObjectProperty

    /// <summary>
    /// Meant to be set on a Calendar; its change callback links the config to that calendar.
    /// Setting it on anything that is not a Calendar has no effect.
    /// </summary>
    internal static readonly DependencyProperty ConfigObjectProperty = DependencyProperty.RegisterAttached(
      "ConfigObject",
      typeof( CalendarConfig ),
      typeof( CalendarConfig ),
      new PropertyMetadata( OnConfigObjectChanged ) );

    internal static void SetConfigObject( DependencyObject obj, CalendarConfig calendarConfig )
    {
      obj.SetValue( ConfigObjectProperty, calendarConfig );
    }

    internal static CalendarConfig GetConfigObject( DependencyObject obj )
    {
      return ( CalendarConfig )obj.GetValue( ConfigObjectProperty );
    }

    private static void OnConfigObjectChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
    {
      var calendar = d as Calendar;
      if( calendar == null )
        return;

      var oldCalendarConfig = e.OldValue as CalendarConfig;
      if( oldCalendarConfig != null )
      {
        // The old config is unlinked only if it still points at this calendar, so a config already
        // moved to another calendar keeps its new link.
        if( oldCalendarConfig.Calendar == calendar )
          oldCalendarConfig.Calendar = null;
      }

      var newCalendarConfig = e.NewValue as CalendarConfig;
      if( newCalendarConfig != null )
      {
        newCalendarConfig.Calendar = calendar;
      }
    }

    #endregion

    #region BlackoutDatesProperty

    /// <summary>
    /// Private dependency property so that InitBindings can bind it to the MultiCalendar's
    /// BlackoutDates; it defaults to null.
    /// </summary>
    private static readonly DependencyProperty BlackoutDatesProperty = DependencyProperty.Register(
      "BlackoutDates",
      typeof( IList<CalendarDateRange> ),
      typeof( CalendarConfig ),
      new PropertyMetadata( null, OnBlackoutDatesChanged ) );

    private IList<CalendarDateRange> BlackoutDates
    {
      get
      {
        return ( IList<CalendarDateRange> )GetValue( BlackoutDatesProperty );
      }
      set
      {
        SetValue( BlackoutDatesProperty, value );
      }
    }

    private static void OnBlackoutDatesChanged( DependencyObject o, DependencyPropertyChangedEventArgs e )
    {
      var calendarConfig = o as CalendarConfig;
      if( calendarConfig != null )
        calendarConfig.OnBlackoutDatesChanged( ( IList<CalendarDateRange> )e.OldValue, ( IList<CalendarDateRange> )e.NewValue );
    }

    /// <summary>
    /// Moves the weak collection listener from the old list to the new one, then clears and refills
    /// the blackout bits, raising BlackoutChanged only if something was cleared or set. Before the
    /// calendar is loaded the bit array is null, so both steps return false and no event is raised.
    /// </summary>
    protected virtual void OnBlackoutDatesChanged( IList<CalendarDateRange> oldValue, IList<CalendarDateRange> newValue )
    {
      if( oldValue is INotifyCollectionChanged )
        CollectionChangedEventManager.RemoveListener( ( INotifyCollectionChanged )oldValue, this );
      if( newValue is INotifyCollectionChanged )
        CollectionChangedEventManager.AddListener( ( INotifyCollectionChanged )newValue, this);

      // Reset must run before update, because the update only sets bits; without the reset, days
      // from the previous list would stay marked.
      var reset = ResetBlackoutBitArray();
      var update = UpdateBlackoutBitArray();

      if( reset || update )
        OnBlackoutChanged();
    }  

    #endregion //BlackoutDates

    #region DraggingDatesProperty

    private static readonly DependencyProperty DraggingDatesProperty = DependencyProperty.Register(
      "DraggingDates",
      typeof( IList<DateTime> ),
      typeof( CalendarConfig ),
      new PropertyMetadata( null, OnDraggingDatesChanged ) );

    private IList<DateTime> DraggingDates
    {
      get
      {
        return ( IList<DateTime> )GetValue( DraggingDatesProperty );
      }
      set
      {
        SetValue( DraggingDatesProperty, value );
      }
    }

    private static void OnDraggingDatesChanged( DependencyObject o, DependencyPropertyChangedEventArgs e )
    {
      var calendarConfig = o as CalendarConfig;
      if( calendarConfig != null )
        calendarConfig.OnDraggingDatesChanged( ( IList<DateTime> )e.OldValue, ( IList<DateTime> )e.NewValue );
    }

    /// <summary>
    /// Same listener swap and clear-then-refill as for blackout dates, reported through
    /// DraggingChanged.
    /// </summary>
    protected virtual void OnDraggingDatesChanged( IList<DateTime> oldValue, IList<DateTime> newValue )
    {
      if( oldValue is INotifyCollectionChanged )
        CollectionChangedEventManager.RemoveListener( ( INotifyCollectionChanged )oldValue, this );
      if( newValue is INotifyCollectionChanged )
        CollectionChangedEventManager.AddListener( ( INotifyCollectionChanged )newValue, this );

      var reset = ResetDraggingBitArray();
      var update = UpdateDraggingBitArray();

      if( reset || update )
        OnDraggingChanged();
    }

    #endregion //DraggingDates

    #region CalendarProperty

    private static readonly DependencyProperty CalendarProperty = DependencyProperty.Register(
      "Calendar",
      typeof( Calendar ),
      typeof( CalendarConfig ),
      new PropertyMetadata( null, OnCalendarChanged ) );

    private Calendar Calendar
    {
      get
      {
        return ( Calendar )GetValue( CalendarProperty );
      }
      set
      {
        SetValue( CalendarProperty, value );
      }
    }

    private static void OnCalendarChanged( DependencyObject o, DependencyPropertyChangedEventArgs e )
    {
      var calendarConfig = o as CalendarConfig;
      if( calendarConfig != null )
        calendarConfig.OnCalendarChanged( ( Calendar )e.OldValue, ( Calendar )e.NewValue );
    }

    /// <summary>
    /// Handlers move from the old calendar to the new one, so the config stops reacting to a
    /// calendar it no longer serves.
    /// </summary>
    protected virtual void OnCalendarChanged( Calendar oldValue, Calendar newValue )
    {
      if( oldValue != null )
      {
        oldValue.Loaded -= Calendar_Loaded;
        oldValue.DisplayDateChanged -= DisplayDateChanged;
        oldValue.DisplayModeChanged -= DisplayModeChanged;
      }

      if( newValue != null )
      {
        newValue.Loaded += Calendar_Loaded;
        newValue.DisplayDateChanged += DisplayDateChanged;
        newValue.DisplayModeChanged += DisplayModeChanged;

        // A calendar that is already loaded will not raise Loaded again, so the setup runs here
        // instead. InitBindings comes first because the arrays are filled from the lists it binds.
        if( newValue.IsLoaded )
        {
          InitBindings( newValue );
          CreateBitArrays();
        }
      }
    }

    #endregion //Calendar

    #region HighlightedDatesProperty

    private static readonly DependencyProperty HighlightedDatesProperty = DependencyProperty.Register(
      "HighlightedDates",
      typeof( IList<DateTime> ),
      typeof( CalendarConfig ),
      new PropertyMetadata( null, OnHighlightedDatesChanged ) );

    private IList<DateTime> HighlightedDates
    {
      get
      {
        return ( IList<DateTime> )GetValue( HighlightedDatesProperty );
      }
      set
      {
        SetValue( HighlightedDatesProperty, value );
      }
    }

    private static void OnHighlightedDatesChanged( DependencyObject o, DependencyPropertyChangedEventArgs e )
    {
      var calendarConfig = o as CalendarConfig;
      if( calendarConfig != null )
        calendarConfig.OnHighlightedDatesChanged( ( IList<DateTime> )e.OldValue, ( IList<DateTime> )e.NewValue );
    }

    /// <summary>
    /// Same listener swap and clear-then-refill, reported through HighlightedChanged.
    /// </summary>
    protected virtual void OnHighlightedDatesChanged( IList<DateTime> oldValue, IList<DateTime> newValue )
    {
      if( oldValue is INotifyCollectionChanged )
        CollectionChangedEventManager.RemoveListener( ( INotifyCollectionChanged )oldValue, this );
      if( newValue is INotifyCollectionChanged )
        CollectionChangedEventManager.AddListener( ( INotifyCollectionChanged )newValue, this );

      var reset = ResetHighlightedBitArray();
      var update = UpdateHighlightedBitArray();

      if( reset || update )
        OnHighlightedChanged();
    }

    #endregion //HighlightedDates

    #region SelectedDatesProperty

    private static readonly DependencyProperty SelectedDatesProperty = DependencyProperty.Register(
      "SelectedDates",
      typeof( IList<DateTime> ),
      typeof( CalendarConfig ),
      new PropertyMetadata( null, OnSelectedDatesChanged ) );

    private IList<DateTime> SelectedDates
    {
      get
      {
        return ( IList<DateTime> )GetValue( SelectedDatesProperty );
      }
      set
      {
        SetValue( SelectedDatesProperty, value );
      }
    }

    private static void OnSelectedDatesChanged( DependencyObject o, DependencyPropertyChangedEventArgs e )
    {
      var calendarConfig = o as CalendarConfig;
      if( calendarConfig != null )
        calendarConfig.OnSelectedDatesChanged( ( IList<DateTime> )e.OldValue, ( IList<DateTime> )e.NewValue );
    }

    /// <summary>
    /// For selection, the reset and update steps also clear and refill the Calendar's own
    /// SelectedDates, not only the bits.
    /// </summary>
    protected virtual void OnSelectedDatesChanged( IList<DateTime> oldValue, IList<DateTime> newValue )
    {
      if( oldValue is INotifyCollectionChanged )
        CollectionChangedEventManager.RemoveListener( ( INotifyCollectionChanged )oldValue, this );
      if( newValue is INotifyCollectionChanged )
        CollectionChangedEventManager.AddListener( ( INotifyCollectionChanged )newValue, this );

      var reset = ResetSelectedBitArray();
      var update = UpdateSelectedBitArray();

      if( reset || update )
        OnSelectionChanged();
    }

    #endregion //SelectedDates

    #region Private bit arrays

    /// <summary>
    /// Nearest MultiCalendar ancestor, found in InitBindings; it supplies the brushes, the blackout
    /// template and the date lists. It stays null if the calendar has no such ancestor.
    /// </summary>
    MultiCalendar _multiCalendar;
    /// <summary>
    /// Each array holds one bit per day of the displayed month plus an unused slot 0, so a
    /// DateTime.Day indexes it directly. All four arrays are null until CreateBitArrays runs.
    /// </summary>
    System.Collections.BitArray _selectedBitArray;
    System.Collections.BitArray _highlightedBitArray;
    System.Collections.BitArray _draggingBitArray;
    System.Collections.BitArray _blackoutBitArray;

    #endregion

    #region Methods

    #region internal

    /// <summary>
    /// Priority order is selected or dragged, then mouse-over, then highlighted, then today, else
    /// null. The button's DataContext must be a DateTime; only its Day is used, because the arrays
    /// describe the displayed month alone.
    /// </summary>
    internal Brush GetCalculatedBackground( CalendarDayButton button )
    {
      if( button == null || button.IsInactive )
        return null;
      
      if( IsDaySelected( ( ( DateTime )button.DataContext ).Day ) || IsDayDragged( ( ( DateTime )button.DataContext ).Day ) )
      {
        return _multiCalendar.CalendarButtonSelectedBackground;
      }
      else if( button.IsMouseOver )
      {
        return _multiCalendar.CalendarButtonMouseOverBackground;
      }
      else if( IsDayHighlighted( ( ( DateTime )button.DataContext ).Day ) )
      {
        return _multiCalendar.CalendarButtonHighlightedBackground;
      }
      else if( button.IsToday )
      {
        return _multiCalendar.CalendarButtonTodayBackground;
      }

      return null;
    }

    /// <summary>
    /// Uses the same priority as the background, but inactive days and days with no state fall back
    /// to the MultiCalendar's Foreground instead of null.
    /// </summary>
    internal Brush GetCalculatedForeground( CalendarDayButton button )
    {
      if( button == null )
        return null;
      
      if( button.IsInactive )
      {
        return _multiCalendar.Foreground;
      }      
      else if( IsDaySelected( ( ( DateTime )button.DataContext ).Day ) || IsDayDragged( ( ( DateTime )button.DataContext ).Day ) )
      {
        return _multiCalendar.CalendarButtonSelectedForeground;
      }
      else if( button.IsMouseOver )
      {
        return _multiCalendar.CalendarButtonMouseOverForeground;
      }
      else if( IsDayHighlighted( ( ( DateTime )button.DataContext ).Day ) )
      {
        return _multiCalendar.CalendarButtonHighlightedForeground;
      }
      else if( button.IsToday )
      {
        return _multiCalendar.CalendarButtonTodayForeground;
      }

      return _multiCalendar.Foreground;
    }

    /// <summary>
    /// Only a focused, active day gets a border. Unlike the other getters, this one also returns
    /// null when no MultiCalendar was found.
    /// </summary>
    internal Brush GetCalculatedBorderBrush( CalendarDayButton button )
    {
      if( button == null || _multiCalendar == null || button.IsInactive )
        return null;

      if( button.IsFocused )
        return _multiCalendar.CalendarButtonCurrentDateBorderBrush;

      return null;
    }

    /// <summary>
    /// Returns the blackout template for an active day whose blackout bit is set, otherwise null.
    /// </summary>
    internal DataTemplate GetCalculatedBlackoutDataTemplate( CalendarDayButton button )
    {
      if( button == null || button.IsInactive )
        return null;

      if( IsDayBlackouted( ( ( DateTime )button.DataContext ).Day ) )
        return _multiCalendar.CalendarButtonBlackoutDataTemplate;

      return null;
    }

    internal event EventHandler BlackoutChanged;
    internal void OnBlackoutChanged()
    {
      // The handler is copied to a local first, so a handler removed between the null check and
      // the call is not invoked as null.
      var handler = BlackoutChanged;
      if( handler != null )
        handler( this, EventArgs.Empty );
    }

    /// <summary>
    /// True when some highlighted date has the displayed month and year. The result comes from
    /// comparing FirstOrDefault against default(DateTime), which is what FirstOrDefault returns
    /// when nothing matches.
    /// </summary>
    internal bool IsCalendarContainingHighlightedDates()
    {
      if( HighlightedDates != null )
      {
        return HighlightedDates.FirstOrDefault( x => x.Month == Calendar.DisplayDate.Month && x.Year == Calendar.DisplayDate.Year ) != default( DateTime );
      }

      return false;
    }

    internal bool IsCalendarContainingSelectedDates()
    {
      if( SelectedDates != null )
      {
        return SelectedDates.FirstOrDefault( x => x.Month == Calendar.DisplayDate.Month && x.Year == Calendar.DisplayDate.Year ) != default( DateTime );
      }

      return false;
    }

    internal bool IsCalendarContainingTodayDate()
    {
      // DateTime.Now is local time, so this compares today's local month and year with the
      // displayed month and year.
      var today = DateTime.Now;

      if( today.Month == Calendar.DisplayDate.Month && today.Year == Calendar.DisplayDate.Year )
        return true;

      return false;
    }

    internal bool IsCalendarContainingBlackoutDates()
    {
      // A range counts whenever it overlaps the displayed month, not only when it starts or ends
      // in it; see IsRangeInDisplayedMonth.
      return BlackoutDates != null && BlackoutDates.FirstOrDefault( x => IsRangeInDisplayedMonth( x ) ) != null;
    }

    internal event EventHandler CalendarDisplayDateChanged;
    private void OnCalendarDisplayDateChanged()
    {
      var handler = CalendarDisplayDateChanged;
      if( handler != null )
        handler( this, EventArgs.Empty );
    }

    internal event EventHandler DraggingChanged;
    private void OnDraggingChanged()
    {
      var handler = DraggingChanged;
      if( handler != null )
        handler( this, EventArgs.Empty );
    }

    internal event EventHandler HighlightedChanged;
    internal void OnHighlightedChanged()
    {
      var handler = HighlightedChanged;
      if( handler != null )
        handler( this, EventArgs.Empty );
    }

    internal event EventHandler SelectionChanged;
    internal void OnSelectionChanged()
    {
      var handler = SelectionChanged;
      if( handler != null )
        handler( this, EventArgs.Empty );
    }

    internal event EventHandler TodayDateChanged;
    internal void OnTodayDateChanged()
    {
      var handler = TodayDateChanged;
      if( handler != null )
        handler( this, EventArgs.Empty );
    }

    #endregion

    #region private

    private void CreateBitArrays()
    {
      // Sizes all four arrays for the displayed month; for a 28-day month each gets 29 bits, with
      // days at indices 1 to 28. Selected, highlighted and blackout bits are then filled from the
      // bound lists, while dragging bits start cleared and are set only by dragging changes. This
      // runs again on each display-date change, so the arrays from the previous month are replaced
      // rather than cleared.
      var days = DateTime.DaysInMonth( Calendar.DisplayDate.Year, Calendar.DisplayDate.Month );

      _selectedBitArray = new System.Collections.BitArray( days + 1 );
      _highlightedBitArray = new System.Collections.BitArray( days + 1 );
      _draggingBitArray = new System.Collections.BitArray( days + 1 );
      _blackoutBitArray = new System.Collections.BitArray( days + 1 );

      UpdateSelectedBitArray();
      UpdateHighlightedBitArray();
      UpdateBlackoutBitArray();
    }

    private void InitBindings( Calendar calendar )
    {
      // Binds the four private list properties to the MultiCalendar properties of the same names.
      // Each binding that delivers a list runs that property's change callback, which attaches the
      // collection listener. Without a MultiCalendar ancestor nothing is bound and the lists stay
      // null.
      _multiCalendar = TreeHelper.FindParent<MultiCalendar>( calendar );
      if( _multiCalendar != null )
      {
        var bindingSelectedDates = new Binding( "SelectedDates" )
        {
          Source = _multiCalendar
        };
        BindingOperations.SetBinding( this, SelectedDatesProperty, bindingSelectedDates );
        var bindingHighlightedDates = new Binding( "HighlightedDates" )
        {
          Source = _multiCalendar
        };
        BindingOperations.SetBinding( this, HighlightedDatesProperty, bindingHighlightedDates );
        var bindingDraggingDates = new Binding( "DraggingDates" )
        {
          Source = _multiCalendar
        };
        BindingOperations.SetBinding( this, DraggingDatesProperty, bindingDraggingDates );
        var bindingBlackoutDates = new Binding( "BlackoutDates" )
        {
          Source = _multiCalendar
        };
        BindingOperations.SetBinding( this, BlackoutDatesProperty, bindingBlackoutDates );
      }
    }

    /// <summary>
    /// Sets a bit for each highlighted date in the displayed month and returns true if at least one
    /// exists. It never clears bits, so callers reset first when the whole list changes.
    /// </summary>
    private bool UpdateHighlightedBitArray()
    {
      if( _highlightedBitArray != null && IsCalendarContainingHighlightedDates() && HighlightedDates != null )
      {
        foreach( var date in HighlightedDates.Where( x => x.Month == Calendar.DisplayDate.Month && x.Year == Calendar.DisplayDate.Year ) )
        {
          _highlightedBitArray[ date.Day ] = true;
        }
        return true;
      }

      return false;
    }

    /// <summary>
    /// Incremental form used for collection changes: new items are marked first, then old items are
    /// unmarked, so a day present in both lists ends up cleared. Dates outside the displayed month
    /// are skipped, and changed becomes true for any in-month item even if its bit already held
    /// that value.
    /// </summary>
    private bool UpdateHighlightedBitArray( System.Collections.IList oldValue, System.Collections.IList newValue )
    {
      bool changed = false;

      if( newValue != null )
      {
        foreach( DateTime val in newValue )
        {
          if( val.Month == Calendar.DisplayDate.Month && val.Year == Calendar.DisplayDate.Year )
          {
            _highlightedBitArray[ val.Day ] = true;
            changed = true;
          }
        }
      }

      if( oldValue != null )
      {
        foreach( DateTime val in oldValue )
        {
          if( val.Month == Calendar.DisplayDate.Month && val.Year == Calendar.DisplayDate.Year )
          {
            _highlightedBitArray[ val.Day ] = false;
            changed = true;
          }
        }
      }

      return changed;
    }

    /// <summary>
    /// Each bit is boxed to bool? so LINQ Any can scan the array. The array is cleared, and true
    /// returned, only when some bit was set, so callers raise no event for an array that was
    /// already empty.
    /// </summary>
    private bool ResetHighlightedBitArray()
    {
      if( _highlightedBitArray != null )
      {
        var any = _highlightedBitArray.Cast<bool?>().Any( x => x == true );
        if( any )
        {
          _highlightedBitArray.SetAll( false );
          return true;
        }
      }

      return false;
    }

    private bool UpdateDraggingBitArray()
    {
      // Works like the highlighted update, but the check for an in-month date is done inline with
      // FirstOrDefault rather than through a helper.
      if( _draggingBitArray != null && DraggingDates != null )
      {
        if( DraggingDates.FirstOrDefault( x => x.Month == Calendar.DisplayDate.Month && x.Year == Calendar.DisplayDate.Year ) != default( DateTime ) )
        {
          foreach( var date in DraggingDates.Where( x => x.Month == Calendar.DisplayDate.Month && x.Year == Calendar.DisplayDate.Year ) )
          {
            _draggingBitArray[ date.Day ] = true;
          }
          return true;
        }
      }

      return false;
    }

    /// <summary>
    /// Incremental dragging update, following the same order and rules as the highlighted one.
    /// </summary>
    private bool UpdateDraggingBitArray( System.Collections.IList oldValue, System.Collections.IList newValue )
    {
      bool changed = false;

      if( newValue != null )
      {
        foreach( DateTime val in newValue )
        {
          if( val.Month == Calendar.DisplayDate.Month && val.Year == Calendar.DisplayDate.Year )
          {
            _draggingBitArray[ val.Day ] = true;
            changed = true;
          }
        }
      }

      if( oldValue != null )
      {
        foreach( DateTime val in oldValue )
        {
          if( val.Month == Calendar.DisplayDate.Month && val.Year == Calendar.DisplayDate.Year )
          {
            _draggingBitArray[ val.Day ] = false;
            changed = true;
          }
        }
      }

      return changed;
    }

    private bool ResetDraggingBitArray()
    {
      if( _draggingBitArray != null )
      {
        var any = _draggingBitArray.Cast<bool?>().Any( x => x == true );
        if( any )
        {
          _draggingBitArray.SetAll( false );
          return true;
        }
      }

      return false;
    }

    /// <summary>
    /// Marks every range that overlaps the displayed month; changed reports whether any range was
    /// applied.
    /// </summary>
    private bool UpdateBlackoutBitArray()
    {
      bool changed = false;

      if( _blackoutBitArray != null && IsCalendarContainingBlackoutDates() )
      {
        if( BlackoutDates != null )
        {
          foreach( var range in BlackoutDates.Where( x => IsRangeInDisplayedMonth( x ) ) )
          {
            if( UpdateBlackoutBitArrayCore( range, true ) )
              changed = true;
          }
        }
      }

      return changed;
    }

    /// <summary>
    /// Collection-change form: ranges from NewItems are marked, then ranges from OldItems are
    /// unmarked, each clipped to the displayed month by UpdateBlackoutBitArrayCore.
    /// </summary>
    private bool UpdateBlackoutBitArray( System.Collections.IList oldValue, System.Collections.IList newValue )
    {
      bool changed = false;

      if( newValue != null )
      {
        foreach( CalendarDateRange range in newValue )
        {
          if( UpdateBlackoutBitArrayCore( range, true ) )
            changed = true;
        }
      }

      if( oldValue != null )
      {
        foreach( CalendarDateRange range in oldValue )
        {
          if( UpdateBlackoutBitArrayCore( range, false ) )
            changed = true;
        }
      }

      return changed;
    }

    private bool IsRangeInDisplayedMonth( CalendarDateRange range )
    {
      // Folds year and month into one month count so ranges spanning a year boundary compare
      // correctly. For month 3 of year Y the key is 12Y+3. A range starting in month 12 of year
      // Y-1 has key 12Y, which is not above the key, and one ending in month 1 of year Y+1 has key
      // 12Y+13, which is not below it, so that range counts.
      var displayedMonth = Calendar.DisplayDate.Year * 12 + Calendar.DisplayDate.Month;
      return range.Start.Year * 12 + range.Start.Month <= displayedMonth
          && range.End.Year * 12 + range.End.Month >= displayedMonth;
    }

    private bool UpdateBlackoutBitArrayCore( CalendarDateRange range, bool setValue )
    {
      var days = DateTime.DaysInMonth( Calendar.DisplayDate.Year, Calendar.DisplayDate.Month );

      if( IsRangeInDisplayedMonth( range ) )
      {
        // Clipping: the start day is used only if the range starts in the displayed month,
        // otherwise day 1. The end day is used only if the range ends in it, otherwise the month's
        // last day. For a 30-day month and a range from day 28 into the next month, bits 28 to 30
        // are written.
        var startIndex = ( range.Start.Month == Calendar.DisplayDate.Month && range.Start.Year == Calendar.DisplayDate.Year ) ? range.Start.Day : 1;
        var endIndex = ( range.End.Month == Calendar.DisplayDate.Month && range.End.Year == Calendar.DisplayDate.Year ) ? range.End.Day : days;
        for( int i = startIndex; i <= endIndex; i++ )
        {
          _blackoutBitArray[ i ] = setValue;
        }
        return true;
      }

      return false;
    }

    private bool ResetBlackoutBitArray()
    {
      if( _blackoutBitArray != null )
      {
        var any = _blackoutBitArray.Cast<bool?>().Any( x => x == true );
        if( any )
        {
          _blackoutBitArray.SetAll( false );
          return true;
        }
      }

      return false;
    }

    private bool UpdateSelectedBitArray()
    {
      // Besides setting bits, this adds each in-month date to the Calendar's SelectedDates, so the
      // calendar's own selection follows the bound list.
      if( _selectedBitArray != null && IsCalendarContainingSelectedDates() && SelectedDates != null )
      {
        foreach( var date in SelectedDates.Where( x => x.Month == Calendar.DisplayDate.Month && x.Year == Calendar.DisplayDate.Year ) )
        {
          _selectedBitArray[ date.Day ] = true;
          Calendar.SelectedDates.Add( date );
        }
        return true;
      }

      return false;
    }

    private bool UpdateSelectedBitArray( System.Collections.IList oldValue, System.Collections.IList newValue )
    {
      bool changed = false;

      if( newValue != null )
      {
        // Dates from NewItems are added to both the bits and the Calendar's SelectedDates before
        // the dates from OldItems are removed from both.
        foreach( DateTime val in newValue.Cast<DateTime>().Where( x => x.Month == Calendar.DisplayDate.Month && x.Year == Calendar.DisplayDate.Year ) )
        {
          _selectedBitArray[ val.Day ] = true;
          Calendar.SelectedDates.Add( val );
          changed = true;
        }
      }

      if( oldValue != null )
      {
        foreach( DateTime val in oldValue )
        {
          if( val.Month == Calendar.DisplayDate.Month && val.Year == Calendar.DisplayDate.Year )
          {
            _selectedBitArray[ val.Day ] = false;
            Calendar.SelectedDates.Remove( val );
            changed = true;
          }
        }
      }

      return changed;
    }

    private bool ResetSelectedBitArray()
    {
      if( _selectedBitArray != null )
      {
        // The Calendar's SelectedDates is cleared together with the bits, but only when at least
        // one bit was set.
        var any = _selectedBitArray.Cast<bool?>().Any( x => x == true );
        if( any )
        {
          _selectedBitArray.SetAll( false );
          Calendar.SelectedDates.Clear();
          return true;
        }
      }

      return false;
    }

    private bool IsDaySelected( int day )
    {
      // Day numbers past the array's end return false. For example, day 31 checked against a
      // 30-day month's 31-bit array is rejected here rather than indexed.
      if( day >= _selectedBitArray.Count )
        return false;

      return _selectedBitArray[ day ];
    }

    private bool IsDayHighlighted( int day )
    {
      if( day >= _highlightedBitArray.Count )
        return false;

      return _highlightedBitArray[ day ];
    }

    private bool IsDayDragged( int day )
    {
      if( day >= _draggingBitArray.Count )
        return false;

      return _draggingBitArray[ day ];
    }

    private bool IsDayBlackouted( int day )
    {
      if( day >= _blackoutBitArray.Count )
        return false;

      return _blackoutBitArray[ day ];
    }

    #endregion

    #region Event Handlers

    private void Calendar_Loaded( object sender, RoutedEventArgs e )
    {
      // Runs when the calendar loads after the config was attached; it binds first and then builds
      // the arrays, the same order used in OnCalendarChanged.
      var calendar = sender as Calendar;
      if( calendar == null )
        return;

      InitBindings( calendar );
      CreateBitArrays();
    }

    private void SelectedDates_CollectionChanged( object sender, NotifyCollectionChangedEventArgs e )
    {
      var coll = sender as RangeObservableCollection<DateTime>;
      // Only a RangeObservableCollection sender can count as non-empty; for any other collection
      // type, a Reset is handled as a full clear.
      var senderCollectionNotEmpty = coll != null && coll.Count != 0;

      if( e.Action == NotifyCollectionChangedAction.Reset )
      {
        if( !senderCollectionNotEmpty )
        {
          if( ResetSelectedBitArray() )
            OnSelectionChanged();
        }
        else
        {
          // The bits are cleared first and then set for the full list, so dates dropped by the
          // Reset are unmarked.
          var reset = ResetSelectedBitArray();
          var update = UpdateSelectedBitArray();
          if( reset || update )
            OnSelectionChanged();
        }
      }
      else
      {
        // Non-Reset actions apply only the dates carried in OldItems and NewItems.
        if( UpdateSelectedBitArray( e.OldItems, e.NewItems ) )
          OnSelectionChanged();
      }
    }

    private void HighlightedDates_CollectionChanged( object sender, NotifyCollectionChangedEventArgs e )
    {
      if( e.Action == NotifyCollectionChangedAction.Reset )
      {
        // A Reset of highlighted dates only clears the bits; unlike selected and dragging dates,
        // the list is not read again.
        if( ResetHighlightedBitArray() )
          OnHighlightedChanged();
      }
      else
      {
        if( UpdateHighlightedBitArray( e.OldItems, e.NewItems ) )
          OnHighlightedChanged();
      }
    }

    private void DraggingDates_CollectionChanged( object sender, NotifyCollectionChangedEventArgs e )
    {
      var coll = sender as RangeObservableCollection<DateTime>;
      var senderCollectionNotEmpty = coll != null && coll.Count != 0;

      // With a non-empty RangeObservableCollection sender, the dragging bits are cleared and then
      // set again from the whole list; otherwise they are only cleared.
      if( e.Action == NotifyCollectionChangedAction.Reset )
      {
        if( !senderCollectionNotEmpty )
        {
          if( ResetDraggingBitArray() )
            OnDraggingChanged();
        }
        else
        {
          var reset = ResetDraggingBitArray();
          var update = UpdateDraggingBitArray();
          if( reset || update )
            OnDraggingChanged();
        }
      }
      else
      {
        if( UpdateDraggingBitArray( e.OldItems, e.NewItems ) )
          OnDraggingChanged();
      }
    }

    private void BlackoutDates_CollectionChanged( object sender, NotifyCollectionChangedEventArgs e )
    {
      if( e.Action == NotifyCollectionChangedAction.Reset )
      {
        // A Reset of blackout ranges only clears the bits, as with highlighted dates.
        if( ResetBlackoutBitArray() )
          OnBlackoutChanged();
      }
      else
      {
        if( UpdateBlackoutBitArray( e.OldItems, e.NewItems ) )
          OnBlackoutChanged();
      }
    }

    private void DisplayDateChanged( object sender, CalendarDateChangedEventArgs e )
    {
      // A new display date may bring a month with a different day count, so the arrays are rebuilt
      // before listeners are notified.
      CreateBitArrays();
      OnCalendarDisplayDateChanged();
    }

    private void DisplayModeChanged( object sender, CalendarModeChangedEventArgs e )
    {
      // Switching into month view is reported as a display-date change; other modes raise nothing.
      if( e.NewMode == CalendarMode.Month )
        OnCalendarDisplayDateChanged();
    }

    #endregion

    #endregion

    #region IWeakEventListener Members

    public bool ReceiveWeakEvent( Type managerType, object sender, EventArgs e )
    {
      // Routes the event by comparing the sender by reference with each current list. If one
      // instance is bound to two properties, only the first match in this order is updated.
      // Returns false for other managers or for senders that match no list.
      if( managerType == typeof( CollectionChangedEventManager ) )
      {
        if( BlackoutDates == sender )
        {
          BlackoutDates_CollectionChanged( sender, ( NotifyCollectionChangedEventArgs )e );
          return true;
        }
        if( DraggingDates == sender )
        {
          DraggingDates_CollectionChanged( sender, ( NotifyCollectionChangedEventArgs )e );
          return true;
        }
        if( HighlightedDates == sender )
        {
          HighlightedDates_CollectionChanged( sender, ( NotifyCollectionChangedEventArgs )e );
          return true;
        }
        if( SelectedDates == sender )
        {
          SelectedDates_CollectionChanged( sender, ( NotifyCollectionChangedEventArgs )e );
          return true;
        }
      }

      return false;
    }

    #endregion //IWeakEventListener Members
  }
}
