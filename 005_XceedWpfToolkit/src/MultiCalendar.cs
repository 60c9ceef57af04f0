/*
 * Shows several WPF Calendar controls as one strip of consecutive months, laid out on grid cells,
 * with one shared selection, blackout list, highlight list and set of monthly backgrounds.
 * Calendars are built when the control loads, one per MonthCount, and removed when it unloads.
 * RefreshDisplayedMonths drives every month change: it gives calendar i the month
 * FirstDisplayedDate plus i, and re-applies backgrounds and the enabled state of the previous/next
 * buttons. Mouse input is handled here rather than in the calendars: button down records
 * _rangeStartDate, moves fill DraggingDates, and button up moves those dates into SelectedDates.
 * The _isChangingInternal flag is raised around the control's own writes so that the change
 * callbacks and calendar events they trigger skip their user-facing logic.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Globalization;
using System.Reflection;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Xceed.Wpf.Toolkit.Core.UIAutomation;
using Calendar = System.Windows.Controls.Calendar;

namespace Xceed.Wpf.Toolkit
{
  /// <summary>
  /// The template may supply two buttons with these names. OnApplyTemplate hooks their Click
  /// handlers, which shift every displayed month back or forward by one.
  /// </summary>
  [TemplatePart( Name = PART_PreviousMonthButton, Type = typeof( Button ) )]
  [TemplatePart( Name = PART_NextMonthButton, Type = typeof( Button ) )]
  public class MultiCalendar : Control
  {
    /// <summary>
    /// The same constants feed both the TemplatePart attributes and the GetTemplateChild lookups,
    /// so the names in a template must match these strings exactly.
    /// </summary>
    private const string PART_PreviousMonthButton = "PART_PreviousMonthButton";
    private const string PART_NextMonthButton = "PART_NextMonthButton";

    /// <summary>
    /// Holds the live Calendar instances in display order: index 0 shows FirstDisplayedDate and
    /// each later index shows one month more. The constructor replaces the null default with a
    /// per-instance ObservableCollection, and only CreateCalendar and RemoveCalendar change its
    /// contents.
    /// </summary>
    public static readonly DependencyProperty CalendarsCollectionProperty = DependencyProperty.Register( "CalendarsCollection", typeof( System.Collections.Generic.IList<Calendar> ), typeof( MultiCalendar ), new PropertyMetadata( null ) );

    /// <summary>
    /// Ranges that cannot be selected. Both ends count as blackout (see IsBlackoutDate). Each
    /// Calendar gets a copy of these ranges only when CreateCalendar builds it. Later edits to the
    /// list raise BlackoutDatesChanged and do nothing else here.
    /// </summary>
    public static readonly DependencyProperty BlackoutDatesProperty = DependencyProperty.Register( "BlackoutDates", typeof( IList<CalendarDateRange> ), typeof( MultiCalendar ), new PropertyMetadata( null, OnBlackoutDatesChanged ) );

    public static readonly DependencyProperty CalendarsBackgroundProperty = DependencyProperty.Register( "CalendarsBackground", typeof( Brush ), typeof( MultiCalendar ), new PropertyMetadata( null, OnCalendarsBackgroundChanged ) );

    public static readonly DependencyProperty CalendarsBorderBrushProperty = DependencyProperty.Register( "CalendarsBorderBrush", typeof( Brush ), typeof( MultiCalendar ), new PropertyMetadata( null, OnCalendarsBorderBrushChanged ) );

    /// <summary>
    /// Unlike the brush properties, this defaults to a zero Thickness rather than null, so
    /// UpdateMonthlyBackground always writes a real thickness to each calendar.
    /// </summary>
    public static readonly DependencyProperty CalendarsBorderThicknessProperty = DependencyProperty.Register( "CalendarsBorderThickness", typeof( Thickness ), typeof( MultiCalendar ), new PropertyMetadata( new Thickness(), OnCalendarsBorderThicknessChanged ) );

    public static readonly DependencyProperty CalendarButtonBlackoutDataTemplateProperty = DependencyProperty.Register( "CalendarButtonBlackoutDataTemplate", typeof( DataTemplate ), typeof( MultiCalendar ), new PropertyMetadata( null, OnCalendarButtonBlackoutDataTemplateChanged ) );

    public static readonly DependencyProperty CalendarButtonCurrentDateBorderBrushProperty = DependencyProperty.Register( "CalendarButtonCurrentDateBorderBrush", typeof( Brush ), typeof( MultiCalendar ), new PropertyMetadata( null ) );

    /// <summary>
    /// The registered name is spelled "Highlighted" while the field uses "HighLighted". Bindings
    /// and XAML go by the registered name, which matches the CLR property.
    /// </summary>
    public static readonly DependencyProperty CalendarButtonHighLightedBackgroundProperty = DependencyProperty.Register( "CalendarButtonHighlightedBackground", typeof( Brush ), typeof( MultiCalendar ), new PropertyMetadata( null, OnCalendarButtonHighLightedBackgroundChanged ) );

    public static readonly DependencyProperty CalendarButtonHighLightedForegroundProperty = DependencyProperty.Register( "CalendarButtonHighlightedForeground", typeof( Brush ), typeof( MultiCalendar ), new PropertyMetadata( null, OnCalendarButtonHighLightedForegroundChanged ) );

    public static readonly DependencyProperty CalendarButtonMouseOverBackgroundProperty = DependencyProperty.Register( "CalendarButtonMouseOverBackground", typeof( Brush ), typeof( MultiCalendar ), new PropertyMetadata( null, OnCalendarButtonMouseOverBackgroundChanged ) );

    public static readonly DependencyProperty CalendarButtonMouseOverForegroundProperty = DependencyProperty.Register( "CalendarButtonMouseOverForeground", typeof( Brush ), typeof( MultiCalendar ), new PropertyMetadata( null, OnCalendarButtonMouseOverForegroundChanged ) );

    public static readonly DependencyProperty CalendarButtonSelectedBackgroundProperty = DependencyProperty.Register( "CalendarButtonSelectedBackground", typeof( Brush ), typeof( MultiCalendar ), new PropertyMetadata( null, OnCalendarButtonSelectedBackgroundChanged ) );

    public static readonly DependencyProperty CalendarButtonSelectedForegroundProperty = DependencyProperty.Register( "CalendarButtonSelectedForeground", typeof( Brush ), typeof( MultiCalendar ), new PropertyMetadata( null, OnCalendarButtonSelectedForegroundChanged ) );

    public static readonly DependencyProperty CalendarButtonTodayBackgroundProperty = DependencyProperty.Register( "CalendarButtonTodayBackground", typeof( Brush ), typeof( MultiCalendar ), new PropertyMetadata( null, OnCalendarButtonTodayBackgroundChanged ) );

    public static readonly DependencyProperty CalendarButtonTodayForegroundProperty = DependencyProperty.Register( "CalendarButtonTodayForeground", typeof( Brush ), typeof( MultiCalendar ), new PropertyMetadata( null, OnCalendarButtonTodayForegroundChanged ) );

    public static readonly DependencyProperty CalendarHeaderButtonStyleProperty = DependencyProperty.Register( "CalendarHeaderButtonStyle", typeof( Style ), typeof( MultiCalendar ), new PropertyMetadata( null ) );

    public static readonly DependencyProperty CalendarDayTitleDataTemplateProperty = DependencyProperty.Register( "CalendarDayTitleDataTemplate", typeof( DataTemplate ), typeof( MultiCalendar ), new PropertyMetadata( null ) );

    /// <summary>
    /// Copied to each new Calendar in CreateCalendar and pushed to every existing one by
    /// OnCalendarStyleChanged, so a style change reaches all months at once.
    /// </summary>
    public static readonly DependencyProperty CalendarStyleProperty = DependencyProperty.Register( "CalendarStyle", typeof( Style ), typeof( MultiCalendar ), new PropertyMetadata( null, OnCalendarStyleChanged ) );

    /// <summary>
    /// Registered as "ColumnCount". The default 0 means no grid yet: until CalculateDisplayGridSize
    /// runs, RowCount * ColumnCount is 0 and the size clamps in the row and column callbacks are
    /// skipped.
    /// </summary>
    public static readonly DependencyProperty ColCountProperty = DependencyProperty.Register( "ColumnCount", typeof( int ), typeof( MultiCalendar ), new PropertyMetadata( 0, OnColCountChanged ) );

    /// <summary>
    /// The default is the latest date the current culture's calendar supports. It is evaluated
    /// once, when the type is initialized. With the Gregorian calendar and both default bounds,
    /// CalculateMaxCalendarCount yields 119988 months, which in practice means MonthCount is not
    /// limited.
    /// </summary>
    public static readonly DependencyProperty DisplayDateEndProperty = DependencyProperty.Register( "DisplayDateEnd", typeof( DateTime ), typeof( MultiCalendar ), new PropertyMetadata( System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.Calendar.MaxSupportedDateTime, OnDisplayDateEndChanged ) );

    /// <summary>
    /// The default is the earliest date the current culture's calendar supports.
    /// RefreshDisplayedMonths never lets FirstDisplayedDate fall below this value.
    /// </summary>
    public static readonly DependencyProperty DisplayDateStartProperty = DependencyProperty.Register( "DisplayDateStart", typeof( DateTime ), typeof( MultiCalendar ), new PropertyMetadata( System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.Calendar.MinSupportedDateTime, OnDisplayDateStartChanged ) );

    /// <summary>
    /// Dates covered by a mouse drag that is still in progress. They move into SelectedDates on
    /// button up and are then cleared. SetDraggingDates casts this to
    /// RangeObservableCollection&lt;DateTime&gt;, so it must keep the instance the constructor
    /// assigns. The setter is private for that reason.
    /// </summary>
    internal static readonly DependencyProperty DraggingDatesProperty = DependencyProperty.Register( "DraggingDates", typeof( IList<DateTime> ), typeof( MultiCalendar ), new PropertyMetadata( null ) );

    /// <summary>
    /// The month shown by the first calendar. There is no change callback, so a new value only
    /// reaches the calendars when RefreshDisplayedMonths runs. The default of the earliest
    /// supported date acts as an unset marker, which the constructor replaces.
    /// </summary>
    public static readonly DependencyProperty FirstDisplayedDateProperty = DependencyProperty.Register( "FirstDisplayedDate", typeof( DateTime ), typeof( MultiCalendar ), new PropertyMetadata( System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.Calendar.MinSupportedDateTime ) );

    public static readonly DependencyProperty HideInactiveDatesProperty = DependencyProperty.Register( "HideInactiveDates", typeof( bool ), typeof( MultiCalendar ), new PropertyMetadata( true ) );

    /// <summary>
    /// Edits to this list raise HighlightedDatesChanged. Brush changes for highlighted days are
    /// pushed through UpdateHighlightedDates.
    /// </summary>
    public static readonly DependencyProperty HighlightedDatesProperty = DependencyProperty.Register( "HighlightedDates", typeof( IList<DateTime> ), typeof( MultiCalendar ), new PropertyMetadata( null, OnHighlightedDatesChanged ) );

    /// <summary>
    /// The coerce callback runs before the change callback. It may rewrite RowCount and ColumnCount
    /// and may lower the requested count, so the value OnMonthCountChanged receives can be smaller
    /// than the one that was set.
    /// </summary>
    public static readonly DependencyProperty MonthCountProperty = DependencyProperty.Register( "MonthCount", typeof( int ), typeof( MultiCalendar ), new PropertyMetadata( 2, OnMonthCountChanged, OnCoerceMonthChanged ) );

    public static readonly DependencyProperty MonthlyBackgroundsProperty = DependencyProperty.Register( "MonthlyBackgrounds", typeof( IList<MonthlyBackgroundData> ), typeof( MultiCalendar ), new PropertyMetadata( null, OnMonthlyBackgroundsChanged ) );

    public static readonly DependencyProperty NextButtonStyleProperty = DependencyProperty.Register( "NextButtonStyle", typeof( Style ), typeof( MultiCalendar ), new PropertyMetadata( null ) );

    /// <summary>
    /// Chooses between the transposed grid shapes in CalculateDisplayGridSize and the fill order in
    /// PositionCalendarsCore: row by row for Horizontal, column by column for Vertical.
    /// </summary>
    public static readonly DependencyProperty OrientationProperty = DependencyProperty.Register( "Orientation", typeof( Orientation ), typeof( MultiCalendar ), new PropertyMetadata( Orientation.Horizontal, OnOrientationChanged ) );

    public static readonly DependencyProperty PreviousButtonStyleProperty = DependencyProperty.Register( "PreviousButtonStyle", typeof( Style ), typeof( MultiCalendar ), new PropertyMetadata( null ) );

    public static readonly DependencyProperty RowCountProperty = DependencyProperty.Register( "RowCount", typeof( int ), typeof( MultiCalendar ), new PropertyMetadata( 0, OnRowCountChanged ) );

    /// <summary>
    /// Setting this from outside clears SelectedDates and makes the new date the range start.
    /// Internal calls through SetSelectedDate with preventClearSelectedDates true keep the existing
    /// selection.
    /// </summary>
    public static readonly DependencyProperty SelectedDateProperty = DependencyProperty.Register( "SelectedDate", typeof( DateTime? ), typeof( MultiCalendar ), new PropertyMetadata( null, OnSelectedDateChanged ) );

    /// <summary>
    /// The coerce callback validates the whole new list against SelectionMode and the blackout
    /// ranges, and throws InvalidOperationException before a bad list is stored.
    /// </summary>
    public static readonly DependencyProperty SelectedDatesProperty = DependencyProperty.Register( "SelectedDates", typeof( System.Collections.Generic.IList<DateTime> ), typeof( MultiCalendar ), new PropertyMetadata( null, OnSelectedDatesChanged, OnCoerceSelectedDatesChanged ) );

    /// <summary>
    /// The default is SingleRange. Every change wipes the current selection (see
    /// OnSelectionModeChanged).
    /// </summary>
    public static readonly DependencyProperty SelectionModeProperty = DependencyProperty.Register( "SelectionMode", typeof( CalendarSelectionMode ), typeof( MultiCalendar ), new PropertyMetadata( CalendarSelectionMode.SingleRange, OnSelectionModeChanged ) );

    /// <summary>
    /// The three collection events carry only the removed and added items of a single collection
    /// change, not the whole list. After a Clear, both are null.
    /// </summary>
    public static readonly RoutedEvent BlackoutDatesChangedEvent = EventManager.RegisterRoutedEvent( "BlackoutDatesChanged", RoutingStrategy.Bubble, typeof( RoutedPropertyChangedEventHandler<IList> ), typeof( MultiCalendar ) );

    public static readonly RoutedEvent HighlightedDatesChangedEvent = EventManager.RegisterRoutedEvent( "HighlightedDatesChanged", RoutingStrategy.Bubble, typeof( RoutedPropertyChangedEventHandler<IList> ), typeof( MultiCalendar ) );

    public static readonly RoutedEvent SelectedDateChangedEvent = EventManager.RegisterRoutedEvent( "SelectedDateChanged", RoutingStrategy.Bubble, typeof( RoutedPropertyChangedEventHandler<DateTime?> ), typeof( MultiCalendar ) );

    public static readonly RoutedEvent SelectedDatesChangedEvent = EventManager.RegisterRoutedEvent( "SelectedDatesChanged", RoutingStrategy.Bubble, typeof( RoutedPropertyChangedEventHandler<IList> ), typeof( MultiCalendar ) );

    /// <summary>
    /// The fixed end of a range selection. It is set on left button down over a day that is not
    /// blacked out, and by an outside set of SelectedDate. OnMouseMove builds the range between it
    /// and the day under the mouse.
    /// </summary>
    private DateTime? _rangeStartDate = null;
    /// <summary>
    /// True while this class writes its own dependency properties or calendar properties. The row,
    /// column, display-range, SelectedDate and Calendar_DisplayDateChanged handlers check it so
    /// that these writes do not count as user changes or cause a second month shift.
    /// </summary>
    private bool _isChangingInternal = false;
    /// <summary>
    /// True while mouse handling adds to SelectedDates. SelectedDates_CollectionChanged then skips
    /// ValidateSelectedDates, which drag-built lists would otherwise pass through once per added
    /// date.
    /// </summary>
    private bool _isAddingDatesWithMouse = false;
    /// <summary>
    /// Set once a caller assigns RowCount directly. From then on ChangeRowCount no longer
    /// overwrites it, and nothing shown here resets it.
    /// </summary>
    private bool _isRowCountCustom = false;
    /// <summary>
    /// The ColumnCount counterpart of _isRowCountCustom. CalculateDisplayGridSize runs only while
    /// at least one of the two flags is false.
    /// </summary>
    private bool _isColCountCustom = false;

    /// <summary>
    /// Template buttons that OnApplyTemplate looks up again each time the template is applied. They
    /// may be null when the template lacks them, so each later use checks for null.
    /// </summary>
    private Button _previousMonthButton;
    private Button _nextMonthButton;

    #region Ctors

    static MultiCalendar()
    {
      // Makes the control look up its default style by the MultiCalendar type key.
      DefaultStyleKeyProperty.OverrideMetadata( typeof( MultiCalendar ), new FrameworkPropertyMetadata( typeof( MultiCalendar ) ) );
    }

    public MultiCalendar()
    {
      // Each instance gets its own collections instead of a shared default. SetCurrentValue still
      // fires the callbacks, so the change handlers hook up here; validating this empty list
      // passes in the default SingleRange mode.
      this.SetCurrentValue( MultiCalendar.SelectedDatesProperty, new RangeObservableCollection<DateTime>() );
      this.SetCurrentValue( MultiCalendar.BlackoutDatesProperty, new ObservableCollection<CalendarDateRange>() );
      // Must stay a RangeObservableCollection<DateTime>, because SetDraggingDates casts to that
      // type.
      this.SetCurrentValue( MultiCalendar.DraggingDatesProperty, new RangeObservableCollection<DateTime>() );
      this.SetCurrentValue( MultiCalendar.HighlightedDatesProperty, new ObservableCollection<DateTime>() );
      this.SetCurrentValue( MultiCalendar.MonthlyBackgroundsProperty, new ObservableCollection<MonthlyBackgroundData>() );
      this.SetCurrentValue( MultiCalendar.CalendarsCollectionProperty, new ObservableCollection<Calendar>() );

      // Replaces the unset marker with the first day of the current month. Any day in a month
      // yields the 1st of that month, so the first calendar opens on today's month.
      if( this.FirstDisplayedDate == DateTimeFormatInfo.CurrentInfo.Calendar.MinSupportedDateTime )
      {
        this.FirstDisplayedDate = new DateTime( DateTime.Now.Year, DateTime.Now.Month, 1 );
      }

      // Calendars exist only while the control is loaded. Unloading removes them all and the next
      // Loaded event builds them again from MonthCount.
      this.Loaded += this.MultiCalendar_Loaded;
      this.Unloaded += this.MultiCalendar_Unloaded;
    }

    #endregion Ctors

    #region Public Properpties

    public IList<Calendar> CalendarsCollection
    {
      get { return ( IList<Calendar> )this.GetValue( MultiCalendar.CalendarsCollectionProperty ); }
      private set { this.SetValue( MultiCalendar.CalendarsCollectionProperty, value ); }
    }

    public IList<CalendarDateRange> BlackoutDates
    {
      get { return ( IList<CalendarDateRange> )GetValue( MultiCalendar.BlackoutDatesProperty ); }
      set { SetValue( MultiCalendar.BlackoutDatesProperty, value ); }
    }

    /// <summary>
    /// Each static callback forwards to a protected virtual instance method, so a subclass can
    /// override the reaction without registering the property again.
    /// </summary>
    private static void OnBlackoutDatesChanged( DependencyObject o, DependencyPropertyChangedEventArgs e )
    {
      MultiCalendar multiCalendar = o as MultiCalendar;
      if( multiCalendar != null )
        multiCalendar.OnBlackoutDatesChanged( ( IList<CalendarDateRange> )e.OldValue, ( IList<CalendarDateRange> )e.NewValue );
    }

    /// <summary>
    /// Moves the collection subscription from the old list to the new one. A list that does not
    /// implement INotifyCollectionChanged still works for IsBlackoutDate but raises no
    /// BlackoutDatesChanged events. Calendars already built keep the ranges they copied when they
    /// were created.
    /// </summary>
    protected virtual void OnBlackoutDatesChanged( IList<CalendarDateRange> oldValue, IList<CalendarDateRange> newValue )
    {
      INotifyCollectionChanged oldValueINotifyCollectionChanged = oldValue as INotifyCollectionChanged;
      INotifyCollectionChanged newValueINotifyCollectionChanged = newValue as INotifyCollectionChanged;

      if( oldValueINotifyCollectionChanged != null )
        oldValueINotifyCollectionChanged.CollectionChanged -= new NotifyCollectionChangedEventHandler( BlackoutDates_CollectionChanged );

      if( newValueINotifyCollectionChanged != null )
        newValueINotifyCollectionChanged.CollectionChanged += new NotifyCollectionChangedEventHandler( BlackoutDates_CollectionChanged );
    }

    public Brush CalendarsBackground
    {
      get { return ( Brush )this.GetValue( MultiCalendar.CalendarsBackgroundProperty ); }
      set { this.SetValue( MultiCalendar.CalendarsBackgroundProperty, value ); }
    }

    private static void OnCalendarsBackgroundChanged( DependencyObject o, DependencyPropertyChangedEventArgs e )
    {
      MultiCalendar multiCalendar = o as MultiCalendar;
      if( multiCalendar != null )
        multiCalendar.OnCalendarsBackgroundChanged( ( Brush )e.OldValue, ( Brush )e.NewValue );
    }

    /// <summary>
    /// A zero shift keeps the months in place. UpdateMonthlyBackground, called from the refresh,
    /// writes the new background to every calendar before any monthly override.
    /// </summary>
    protected virtual void OnCalendarsBackgroundChanged( Brush oldValue, Brush newValue )
    {
      this.RefreshDisplayedMonths( 0 );
    }

    public Brush CalendarsBorderBrush
    {
      get { return ( Brush )this.GetValue( MultiCalendar.CalendarsBorderBrushProperty ); }
      set { this.SetValue( MultiCalendar.CalendarsBorderBrushProperty, value ); }
    }

    private static void OnCalendarsBorderBrushChanged( DependencyObject o, DependencyPropertyChangedEventArgs e )
    {
      MultiCalendar multiCalendar = o as MultiCalendar;
      if( multiCalendar != null )
        multiCalendar.OnCalendarsBorderBrushChanged( ( Brush )e.OldValue, ( Brush )e.NewValue );
    }

    /// <summary>
    /// Re-applies the border brush through the same refresh path as the background.
    /// </summary>
    protected virtual void OnCalendarsBorderBrushChanged( Brush oldValue, Brush newValue )
    {
      this.RefreshDisplayedMonths( 0 );
    }

    public Thickness CalendarsBorderThickness
    {
      get { return ( Thickness )this.GetValue( MultiCalendar.CalendarsBorderThicknessProperty ); }
      set { this.SetValue( MultiCalendar.CalendarsBorderThicknessProperty, value ); }
    }

    private static void OnCalendarsBorderThicknessChanged( DependencyObject o, DependencyPropertyChangedEventArgs e )
    {
      MultiCalendar multiCalendar = o as MultiCalendar;
      if( multiCalendar != null )
        multiCalendar.OnCalendarsBorderThicknessChanged( ( Thickness )e.OldValue, ( Thickness )e.NewValue );
    }

    /// <summary>
    /// Re-applies the border thickness through the same refresh path as the background.
    /// </summary>
    protected virtual void OnCalendarsBorderThicknessChanged( Thickness oldValue, Thickness newValue )
    {
      this.RefreshDisplayedMonths( 0 );
    }

    public DataTemplate CalendarButtonBlackoutDataTemplate
    {
      get { return ( DataTemplate )GetValue( MultiCalendar.CalendarButtonBlackoutDataTemplateProperty ); }
      set { SetValue( MultiCalendar.CalendarButtonBlackoutDataTemplateProperty, value ); }
    }

    private static void OnCalendarButtonBlackoutDataTemplateChanged( DependencyObject o, DependencyPropertyChangedEventArgs e )
    {
      MultiCalendar multiCalendar = o as MultiCalendar;
      if( multiCalendar != null )
        multiCalendar.OnCalendarButtonBlackoutDataTemplateChanged( ( DataTemplate )e.OldValue, ( DataTemplate )e.NewValue );
    }

    /// <summary>
    /// Asks only the calendars whose CalendarConfig reports blackout dates to refresh, rather than
    /// redrawing every calendar.
    /// </summary>
    protected virtual void OnCalendarButtonBlackoutDataTemplateChanged( DataTemplate oldValue, DataTemplate newValue )
    {
      this.UpdateBlackoutDates();
    }

    public Brush CalendarButtonCurrentDateBorderBrush
    {
      get { return ( Brush )GetValue( MultiCalendar.CalendarButtonCurrentDateBorderBrushProperty ); }
      set { SetValue( MultiCalendar.CalendarButtonCurrentDateBorderBrushProperty, value ); }
    }

    public Brush CalendarButtonHighlightedBackground
    {
      get { return ( Brush )GetValue( MultiCalendar.CalendarButtonHighLightedBackgroundProperty ); }
      set { SetValue( MultiCalendar.CalendarButtonHighLightedBackgroundProperty, value ); }
    }

    private static void OnCalendarButtonHighLightedBackgroundChanged( DependencyObject o, DependencyPropertyChangedEventArgs e )
    {
      MultiCalendar multiCalendar = o as MultiCalendar;
      if( multiCalendar != null )
        multiCalendar.OnCalendarButtonHighLightedBackgroundChanged( ( Brush )e.OldValue, ( Brush )e.NewValue );
    }

    /// <summary>
    /// Highlighted brushes are passed on only to calendars whose CalendarConfig reports highlighted
    /// dates.
    /// </summary>
    protected virtual void OnCalendarButtonHighLightedBackgroundChanged( Brush oldValue, Brush newValue )
    {
      this.UpdateHighlightedDates();
    }

    public Brush CalendarButtonHighlightedForeground
    {
      get { return ( Brush )GetValue( MultiCalendar.CalendarButtonHighLightedForegroundProperty ); }
      set { SetValue( MultiCalendar.CalendarButtonHighLightedForegroundProperty, value ); }
    }

    private static void OnCalendarButtonHighLightedForegroundChanged( DependencyObject o, DependencyPropertyChangedEventArgs e )
    {
      MultiCalendar multiCalendar = o as MultiCalendar;
      if( multiCalendar != null )
        multiCalendar.OnCalendarButtonHighLightedForegroundChanged( ( Brush )e.OldValue, ( Brush )e.NewValue );
    }

    protected virtual void OnCalendarButtonHighLightedForegroundChanged( Brush oldValue, Brush newValue )
    {
      this.UpdateHighlightedDates();
    }

    public Brush CalendarButtonMouseOverBackground
    {
      get { return ( Brush )GetValue( MultiCalendar.CalendarButtonMouseOverBackgroundProperty ); }
      set { SetValue( MultiCalendar.CalendarButtonMouseOverBackgroundProperty, value ); }
    }

    private static void OnCalendarButtonMouseOverBackgroundChanged( DependencyObject o, DependencyPropertyChangedEventArgs e )
    {
      MultiCalendar multiCalendar = o as MultiCalendar;
      if( multiCalendar != null )
        multiCalendar.OnCalendarButtonMouseOverBackgroundChanged( ( Brush )e.OldValue, ( Brush )e.NewValue );
    }

    protected virtual void OnCalendarButtonMouseOverBackgroundChanged( Brush oldValue, Brush newValue )
    {
    }

    public Brush CalendarButtonMouseOverForeground
    {
      get { return ( Brush )GetValue( MultiCalendar.CalendarButtonMouseOverForegroundProperty ); }
      set { SetValue( MultiCalendar.CalendarButtonMouseOverForegroundProperty, value ); }
    }

    private static void OnCalendarButtonMouseOverForegroundChanged( DependencyObject o, DependencyPropertyChangedEventArgs e )
    {
      MultiCalendar multiCalendar = o as MultiCalendar;
      if( multiCalendar != null )
        multiCalendar.OnCalendarButtonMouseOverForegroundChanged( ( Brush )e.OldValue, ( Brush )e.NewValue );
    }

    protected virtual void OnCalendarButtonMouseOverForegroundChanged( Brush oldValue, Brush newValue )
    {
    }

    public Brush CalendarButtonSelectedBackground
    {
      get { return ( Brush )GetValue( MultiCalendar.CalendarButtonSelectedBackgroundProperty ); }
      set { SetValue( MultiCalendar.CalendarButtonSelectedBackgroundProperty, value ); }
    }

    private static void OnCalendarButtonSelectedBackgroundChanged( DependencyObject o, DependencyPropertyChangedEventArgs e )
    {
      MultiCalendar multiCalendar = o as MultiCalendar;
      if( multiCalendar != null )
        multiCalendar.OnCalendarButtonSelectedBackgroundChanged( ( Brush )e.OldValue, ( Brush )e.NewValue );
    }

    /// <summary>
    /// Selected brushes are passed on only to calendars whose CalendarConfig reports selected
    /// dates.
    /// </summary>
    protected virtual void OnCalendarButtonSelectedBackgroundChanged( Brush oldValue, Brush newValue )
    {
      this.UpdateSelectedDates();
    }

    public Brush CalendarButtonSelectedForeground
    {
      get { return ( Brush )GetValue( MultiCalendar.CalendarButtonSelectedForegroundProperty ); }
      set { SetValue( MultiCalendar.CalendarButtonSelectedForegroundProperty, value ); }
    }

    private static void OnCalendarButtonSelectedForegroundChanged( DependencyObject o, DependencyPropertyChangedEventArgs e )
    {
      MultiCalendar multiCalendar = o as MultiCalendar;
      if( multiCalendar != null )
        multiCalendar.OnCalendarButtonSelectedForegroundChanged( ( Brush )e.OldValue, ( Brush )e.NewValue );
    }

    protected virtual void OnCalendarButtonSelectedForegroundChanged( Brush oldValue, Brush newValue )
    {
      this.UpdateSelectedDates();
    }

    public Brush CalendarButtonTodayBackground
    {
      get { return ( Brush )GetValue( MultiCalendar.CalendarButtonTodayBackgroundProperty ); }
      set { SetValue( MultiCalendar.CalendarButtonTodayBackgroundProperty, value ); }
    }

    private static void OnCalendarButtonTodayBackgroundChanged( DependencyObject o, DependencyPropertyChangedEventArgs e )
    {
      MultiCalendar multiCalendar = o as MultiCalendar;
      if( multiCalendar != null )
        multiCalendar.OnCalendarButtonTodayBackgroundChanged( ( Brush )e.OldValue, ( Brush )e.NewValue );
    }

    /// <summary>
    /// Today brushes are passed on only to calendars whose CalendarConfig reports today's date.
    /// </summary>
    protected virtual void OnCalendarButtonTodayBackgroundChanged( Brush oldValue, Brush newValue )
    {
      this.UpdateTodayDate();
    }

    public Brush CalendarButtonTodayForeground
    {
      get { return ( Brush )GetValue( MultiCalendar.CalendarButtonTodayForegroundProperty ); }
      set { SetValue( MultiCalendar.CalendarButtonTodayForegroundProperty, value ); }
    }

    private static void OnCalendarButtonTodayForegroundChanged( DependencyObject o, DependencyPropertyChangedEventArgs e )
    {
      MultiCalendar multiCalendar = o as MultiCalendar;
      if( multiCalendar != null )
        multiCalendar.OnCalendarButtonTodayForegroundChanged( ( Brush )e.OldValue, ( Brush )e.NewValue );
    }

    protected virtual void OnCalendarButtonTodayForegroundChanged( Brush oldValue, Brush newValue )
    {
      this.UpdateTodayDate();
    }

    public Style CalendarHeaderButtonStyle
    {
      get { return ( Style )GetValue( MultiCalendar.CalendarHeaderButtonStyleProperty ); }
      set { SetValue( MultiCalendar.CalendarHeaderButtonStyleProperty, value ); }
    }

    public DataTemplate CalendarDayTitleDataTemplate
    {
      get { return ( DataTemplate )GetValue( MultiCalendar.CalendarDayTitleDataTemplateProperty ); }
      set { SetValue( MultiCalendar.CalendarDayTitleDataTemplateProperty, value ); }
    }

    public Style CalendarStyle
    {
      get { return ( Style )GetValue( MultiCalendar.CalendarStyleProperty ); }
      set { SetValue( MultiCalendar.CalendarStyleProperty, value ); }
    }

    private static void OnCalendarStyleChanged( DependencyObject o, DependencyPropertyChangedEventArgs e )
    {
      MultiCalendar multiCalendar = o as MultiCalendar;
      if( multiCalendar != null )
        multiCalendar.OnCalendarStyleChanged( ( Style )e.OldValue, ( Style )e.NewValue );
    }

    /// <summary>
    /// Calendars created later pick up CalendarStyle in CreateCalendar, so only the existing ones
    /// need updating here.
    /// </summary>
    protected virtual void OnCalendarStyleChanged( Style oldValue, Style newValue )
    {
      foreach( Calendar calendar in this.CalendarsCollection )
      {
        calendar.Style = newValue;
      }
    }

    public int ColumnCount
    {
      get { return ( int )GetValue( MultiCalendar.ColCountProperty ); }
      set { SetValue( MultiCalendar.ColCountProperty, value ); }
    }

    private static void OnColCountChanged( DependencyObject o, DependencyPropertyChangedEventArgs e )
    {
      MultiCalendar multiCalendar = o as MultiCalendar;
      if( multiCalendar != null )
        multiCalendar.OnColCountChanged( ( int )e.OldValue, ( int )e.NewValue );
    }

    /// <summary>
    /// A caller's write marks the column count as custom, so automatic sizing stops touching it.
    /// The internal writes from ChangeColCount skip this whole block.
    /// </summary>
    protected virtual void OnColCountChanged( int oldValue, int newValue )
    {
      if( !_isChangingInternal )
      {
        _isColCountCustom = true;

        int gridSize = RowCount * ColumnCount;
        // If the new grid holds fewer cells than MonthCount, MonthCount is lowered and its change
        // callback repositions the calendars. For example, with RowCount 2 and MonthCount 6,
        // setting ColumnCount to 2 gives 4 cells and MonthCount becomes 4. Otherwise the calendars
        // are only repositioned. With a count of 0 the grid size is 0 and the clamp is skipped.
        if( gridSize > 0 && MonthCount > gridSize )
          MonthCount = gridSize;
        else
          PositionCalendars();
      }
    }

    public DateTime DisplayDateEnd
    {
      get { return ( DateTime )GetValue( MultiCalendar.DisplayDateEndProperty ); }
      set { SetValue( MultiCalendar.DisplayDateEndProperty, value ); }
    }

    private static void OnDisplayDateEndChanged( DependencyObject o, DependencyPropertyChangedEventArgs e )
    {
      MultiCalendar multiCalendar = o as MultiCalendar;
      if( multiCalendar != null )
        multiCalendar.OnDisplayDateEndChanged( ( DateTime )e.OldValue, ( DateTime )e.NewValue );
    }

    /// <summary>
    /// After the end bound changes, MonthCount may have to shrink to fit the range. If it does not,
    /// each calendar's allowed range is recomputed and the view is shifted to follow the first
    /// calendar.
    /// </summary>
    protected virtual void OnDisplayDateEndChanged( DateTime oldValue, DateTime newValue )
    {
      if( !_isChangingInternal )
      {
        int calendarCount = CalculateMaxCalendarCount( DisplayDateStart, DisplayDateEnd );
        // The count is checked for > 0 because an end before the start gives zero or a negative
        // month count. Lowering MonthCount lets its callbacks rebuild the layout.
        if( calendarCount > 0 && MonthCount > calendarCount )
          MonthCount = calendarCount;
        else if( this.IsLoaded )
        {
          int id = 1;
          foreach( Calendar calendar in CalendarsCollection )
          {
            // IDs are 1-based positions that SetCalendarDisplayDateRange uses to give calendar N
            // room for the calendars before and after it.
            SetCalendarDisplayDateRange( calendar, id++ );
          }

          int monthDiff = 0;
          if( CalendarsCollection.Count > 0 )
          {
            var firstCalendarStartDate = CalendarsCollection[ 0 ].DisplayDate;
            var firstDisplayedDate = this.FirstDisplayedDate;
            // A new range can move a calendar's DisplayDate back inside its bounds. This takes the
            // month gap between where the first calendar ended up and FirstDisplayedDate, so the
            // refresh shifts every month by the same amount. For example, November of year Y
            // against February of year Y+1 gives -12 + 11 - 2 = -3.
            monthDiff = ( firstCalendarStartDate.Year - firstDisplayedDate.Year ) * 12 + firstCalendarStartDate.Month - firstDisplayedDate.Month;
          }

          this.RefreshDisplayedMonths( monthDiff );
        }
      }
    }

    public DateTime DisplayDateStart
    {
      get { return ( DateTime )GetValue( MultiCalendar.DisplayDateStartProperty ); }
      set { SetValue( MultiCalendar.DisplayDateStartProperty, value ); }
    }

    private static void OnDisplayDateStartChanged( DependencyObject o, DependencyPropertyChangedEventArgs e )
    {
      MultiCalendar multiCalendar = o as MultiCalendar;
      if( multiCalendar != null )
        multiCalendar.OnDisplayDateStartChanged( ( DateTime )e.OldValue, ( DateTime )e.NewValue );
    }

    /// <summary>
    /// Works like the end-bound handler, but shifts by zero. RefreshDisplayedMonths then raises
    /// FirstDisplayedDate to DisplayDateStart if the new start lies after it.
    /// </summary>
    protected virtual void OnDisplayDateStartChanged( DateTime oldValue, DateTime newValue )
    {
      if( !_isChangingInternal )
      {
        int calendarCount = CalculateMaxCalendarCount( DisplayDateStart, DisplayDateEnd );
        if( calendarCount > 0 && MonthCount > calendarCount )
          MonthCount = calendarCount;
        else if( this.IsLoaded )
        {
          int id = 1;
          foreach( Calendar calendar in CalendarsCollection )
          {
            SetCalendarDisplayDateRange( calendar, id++ );
          }

          this.RefreshDisplayedMonths( 0 );
        }
      }
    }

    internal IList<DateTime> DraggingDates
    {
      get { return ( IList<DateTime> )GetValue( MultiCalendar.DraggingDatesProperty ); }
      private set { SetValue( MultiCalendar.DraggingDatesProperty, value ); }
    }

    public DateTime FirstDisplayedDate
    {
      get { return ( DateTime )GetValue( MultiCalendar.FirstDisplayedDateProperty ); }
      private set { SetValue( MultiCalendar.FirstDisplayedDateProperty, value ); }
    }

    public bool HideInactiveDates
    {
      get { return ( bool )GetValue( MultiCalendar.HideInactiveDatesProperty ); }
      set { SetValue( MultiCalendar.HideInactiveDatesProperty, value ); }
    }

    public IList<DateTime> HighlightedDates
    {
      get { return ( IList<DateTime> )GetValue( MultiCalendar.HighlightedDatesProperty ); }
      set { SetValue( MultiCalendar.HighlightedDatesProperty, value ); }
    }

    private static void OnHighlightedDatesChanged( DependencyObject o, DependencyPropertyChangedEventArgs e )
    {
      MultiCalendar multiCalendar = o as MultiCalendar;
      if( multiCalendar != null )
        multiCalendar.OnHighlightedDatesChanged( ( IList<DateTime> )e.OldValue, ( IList<DateTime> )e.NewValue );
    }

    protected virtual void OnHighlightedDatesChanged( IList<DateTime> oldValue, IList<DateTime> newValue )
    {
      INotifyCollectionChanged oldValueINotifyCollectionChanged = oldValue as INotifyCollectionChanged;
      INotifyCollectionChanged newValueINotifyCollectionChanged = newValue as INotifyCollectionChanged;

      if( oldValueINotifyCollectionChanged != null )
        oldValueINotifyCollectionChanged.CollectionChanged -= new NotifyCollectionChangedEventHandler( HighlightedDates_CollectionChanged );

      if( newValueINotifyCollectionChanged != null )
        newValueINotifyCollectionChanged.CollectionChanged += new NotifyCollectionChangedEventHandler( HighlightedDates_CollectionChanged );
    }

    public int MonthCount
    {
      get { return ( int )GetValue( MultiCalendar.MonthCountProperty ); }
      set { SetValue( MultiCalendar.MonthCountProperty, value ); }
    }

    /// <summary>
    /// Counts below 1 throw, so the exception comes out of the MonthCount setter. Unless both grid
    /// dimensions are custom, the grid is first resized for the requested count. The result is then
    /// capped by the grid size and by the number of months in the display range.
    /// </summary>
    private static object OnCoerceMonthChanged( DependencyObject d, object basevalue )
    {
      MultiCalendar multiCalendar = ( MultiCalendar )d;

      if( multiCalendar == null )
        return basevalue;

      if( ( int )basevalue < 1 )
        throw new InvalidOperationException( "MonthCount should always be greater or equal to 1." );

      // CalculateDisplayGridSize writes RowCount and ColumnCount through ChangeRowCount and
      // ChangeColCount, which leave any custom dimension alone, so gridSize below reflects the new
      // request.
      if( !multiCalendar._isRowCountCustom || !multiCalendar._isColCountCustom )
        multiCalendar.CalculateDisplayGridSize( ( int )basevalue );

      int gridSize = multiCalendar.RowCount * multiCalendar.ColumnCount;
      int calendarCount = multiCalendar.CalculateMaxCalendarCount( multiCalendar.DisplayDateStart, multiCalendar.DisplayDateEnd );

      // For example, with a custom 2x3 grid, a 10-month range and a request of 8: 6 <= 10 and 8 >
      // 6, so the result is 6. With no custom grid, a 3-month range and a request of 5: the grid
      // becomes 2x3, 6 <= 3 fails, and 5 > 3 gives 3.
      if( gridSize <= calendarCount && ( int )basevalue > gridSize )
        return gridSize;
      else if( ( int )basevalue > calendarCount )
        return calendarCount;

      return basevalue;
    }

    private static void OnMonthCountChanged( DependencyObject o, DependencyPropertyChangedEventArgs e )
    {
      MultiCalendar multiCalendar = o as MultiCalendar;
      if( multiCalendar != null )
        multiCalendar.OnMonthCountChanged( ( int )e.OldValue, ( int )e.NewValue );
    }

    /// <summary>
    /// Before loading nothing is built, because the Loaded handler creates MonthCount calendars
    /// itself. After loading, calendars are added or removed at the end of the list, then the
    /// layout and months are refreshed.
    /// </summary>
    protected virtual void OnMonthCountChanged( int oldValue, int newValue )
    {
      if( this.IsLoaded )
      {
        if( newValue > oldValue )
        {
          // IDs continue from the old count, so going from 2 to 4 creates calendars 3 and 4.
          for( int i = oldValue; i < newValue; i++ )
          {
            this.CreateCalendar( i + 1 );
          }
        }
        else
        {
          // Removes from the highest index down, so going from 4 to 2 removes indices 3 and then
          // 2. The bounds check tolerates a collection shorter than the old count.
          for( int i = oldValue - 1; i >= newValue; i-- )
          {
            if( i < this.CalendarsCollection.Count )
              this.RemoveCalendar( this.CalendarsCollection[ i ] );
          }
        }

        this.PositionCalendars();
      }
    }

    public IList<MonthlyBackgroundData> MonthlyBackgrounds
    {
      get { return ( IList<MonthlyBackgroundData> )GetValue( MultiCalendar.MonthlyBackgroundsProperty ); }
      set { SetValue( MultiCalendar.MonthlyBackgroundsProperty, value ); }
    }

    private static void OnMonthlyBackgroundsChanged( DependencyObject o, DependencyPropertyChangedEventArgs e )
    {
      MultiCalendar multiCalendar = o as MultiCalendar;
      if( multiCalendar != null )
        multiCalendar.OnMonthlyBackgroundsChanged( ( IList<MonthlyBackgroundData> )e.OldValue, ( IList<MonthlyBackgroundData> )e.NewValue );
    }

    /// <summary>
    /// Moves the collection subscription to the new list. The refresh is skipped before loading
    /// because no calendars exist yet to paint.
    /// </summary>
    protected virtual void OnMonthlyBackgroundsChanged( IList<MonthlyBackgroundData> oldValue, IList<MonthlyBackgroundData> newValue )
    {
      INotifyCollectionChanged oldValueINotifyCollectionChanged = oldValue as INotifyCollectionChanged;
      INotifyCollectionChanged newValueINotifyCollectionChanged = newValue as INotifyCollectionChanged;

      if( oldValueINotifyCollectionChanged != null )
        oldValueINotifyCollectionChanged.CollectionChanged -= new NotifyCollectionChangedEventHandler( MonthlyBackgrounds_CollectionChanged );

      if( newValueINotifyCollectionChanged != null )
        newValueINotifyCollectionChanged.CollectionChanged += new NotifyCollectionChangedEventHandler( MonthlyBackgrounds_CollectionChanged );

      if( !this.IsLoaded )
        return;

      this.RefreshDisplayedMonths( 0 );
    }

    public Style NextButtonStyle
    {
      get { return ( Style )GetValue( MultiCalendar.NextButtonStyleProperty ); }
      set { SetValue( MultiCalendar.NextButtonStyleProperty, value ); }
    }

    public Orientation Orientation
    {
      get { return ( Orientation )GetValue( MultiCalendar.OrientationProperty ); }
      set { SetValue( MultiCalendar.OrientationProperty, value ); }
    }

    private static void OnOrientationChanged( DependencyObject o, DependencyPropertyChangedEventArgs e )
    {
      MultiCalendar multiCalendar = o as MultiCalendar;
      if( multiCalendar != null )
        multiCalendar.OnOrientationChanged( ( Orientation )e.OldValue, ( Orientation )e.NewValue );
    }

    /// <summary>
    /// PositionCalendars does nothing until the control is loaded. When the grid is not custom, it
    /// also swaps rows and columns for the shapes that depend on orientation.
    /// </summary>
    protected virtual void OnOrientationChanged( Orientation oldValue, Orientation newValue )
    {
      this.PositionCalendars();
    }

    public Style PreviousButtonStyle
    {
      get { return ( Style )GetValue( MultiCalendar.PreviousButtonStyleProperty ); }
      set { SetValue( MultiCalendar.PreviousButtonStyleProperty, value ); }
    }

    public int RowCount
    {
      get { return ( int )GetValue( MultiCalendar.RowCountProperty ); }
      set { SetValue( MultiCalendar.RowCountProperty, value ); }
    }

    private static void OnRowCountChanged( DependencyObject o, DependencyPropertyChangedEventArgs e )
    {
      MultiCalendar multiCalendar = o as MultiCalendar;
      if( multiCalendar != null )
        multiCalendar.OnRowCountChanged( ( int )e.OldValue, ( int )e.NewValue );
    }

    /// <summary>
    /// A caller's write marks the row count as custom. The clamp and reposition then work as in
    /// OnColCountChanged.
    /// </summary>
    protected virtual void OnRowCountChanged( int oldValue, int newValue )
    {
      if( !_isChangingInternal )
      {
        _isRowCountCustom = true;

        int gridSize = RowCount * ColumnCount;
        if( gridSize > 0 && MonthCount > gridSize )
          MonthCount = gridSize;
        else
          PositionCalendars();
      }
    }

    public DateTime? SelectedDate
    {
      get { return ( DateTime? )GetValue( MultiCalendar.SelectedDateProperty ); }
      set { SetValue( MultiCalendar.SelectedDateProperty, value ); }
    }

    private static void OnSelectedDateChanged( DependencyObject o, DependencyPropertyChangedEventArgs e )
    {
      MultiCalendar multiCalendar = o as MultiCalendar;
      if( multiCalendar != null )
        multiCalendar.OnSelectedDateChanged( ( DateTime? )e.OldValue, ( DateTime? )e.NewValue );
    }

    /// <summary>
    /// When the flag is false (an outside set, or SetSelectedDate with false), the selection list
    /// is emptied and the range start moves to the new date. In every case the new date is added if
    /// it is missing, and SelectedDateChanged is raised.
    /// </summary>
    protected virtual void OnSelectedDateChanged( DateTime? oldValue, DateTime? newValue )
    {
      if( !_isChangingInternal )
      {
        if( SelectedDates.Count > 0 )
          SelectedDates.Clear();

        _rangeStartDate = newValue;
      }

      // Adding goes through SelectedDates_CollectionChanged, which validates the list unless mouse
      // handling is running. A null new value adds nothing.
      if( newValue.HasValue && !SelectedDates.Contains( newValue.Value ) )
        SelectedDates.Add( newValue.Value );

      RoutedPropertyChangedEventArgs<DateTime?> propertyChangedEventArgs = new RoutedPropertyChangedEventArgs<DateTime?>( oldValue, newValue );
      propertyChangedEventArgs.RoutedEvent = MultiCalendar.SelectedDateChangedEvent;
      this.RaiseEvent( propertyChangedEventArgs );
    }

    public IList<DateTime> SelectedDates
    {
      get { return ( IList<DateTime> )GetValue( MultiCalendar.SelectedDatesProperty ); }
      set { SetValue( MultiCalendar.SelectedDatesProperty, value ); }
    }

    /// <summary>
    /// Validation runs before the new list is stored, so a rejected list throws and the old list
    /// stays in place. A null list passes.
    /// </summary>
    private static object OnCoerceSelectedDatesChanged( DependencyObject d, object basevalue )
    {
      MultiCalendar multiCalendar = ( MultiCalendar )d;

      if( multiCalendar == null )
        return basevalue;

      IList<DateTime> selectedDates = basevalue as IList<DateTime>;
      multiCalendar.ValidateSelectedDates( selectedDates );

      return basevalue;
    }

    private static void OnSelectedDatesChanged( DependencyObject o, DependencyPropertyChangedEventArgs e )
    {
      MultiCalendar multiCalendar = o as MultiCalendar;
      if( multiCalendar != null )
        multiCalendar.OnSelectedDatesChanged( ( IList<DateTime> )e.OldValue, ( IList<DateTime> )e.NewValue );
    }

    /// <summary>
    /// Moves the collection subscription to the new list. A non-empty new list sets SelectedDate to
    /// its first element without clearing the list, so the two properties agree.
    /// </summary>
    protected virtual void OnSelectedDatesChanged( IList<DateTime> oldValue, IList<DateTime> newValue )
    {
      INotifyCollectionChanged oldValueINotifyCollectionChanged = oldValue as INotifyCollectionChanged;
      INotifyCollectionChanged newValueINotifyCollectionChanged = newValue as INotifyCollectionChanged;

      if( oldValueINotifyCollectionChanged != null )
        oldValueINotifyCollectionChanged.CollectionChanged -= new NotifyCollectionChangedEventHandler( SelectedDates_CollectionChanged );

      if( newValueINotifyCollectionChanged != null )
        newValueINotifyCollectionChanged.CollectionChanged += new NotifyCollectionChangedEventHandler( SelectedDates_CollectionChanged );

      if( newValue != null && newValue.Count > 0 )
        this.SetSelectedDate( newValue[ 0 ], true );
    }

    public CalendarSelectionMode SelectionMode
    {
      get { return ( CalendarSelectionMode )GetValue( MultiCalendar.SelectionModeProperty ); }
      set { SetValue( MultiCalendar.SelectionModeProperty, value ); }
    }

    private static void OnSelectionModeChanged( DependencyObject o, DependencyPropertyChangedEventArgs e )
    {
      MultiCalendar multiCalendar = o as MultiCalendar;
      if( multiCalendar != null )
        multiCalendar.OnSelectionModeChanged( ( CalendarSelectionMode )e.OldValue, ( CalendarSelectionMode )e.NewValue );
    }

    /// <summary>
    /// The flag makes OnSelectedDateChanged skip its clearing and range-start logic while
    /// SelectedDate is nulled. The list is then cleared directly. Clear raises a Reset with null
    /// NewItems, so validation against the new mode does not run, and switching to None with a
    /// selection does not throw.
    /// </summary>
    protected virtual void OnSelectionModeChanged( CalendarSelectionMode oldValue, CalendarSelectionMode newValue )
    {
      _isChangingInternal = true;
      this.SelectedDate = new DateTime?();
      _isChangingInternal = false;

      if( this.SelectedDates.Count > 0 )
        this.SelectedDates.Clear();

      this.RefreshDisplayedMonths( 0 );
    }

    #endregion Public Properties

    #region Public Events

    public event RoutedPropertyChangedEventHandler<IList> BlackoutDatesChanged
    {
      add { AddHandler( MultiCalendar.BlackoutDatesChangedEvent, value ); }
      remove { RemoveHandler( MultiCalendar.BlackoutDatesChangedEvent, value ); }
    }

    public event RoutedPropertyChangedEventHandler<IList> HighlightedDatesChanged
    {
      add { AddHandler( MultiCalendar.HighlightedDatesChangedEvent, value ); }
      remove { RemoveHandler( MultiCalendar.HighlightedDatesChangedEvent, value ); }
    }

    public event RoutedPropertyChangedEventHandler<DateTime?> SelectedDateChanged
    {
      add { AddHandler( MultiCalendar.SelectedDateChangedEvent, value ); }
      remove { RemoveHandler( MultiCalendar.SelectedDateChangedEvent, value ); }
    }

    public event RoutedPropertyChangedEventHandler<IList> SelectedDatesChanged
    {
      add { AddHandler( MultiCalendar.SelectedDatesChangedEvent, value ); }
      remove { RemoveHandler( MultiCalendar.SelectedDatesChangedEvent, value ); }
    }

    #endregion Public Events

    #region Public Methods

    /// <summary>
    /// Unhooks the buttons from any earlier template before looking up the new ones, so
    /// re-templating never leaves a double handler. Either part may be missing.
    /// </summary>
    public override void OnApplyTemplate()
    {
      base.OnApplyTemplate();

      if( _previousMonthButton != null )
        _previousMonthButton.Click -= PreviousMonthButton_Click;

      _previousMonthButton = this.GetTemplateChild( PART_PreviousMonthButton ) as Button;

      if( _previousMonthButton != null )
        _previousMonthButton.Click += PreviousMonthButton_Click;

      if( _nextMonthButton != null )
        _nextMonthButton.Click -= NextMonthButton_Click;

      _nextMonthButton = this.GetTemplateChild( PART_NextMonthButton ) as Button;

      if( _nextMonthButton != null )
        _nextMonthButton.Click += NextMonthButton_Click;
    }

    /// <summary>
    /// The preview (tunnelling) handler runs before the inner Calendar handles the click, so the
    /// selection can be reset and the range start recorded first.
    /// </summary>
    protected override void OnPreviewMouseLeftButtonDown( MouseButtonEventArgs e )
    {
      base.OnPreviewMouseLeftButtonDown( e );

      CalendarDayButton calendarDayButton = this.GetCalendarButtonUnderMouse();
      if( calendarDayButton != null )
      {
        // In range modes, Shift leaves both the selection and the range start unchanged, so the
        // next drag or move extends from the earlier start.
        if( ( this.SelectionMode == CalendarSelectionMode.SingleRange || this.SelectionMode == CalendarSelectionMode.MultipleRange ) && ( Keyboard.Modifiers & ModifierKeys.Shift ) == ModifierKeys.Shift )
          return;

        // The condition is true unless the mode is MultipleRange with Ctrl held. Ctrl in
        // MultipleRange therefore adds a new range to the existing ones, and every other case
        // starts a fresh selection.
        if( this.SelectionMode != CalendarSelectionMode.MultipleRange || this.SelectionMode == CalendarSelectionMode.MultipleRange && ( Keyboard.Modifiers & ModifierKeys.Control ) != ModifierKeys.Control )
        {
          if( this.SelectedDates.Count > 0 )
            this.SelectedDates.Clear();
        }

        DateTime date = ( DateTime )calendarDayButton.DataContext;
        // A blackout day does not become the range start. The selection may already have been
        // cleared by this point.
        if( this.IsBlackoutDate( date ) )
          return;

        _rangeStartDate = ( DateTime? )calendarDayButton.DataContext;
      }
    }

    /// <summary>
    /// Commits the drag only in the range modes. In SingleRange, or MultipleRange without Ctrl, the
    /// old selection is replaced, but only when the drag actually produced dates. A plain click
    /// with no move keeps the selection.
    /// </summary>
    protected override void OnPreviewMouseLeftButtonUp( MouseButtonEventArgs e )
    {
      base.OnPreviewMouseLeftButtonUp( e );

      if( ( this.SelectionMode == CalendarSelectionMode.SingleRange || this.SelectionMode == CalendarSelectionMode.MultipleRange ) )
      {
        if( this.SelectionMode == CalendarSelectionMode.SingleRange || this.SelectionMode == CalendarSelectionMode.MultipleRange && ( Keyboard.Modifiers & ModifierKeys.Control ) != ModifierKeys.Control )
        {
          if( this.SelectedDates.Count > 0 && this.DraggingDates.Count > 0 )
            this.SelectedDates.Clear();
        }

        // Suppresses per-item validation while the dragged dates are added. SetDraggingDates has
        // already left out blackout days.
        _isAddingDatesWithMouse = true;

        var range = new System.Collections.Generic.List<DateTime>();
        foreach( DateTime date in this.DraggingDates )
        {
          if( !this.SelectedDates.Contains( date ) )
          {
            // A RangeObservableCollection gets every new date in one AddRange call below. Any
            // other list type gets one Add per date.
            if( this.SelectedDates is RangeObservableCollection<DateTime> )
              range.Add( date );
            else
              this.SelectedDates.Add( date );
          }
        }
        if( range.Count > 0 && this.SelectedDates is RangeObservableCollection<DateTime> )
          ( ( RangeObservableCollection<DateTime> )this.SelectedDates ).AddRange( range );

        _isAddingDatesWithMouse = false;
      }

      this.DraggingDates.Clear();

      // Releases the mouse capture only when a CalendarItem holds it, so capture held by other
      // elements is left alone.
      if( Mouse.Captured is CalendarItem )
        Mouse.Capture(( IInputElement )null);
    }

    /// <summary>
    /// Runs only while the left button is held over a day button, so a drag selects days live.
    /// Moving into a blackout day or being in None mode changes nothing.
    /// </summary>
    protected override void OnMouseMove( MouseEventArgs e )
    {
      base.OnMouseMove( e );

      if( e.LeftButton == MouseButtonState.Pressed )
      {
        CalendarDayButton calendarButton = this.GetCalendarButtonUnderMouse();
        if( calendarButton != null )
        {
          calendarButton.Focus();

          DateTime date = ( DateTime )calendarButton.DataContext;
          if( this.SelectionMode == CalendarSelectionMode.None || this.IsBlackoutDate( date ) )
            return;

          // In SingleDate mode the false argument makes OnSelectedDateChanged clear the list, so
          // the day under the mouse becomes the only selected date.
          if( this.SelectionMode == CalendarSelectionMode.SingleDate )
          {
            _isAddingDatesWithMouse = true;
            this.SetSelectedDate( date, false );
            _isAddingDatesWithMouse = false;
            return;
          }

          // Range modes need a start from the button-down handler. The endpoints are passed to
          // SetDraggingDates in date order.
          if( _rangeStartDate.HasValue )
          {
            _isAddingDatesWithMouse = true;

            // When dragging backward in SingleRange, useLastRange keeps the stretch next to the
            // range start if a blackout day breaks the range. A forward drag stops at the first
            // blackout day instead, which also keeps the stretch touching the start.
            if( DateTime.Compare( _rangeStartDate.Value, date ) < 0 )
              this.SetDraggingDates( _rangeStartDate.Value, date, false );
            else
              this.SetDraggingDates( date, _rangeStartDate.Value, this.SelectionMode == CalendarSelectionMode.SingleRange );

            _isAddingDatesWithMouse = false;
          }
        }
      }
    }

    #endregion Public Methods

    #region Overrides

    protected override System.Windows.Automation.Peers.AutomationPeer OnCreateAutomationPeer()
    {
      return new GenericAutomationPeer( this );
    }

    #endregion Overrides

    #region Events Handlers

    private void MultiCalendar_Loaded( object sender, RoutedEventArgs e )
    {
      // To fix a problem of MultiCalendar shown as black in some Expander.
      if (this.IsVisible)
      {
        // Month IDs are 1-based to match SetCalendarDisplayDateRange. If the control is not
        // visible when it loads, no calendars are built.
        for (int i = 1; i <= MonthCount; i++)
        {
          CreateCalendar(i);
        }

        PositionCalendars();
      }
    }

    private void MultiCalendar_Unloaded( object sender, RoutedEventArgs e )
    {
      // The calendars are copied to an array first because RemoveCalendar changes the collection,
      // and changing a collection while enumerating it throws.
      Calendar[] items = new Calendar[CalendarsCollection.Count];
      CalendarsCollection.CopyTo( items, 0 );
      foreach( Calendar calendar in items )
      {
        this.RemoveCalendar( calendar );
      }
    }

    /// <summary>
    /// The month before the first is set first. RefreshDisplayedMonths then raises it back to
    /// DisplayDateStart if the step went too far and moves every calendar.
    /// </summary>
    private void PreviousMonthButton_Click( object sender, RoutedEventArgs e )
    {
      FirstDisplayedDate = FirstDisplayedDate.AddMonths( -1 );

      this.RefreshDisplayedMonths( 0 );
    }

    /// <summary>
    /// Steps forward one month. The refresh clamps only the lower bound. The upper bound is handled
    /// by disabling the next button in UpdateNextPreviousMonthButtons.
    /// </summary>
    private void NextMonthButton_Click( object sender, RoutedEventArgs e )
    {
      FirstDisplayedDate = FirstDisplayedDate.AddMonths( 1 );

      this.RefreshDisplayedMonths( 0 );
    }

    /// <summary>
    /// When a user navigates inside one calendar, all calendars shift by the same number of months,
    /// so they stay consecutive. Internal DisplayDate writes from RefreshDisplayedMonths and
    /// SetCalendarDisplayDateRange are ignored; otherwise every refresh would trigger another
    /// shift.
    /// </summary>
    private void Calendar_DisplayDateChanged( object sender, CalendarDateChangedEventArgs e )
    {
      if( _isChangingInternal )
        return;

      if( sender is Calendar )
      {
        if( e.AddedDate.HasValue == true )
        {
          if( e.RemovedDate.HasValue == true )
          {
            // Month difference across a year change. For example, moving from December of year Y
            // to January of Y+1 gives 12 + 1 - 12 = 1.
            int diffMonth = ( e.AddedDate.Value.Year - e.RemovedDate.Value.Year ) * 12 + e.AddedDate.Value.Month - e.RemovedDate.Value.Month;
            RefreshDisplayedMonths( diffMonth );
          }
        }
      }
    }

    /// <summary>
    /// Switching any calendar to year or decade view disables both month buttons until all
    /// calendars are back in Month mode.
    /// </summary>
    private void Calendar_DisplayModeChanged( object sender, CalendarModeChangedEventArgs e )
    {
      this.UpdateNextPreviousMonthButtons();
    }

    /// <summary>
    /// Only changes with added items are validated, and never during mouse handling. Removals and
    /// Clear still raise SelectedDatesChanged, with the old and new items of that one change.
    /// </summary>
    private void SelectedDates_CollectionChanged( object sender, NotifyCollectionChangedEventArgs e )
    {
      if( !_isAddingDatesWithMouse )
      {
        // The whole list is validated, not just the new items, because SingleRange rules depend on
        // neighbouring dates.
        if( e.NewItems != null )
          this.ValidateSelectedDates( this.SelectedDates );
      }

      RoutedPropertyChangedEventArgs<IList> propertyChangedEventArgs = new RoutedPropertyChangedEventArgs<IList>( e.OldItems, e.NewItems );
      propertyChangedEventArgs.RoutedEvent = MultiCalendar.SelectedDatesChangedEvent;
      this.RaiseEvent( propertyChangedEventArgs );
    }

    private void BlackoutDates_CollectionChanged( object sender, NotifyCollectionChangedEventArgs e )
    {
      RoutedPropertyChangedEventArgs<IList> propertyChangedEventArgs = new RoutedPropertyChangedEventArgs<IList>( e.OldItems, e.NewItems );
      propertyChangedEventArgs.RoutedEvent = MultiCalendar.BlackoutDatesChangedEvent;
      this.RaiseEvent( propertyChangedEventArgs );
    }

    private void HighlightedDates_CollectionChanged( object sender, NotifyCollectionChangedEventArgs e )
    {
      RoutedPropertyChangedEventArgs<IList> propertyChangedEventArgs = new RoutedPropertyChangedEventArgs<IList>( e.OldItems, e.NewItems );
      propertyChangedEventArgs.RoutedEvent = MultiCalendar.HighlightedDatesChangedEvent;
      this.RaiseEvent( propertyChangedEventArgs );
    }

    private void MonthlyBackgrounds_CollectionChanged( object sender, NotifyCollectionChangedEventArgs e )
    {
      this.RefreshDisplayedMonths( 0 );
    }

    #endregion Events Handlers

    #region Methods

    #region Calendars

    private void CreateCalendar( int monthID )
    {
      Calendar calendar = new Calendar();
      calendar.Style = this.CalendarStyle;

      calendar.DisplayDateChanged += Calendar_DisplayDateChanged;
      calendar.DisplayModeChanged += Calendar_DisplayModeChanged;

      // The allowed range is set before the calendar joins the collection, so it appears already
      // bounded for its position.
      SetCalendarDisplayDateRange( calendar, monthID );

      this.CalendarsCollection.Add( calendar );
      // Each calendar receives its own copy of the current blackout ranges, and only at creation.
      if (this.BlackoutDates != null)
      {
        foreach (CalendarDateRange date in this.BlackoutDates)
        {
          calendar.BlackoutDates.Add(date);
        }
      }
    }

    /// <summary>
    /// Unhooks both events so a removed calendar can no longer shift months or touch the buttons.
    /// </summary>
    private void RemoveCalendar( Calendar calendar )
    {
      calendar.DisplayDateChanged -= Calendar_DisplayDateChanged;
      calendar.DisplayModeChanged -= Calendar_DisplayModeChanged;

      this.CalendarsCollection.Remove( calendar );
    }

    /// <summary>
    /// Calendar N may start no earlier than N-1 months after DisplayDateStart and end no later than
    /// MonthCount-N months before DisplayDateEnd, which leaves room for the other calendars to stay
    /// consecutive. For example, with 3 months, 15 January to 20 June: calendar 1 covers 15 January
    /// to 30 April, calendar 2 covers 1 February to 31 May, and calendar 3 covers 1 March to 20
    /// June.
    /// </summary>
    private void SetCalendarDisplayDateRange( Calendar calendar, int monthID )
    {
      if( calendar == null )
        return;

      int actualMonthID = monthID - 1;
      int remainMonthCount = this.MonthCount - monthID;

      DateTime displayDateStart;
      // Only the first calendar keeps the exact start day. Later ones start on the 1st of their
      // earliest month.
      if( actualMonthID != 0 )
        displayDateStart = new DateTime( this.DisplayDateStart.AddMonths( actualMonthID ).Year, this.DisplayDateStart.AddMonths( actualMonthID ).Month, 1 );
      else
        displayDateStart = this.DisplayDateStart;

      DateTime displayDateEnd;
      // Only the last calendar keeps the exact end day. Earlier ones end on the last day of their
      // latest month, found with DaysInMonth.
      if( remainMonthCount == 0 )
        displayDateEnd = this.DisplayDateEnd;
      else
      {
        DateTime tempDate = this.DisplayDateEnd.AddMonths( -remainMonthCount );
        displayDateEnd = new DateTime( tempDate.Year, tempDate.Month, DateTime.DaysInMonth( tempDate.Year, tempDate.Month ) );
      }

      // Setting the bounds can move the Calendar's DisplayDate, and the flag stops
      // Calendar_DisplayDateChanged from treating that as user navigation.
      _isChangingInternal = true;
      calendar.DisplayDateStart = displayDateStart;
      calendar.DisplayDateEnd = displayDateEnd;
      _isChangingInternal = false;
    }

    /// <summary>
    /// Does nothing before the control loads. Afterwards it re-derives the grid unless both
    /// dimensions are custom, places the calendars and refreshes their months.
    /// </summary>
    private void PositionCalendars()
    {
      if( this.IsLoaded )
      {
        if( _isRowCountCustom == false || _isColCountCustom == false )
          CalculateDisplayGridSize( this.MonthCount );

        this.PositionCalendarsCore();
        this.RefreshDisplayedMonths( 0 );
      }
    }

    /// <summary>
    /// Horizontal fills row by row and wraps at ColumnCount. Vertical fills column by column and
    /// wraps at RowCount. For example, 5 calendars in a Horizontal 2x3 grid land at (0,0), (0,1),
    /// (0,2), (1,0), (1,1). With ColumnCount 0 in Horizontal, each calendar wraps at once into its
    /// own row.
    /// </summary>
    private void PositionCalendarsCore()
    {
      int row = 0;
      int column = 0;

      foreach( Calendar calendar in this.CalendarsCollection )
      {
        Grid.SetRow( calendar, row );
        Grid.SetColumn( calendar, column );

        if( this.Orientation == Orientation.Horizontal )
        {
          column++;
          if( column >= this.ColumnCount )
          {
            column = 0;
            row++;
          }
        }
        else
        {
          row++;
          if( row >= this.RowCount )
          {
            row = 0;
            column++;
          }
        }
      }
    }

    /// <summary>
    /// Each size is written through ChangeRowCount and ChangeColCount, so a dimension the caller
    /// set is kept. Up to 12 months a fixed table is used, and orientation swaps rows and columns
    /// for shapes that are not square.
    /// </summary>
    private void CalculateDisplayGridSize( int monthCount )
    {
      if( monthCount > 12 )
      {
        // Above 12 months the grid is the smallest square, at least 4 wide, that holds them: 13 to
        // 16 months give 4x4, 17 to 25 give 5x5, and 26 gives 6x6.
        int startGridSize = 4;
        int startExtendedGridSize = startGridSize * startGridSize;
        while( startExtendedGridSize < monthCount )
        {
          startGridSize++;
          startExtendedGridSize = startGridSize * startGridSize;
        }

        this.ChangeRowCount( startGridSize );
        this.ChangeColCount( startGridSize );
      }
      else
      {
        // For example, 5 or 6 months give 2 rows by 3 columns in Horizontal and 3 by 2 in
        // Vertical. Counts of 4 and 9 are square in both orientations.
        switch( monthCount )
        {
          case 2:
            if( this.Orientation == Orientation.Horizontal )
            {
              this.ChangeRowCount( 1 );
              this.ChangeColCount( 2 );
            }
            else
            {
              this.ChangeRowCount( 2 );
              this.ChangeColCount( 1 );
            }
            break;

          case 3:
            if( this.Orientation == Orientation.Horizontal )
            {
              this.ChangeRowCount( 1 );
              this.ChangeColCount( 3 );
            }
            else
            {
              this.ChangeRowCount( 3 );
              this.ChangeColCount( 1 );
            }
            break;

          case 4:
            this.ChangeRowCount( 2 );
            this.ChangeColCount( 2 );
            break;

          case 5:
          case 6:
            if( this.Orientation == Orientation.Horizontal )
            {
              this.ChangeRowCount( 2 );
              this.ChangeColCount( 3 );
            }
            else
            {
              this.ChangeRowCount( 3 );
              this.ChangeColCount( 2 );
            }
            break;

          case 7:
          case 8:
            if( this.Orientation == Orientation.Horizontal )
            {
              this.ChangeRowCount( 2 );
              this.ChangeColCount( 4 );
            }
            else
            {
              this.ChangeRowCount( 4 );
              this.ChangeColCount( 2 );
            }
            break;

          case 9:
            this.ChangeRowCount( 3 );
            this.ChangeColCount( 3 );
            break;

          case 10:
            if( this.Orientation == Orientation.Horizontal )
            {
              this.ChangeRowCount( 2 );
              this.ChangeColCount( 5 );
            }
            else
            {
              this.ChangeRowCount( 5 );
              this.ChangeColCount( 2 );
            }
            break;

          case 11:
          case 12:
            if( this.Orientation == Orientation.Horizontal )
            {
              this.ChangeRowCount( 3 );
              this.ChangeColCount( 4 );
            }
            else
            {
              this.ChangeRowCount( 4 );
              this.ChangeColCount( 3 );
            }
            break;
          // One month, and any count not listed, gets a single cell.
          default:
            this.ChangeRowCount( 1 );
            this.ChangeColCount( 1 );
            break;
        }
      }
    }

    private int CalculateMaxCalendarCount( DateTime pSartDate, DateTime pEndDate )
    {
      // Counts calendar months from start to end inclusive and ignores the day. For example,
      // November of year Y to February of Y+1 gives (2 + 12) - 11 + 1 = 4. An end month before the
      // start month gives zero or less.
      int _monthDiff = pEndDate.Month + ( pEndDate.Year * 12 ) - ( pSartDate.Month + ( pSartDate.Year * 12 ) ) + 1;
      return _monthDiff;
    }

    /// <summary>
    /// Always resets to the shared background, border thickness and border brush first, so a month
    /// that loses its override goes back to the default. The first matching MonthlyBackgroundData
    /// entry then wins.
    /// </summary>
    private void UpdateMonthlyBackground( Calendar calendar )
    {
      calendar.Background = this.CalendarsBackground;
      calendar.BorderThickness = this.CalendarsBorderThickness;
      calendar.BorderBrush = this.CalendarsBorderBrush;

      if( this.MonthlyBackgrounds == null )
        return;

      foreach( MonthlyBackgroundData monthlyBackgroundData in this.MonthlyBackgrounds )
      {
        if( monthlyBackgroundData == null )
          continue;

        // A Year of 0 matches every year. Any other value must equal the year of the calendar's
        // DisplayDate.
        if( monthlyBackgroundData.Year != 0 )
        {
          if( monthlyBackgroundData.Year != calendar.DisplayDate.Year )
            continue;
        }

        if( monthlyBackgroundData.Month == calendar.DisplayDate.Month )
        {
          // An Image takes priority over Brush. A new ImageBrush and BitmapImage are built on
          // every refresh, using the entry's Opacity.
          if( monthlyBackgroundData.Image != null )
          {
            ImageBrush imageBrush = new ImageBrush();
            imageBrush.ImageSource = new BitmapImage( monthlyBackgroundData.Image );
            imageBrush.Opacity = monthlyBackgroundData.Opacity;

            calendar.Background = imageBrush;
          }
          else
            calendar.Background = monthlyBackgroundData.Brush;

          return;
        }
      }
    }

    #endregion Calendars

    #region Grid

    private void ChangeRowCount( int newValue )
    {
      // Writes only while the dimension is not custom. The flag keeps OnRowCountChanged from
      // marking this write as the caller's choice or clamping MonthCount again.
      if( _isRowCountCustom == false )
      {
        _isChangingInternal = true;
        this.RowCount = newValue;
        _isChangingInternal = false;
      }
    }

    private void ChangeColCount( int newValue )
    {
      // The column counterpart of ChangeRowCount, under the same flag and custom-value rule.
      if( _isColCountCustom == false )
      {
        _isChangingInternal = true;
        this.ColumnCount = newValue;
        _isChangingInternal = false;
      }
    }

    #endregion Grid

    #region General

    /// <summary>
    /// Every path that changes which months are visible ends here. It shifts FirstDisplayedDate,
    /// clamps it to the lower bound, gives each calendar its consecutive month, repaints
    /// backgrounds and updates the month buttons.
    /// </summary>
    private void RefreshDisplayedMonths( int pMonthDiff )
    {
      if( pMonthDiff != 0 )
        this.FirstDisplayedDate = this.FirstDisplayedDate.AddMonths( pMonthDiff );

      // Only the lower bound is enforced. The new first date may be a day in the middle of the
      // month, and later months keep that day.
      if( this.FirstDisplayedDate < this.DisplayDateStart )
        this.FirstDisplayedDate = this.DisplayDateStart;

      DateTime displayDate = FirstDisplayedDate;

      // AddMonths clamps the day to the month length. For example, a first date of 31 January
      // gives 28 or 29 February, and every later calendar then keeps the 28th or 29th.
      for( int i = 0; i < CalendarsCollection.Count; i++ )
      {
        Calendar calendar = CalendarsCollection[ i ];

        if( calendar == null )
          continue;

        _isChangingInternal = true;
        // Both writes happen under the flag so Calendar_DisplayDateChanged does not treat them as
        // navigation.
        calendar.DisplayDate = displayDate;

        Type calendarType = calendar.GetType();
        // Reflection sets a non-public instance property named CurrentDate so it follows
        // DisplayDate. If the Calendar type has no such property, the step is skipped.
        PropertyInfo currentDateProperty = calendarType.GetProperty( "CurrentDate", BindingFlags.NonPublic | BindingFlags.Instance );
        if( currentDateProperty != null )
          currentDateProperty.SetValue( calendar, displayDate, null );

        _isChangingInternal = false;

        this.UpdateMonthlyBackground( calendar );

        displayDate = displayDate.AddMonths( 1 );
      }

      this.UpdateNextPreviousMonthButtons();
    }

    private void UpdateNextPreviousMonthButtons()
    {
      // The buttons are enabled only when every calendar is in Month mode. With no calendars the
      // check is true.
      bool isAllInCalendarMode = true;
      foreach( Calendar cal in this.CalendarsCollection )
      {
        if( cal.DisplayMode != CalendarMode.Month )
        {
          isAllInCalendarMode = false;
          break;
        }
      }

      if( this._previousMonthButton != null )
      {
        DateTime firstDisplayedDate = this.FirstDisplayedDate;
        // Previous is disabled when the first displayed month equals the month and year of
        // DisplayDateStart.
        _previousMonthButton.IsEnabled = isAllInCalendarMode && ( firstDisplayedDate.Month != this.DisplayDateStart.Month || firstDisplayedDate.Year != this.DisplayDateStart.Year );
      }

      if( this._nextMonthButton != null )
      {
        // The last month is computed from MonthCount rather than the number of built calendars.
        // Next is disabled when that month equals the month and year of DisplayDateEnd.
        DateTime lastDisplayedDate = this.FirstDisplayedDate.AddMonths( this.MonthCount - 1 );
        _nextMonthButton.IsEnabled = isAllInCalendarMode && ( lastDisplayedDate.Month != this.DisplayDateEnd.Month || lastDisplayedDate.Year != this.DisplayDateEnd.Year );
      }
    }

    private void SetSelectedDate( DateTime date, bool preventClearSelectedDates )
    {
      if( IsBlackoutDate( date ) )
        return;

      // Passing true as the flag keeps OnSelectedDateChanged from clearing the list and moving the
      // range start. Blackout dates are ignored entirely.
      _isChangingInternal = preventClearSelectedDates;
      this.SelectedDate = date;
      _isChangingInternal = false;
    }

    /// <summary>
    /// Rebuilds DraggingDates from dateStart to dateEnd, which the caller orders. dateStart also
    /// becomes SelectedDate. Blackout days are left out. In SingleRange, a blackout day either ends
    /// the walk or, with useLastRange, drops everything before it so only the last unbroken stretch
    /// remains.
    /// </summary>
    private void SetDraggingDates( DateTime dateStart, DateTime dateEnd, bool useLastRange )
    {
      bool partialyInRange = false;

      this.SetSelectedDate( dateStart, true );

      this.DraggingDates.Clear();
      this.DraggingDates.Add( dateStart );

      var range = new System.Collections.Generic.List<DateTime>();
      DateTime auxDate = dateStart;

      // Compares year, month and day only, so the time of day does not stop the walk. Equal
      // endpoints give just dateStart.
      while( auxDate.Year != dateEnd.Year || auxDate.Month != dateEnd.Month || auxDate.Day != dateEnd.Day )
      {
        auxDate = auxDate.AddDays( 1 );

        if( !IsBlackoutDate( auxDate ) )
        {
          // For example, with the range start on day 10, a blackout on day 7 and the mouse on day
          // 5 (useLastRange): day 6 is collected, day 7 sets the flag, day 8 clears day 5 and day
          // 6, and the result is days 8, 9 and 10.
          if( partialyInRange )
          {
            this.DraggingDates.Clear();
            range.Clear();
            partialyInRange = false;
          }

          range.Add( auxDate );
        }
        else
        {
          // MultipleRange has no else branch, so it simply skips blackout days and keeps
          // collecting on the far side.
          if( SelectionMode == CalendarSelectionMode.SingleRange )
          {
            if( useLastRange )
              partialyInRange = true;
            else
              break;
          }
        }
      }

      // The cast requires the RangeObservableCollection that the constructor assigns. The range is
      // added in one call.
      if( range.Count > 0 )
        ( ( RangeObservableCollection<DateTime> )this.DraggingDates ).AddRange( range );
    }

    private bool IsBlackoutDate( DateTime date )
    {
      if( this.BlackoutDates != null )
      {
        foreach( CalendarDateRange blackoutDates in this.BlackoutDates )
        {
          // Both ends are inclusive, and the comparison uses full DateTime values, including the
          // time of day.
          if( DateTime.Compare( date, blackoutDates.Start ) >= 0 && DateTime.Compare( blackoutDates.End, date ) >= 0 )
            return true;
        }
      }

      return false;
    }

    private void UpdateHighlightedDates()
    {
      if( this.CalendarsCollection != null )
      {
        foreach( Calendar calendar in CalendarsCollection )
        {
          // Reads the CalendarConfig attached to each calendar. Calendars without one are skipped,
          // and the others are notified only when their Is...Containing check returns true.
          CalendarConfig calendarConfig = calendar.GetValue( CalendarConfig.ConfigObjectProperty ) as CalendarConfig;
          if( calendarConfig != null && calendarConfig.IsCalendarContainingHighlightedDates() )
            calendarConfig.OnHighlightedChanged();
        }
      }
    }

    private void UpdateSelectedDates()
    {
      if( this.CalendarsCollection != null )
      {
        foreach( Calendar calendar in CalendarsCollection )
        {
          CalendarConfig calendarConfig = calendar.GetValue( CalendarConfig.ConfigObjectProperty ) as CalendarConfig;
          if( calendarConfig != null && calendarConfig.IsCalendarContainingSelectedDates() )
            calendarConfig.OnSelectionChanged();
        }
      }
    }

    private void UpdateTodayDate()
    {
      if( this.CalendarsCollection != null )
      {
        foreach( Calendar calendar in CalendarsCollection )
        {
          CalendarConfig calendarConfig = calendar.GetValue( CalendarConfig.ConfigObjectProperty ) as CalendarConfig;
          if( calendarConfig != null && calendarConfig.IsCalendarContainingTodayDate() )
            calendarConfig.OnTodayDateChanged();
        }
      }
    }

    private void UpdateBlackoutDates()
    {
      if( this.CalendarsCollection != null )
      {
        foreach( Calendar calendar in CalendarsCollection )
        {
          CalendarConfig calendarConfig = calendar.GetValue( CalendarConfig.ConfigObjectProperty ) as CalendarConfig;
          if( calendarConfig != null && calendarConfig.IsCalendarContainingBlackoutDates() )
            calendarConfig.OnBlackoutChanged();
        }
      }
    }


    private CalendarDayButton GetCalendarButtonUnderMouse()
    {
      Point pt = Mouse.GetPosition( this );
      // Hit-tests at the current mouse position, then walks up the visual tree from the hit
      // element's parent until it finds a day button or reaches the root.
      UIElement hitResult = this.InputHitTest( pt ) as UIElement;

      if( hitResult == null )
        return null;

      DependencyObject parent = VisualTreeHelper.GetParent( hitResult );
      while( parent != null )
      {
        CalendarDayButton btn = parent as CalendarDayButton;
        if( btn != null )
          return btn;

        parent = VisualTreeHelper.GetParent( parent );
      }

      return null;
    }

    private void ValidateSelectedDates( IList<DateTime> selectedDates )
    {
      if( selectedDates == null )
        return;

      // In None mode any non-null list is rejected, even an empty one.
      if( SelectionMode == CalendarSelectionMode.None )
        throw new InvalidOperationException( "The SelectedDates collection cannot be changed when SelectionMode is None." );

      if( SelectionMode == CalendarSelectionMode.SingleDate && selectedDates.Count > 1 )
        throw new InvalidOperationException( "The SelectedDates collection cannot have more than one date when SelectionMode is SingleDate." );

      // In SingleRange, each date must be exactly one day before or after the previous one. For
      // example, 5, 6, 7 and 7, 6, 5 pass, but 5, 7 throws. Equals compares full DateTime values,
      // so the times must match too.
      if( SelectionMode == CalendarSelectionMode.SingleRange && selectedDates.Count > 1 )
      {
        DateTime ant = selectedDates[ 0 ];
        for( int i = 1; i < selectedDates.Count; i++ )
        {
          DateTime dateTime = selectedDates[ i ];
          if( !ant.AddDays( 1 ).Equals( dateTime ) && !ant.AddDays( -1 ).Equals( dateTime ) )
            throw new InvalidOperationException( "The SelectedDates collection cannot have more than one selection range when SelectionMode is SingleRange." );

          ant = dateTime;
        }
      }

      // Checked last, so a mode error is reported before a blackout error.
      foreach( DateTime dateTime in selectedDates )
      {
        if( this.IsBlackoutDate( dateTime ) )
          throw new InvalidOperationException( "The SelectedDates collection cannot contain blackout dates." );
      }
    }

    #endregion General

    #endregion Methods
  }
}
