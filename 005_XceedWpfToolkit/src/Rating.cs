/*
 * Builds a row or column of clickable rating icons and turns a click into a numeric rating.
 * Setting ItemCount clears the item collection and fills it with RatingItem objects numbered from
 * 1. Changing FillDirection rebuilds the same number of items. A mouse-down handler finds the item
 * under the pointer and maps its Index to Value. It may reverse the position depending on
 * Orientation and FillDirection, and it may scale by ItemCount depending on ValueType. Every
 * change to Value raises the bubbling RatingValueChanged routed event, whether the change comes
 * from a click or from code.
 */
using System;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using Xceed.Wpf.Toolkit.Core.Utilities;
using Xceed.Wpf.Toolkit.Core.UIAutomation;

namespace Xceed.Wpf.Toolkit
{
  /// <summary>
  /// Items are created by the control itself from ItemCount, so the Items collection is rebuilt by
  /// the control rather than filled by the caller.
  /// </summary>
  public class Rating : System.Windows.Controls.ItemsControl
  {
    #region Members

    public static readonly DependencyProperty ActiveBorderColorProperty = DependencyProperty.Register(
      "ActiveBorderColor",
      typeof( Brush ),
      typeof( Rating ),
      new PropertyMetadata( Brushes.Black ) );
    public static readonly DependencyProperty ActiveFillColorProperty = DependencyProperty.Register(
      "ActiveFillColor",
      typeof( Brush ),
      typeof( Rating ),
      new PropertyMetadata( Brushes.Orange ) );
    public static readonly DependencyProperty CustomPathProperty = DependencyProperty.Register(
      "CustomPath",
      typeof( string ),
      typeof( Rating ),
      new PropertyMetadata( "" ) );
    /// <summary>
    /// The change callback rebuilds the item collection, so any per-item state on the current
    /// RatingItem objects is lost when the direction changes.
    /// </summary>
    public static readonly DependencyProperty FillDirectionProperty = DependencyProperty.Register(
      "FillDirection",
      typeof( RatingFillDirection ),
      typeof( Rating ),
      new PropertyMetadata( RatingFillDirection.Right, OnFillDirectionChanged ) );
    public static readonly DependencyProperty IconHeightProperty = DependencyProperty.Register(
      "IconHeight",
      typeof( double ),
      typeof( Rating ),
      new PropertyMetadata( 25.0 ) );
    public static readonly DependencyProperty IconPaddingProperty = DependencyProperty.Register(
      "IconPadding",
      typeof( double ),
      typeof( Rating ),
      new PropertyMetadata( 2.0 ) );
    public static readonly DependencyProperty IconStrokeThicknessProperty = DependencyProperty.Register(
      "IconStrokeThickness",
      typeof( double ),
      typeof( Rating ),
      new PropertyMetadata( 1.0) );
    public static readonly DependencyProperty InactiveBorderColorProperty = DependencyProperty.Register(
      "InactiveBorderColor",
      typeof( Brush ),
      typeof( Rating ),
      new PropertyMetadata( Brushes.Blue ) );
    public static readonly DependencyProperty InactiveFillColorProperty = DependencyProperty.Register(
      "InactiveFillColor",
      typeof( Brush ),
      typeof( Rating ),
      new PropertyMetadata( Brushes.AliceBlue ) );
    /// <summary>
    /// The default of 0 means the control starts with no items until ItemCount is set to a positive
    /// number.
    /// </summary>
    public static readonly DependencyProperty ItemCountProperty = DependencyProperty.Register(
      "ItemCount",
      typeof( int ),
      typeof( Rating ),
      new PropertyMetadata( 0, OnItemCountChanged ) );
    public static readonly DependencyProperty HoverBorderColorProperty = DependencyProperty.Register(
      "HoverBorderColor",
      typeof( Brush ),
      typeof( Rating ),
      new PropertyMetadata( Brushes.Red ) );
    public static readonly DependencyProperty HoverFillColorProperty = DependencyProperty.Register(
      "HoverFillColor",
      typeof( Brush ),
      typeof( Rating ),
      new PropertyMetadata( Brushes.Yellow ) );
    public static readonly DependencyProperty IconTypeProperty = DependencyProperty.Register(
      "IconType",
      typeof( RatingIconType ),
      typeof( Rating ),
      new PropertyMetadata( RatingIconType.Star ) );
    public static readonly DependencyProperty LabelPositionProperty = DependencyProperty.Register(
      "LabelPosition",
      typeof(RatingLabelPosition),
      typeof( Rating ),
      new PropertyMetadata( RatingLabelPosition.After ) );
    public static readonly DependencyProperty PrecisionProperty = DependencyProperty.Register(
      "Precision",
      typeof( RatingPrecision ),
      typeof( Rating ),
      new PropertyMetadata(RatingPrecision.Full) );
    public static readonly DependencyProperty OrientationProperty = DependencyProperty.Register(
      "Orientation",
      typeof( RatingOrientation ),
      typeof( Rating ),
      new PropertyMetadata(RatingOrientation.Horizontal) );
    /// <summary>
    /// The default is true, so clicks leave Value unchanged until ReadOnly is set to false.
    /// </summary>
    public static readonly DependencyProperty ReadOnlyProperty = DependencyProperty.Register(
      "ReadOnly",
      typeof( bool ),
      typeof( Rating ),
      new PropertyMetadata( true ) );
    public static readonly DependencyProperty ShowLabelsProperty = DependencyProperty.Register(
      "ShowLabels",
      typeof( bool ),
      typeof( Rating ),
      new PropertyMetadata( false ) );
    public static readonly DependencyProperty ShowValueTooltipProperty = DependencyProperty.Register(
      "ShowValueTooltip",
      typeof( bool ),
      typeof( Rating ),
      new PropertyMetadata( false ) );
    /// <summary>
    /// Value is not clamped or rounded here. It holds whatever the click handler or a caller
    /// assigns, and each effective change goes through OnRatingValueChanged.
    /// </summary>
    public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
      "Value",
      typeof( double ),
      typeof( Rating ),
      new PropertyMetadata( 0.0, OnRatingValueChanged ) );
    /// <summary>
    /// With Exact, a click stores the item position, from 1 to ItemCount. With the other value
    /// type, it stores that position divided by ItemCount.
    /// </summary>
    public static readonly DependencyProperty ValueTypeProperty = DependencyProperty.Register(
      "ValueType",
      typeof( RatingValueType ),
      typeof( Rating ),
      new PropertyMetadata( RatingValueType.Exact ) );
    
    /// <summary>
    /// The event bubbles, so containers above the control can handle RatingValueChanged without
    /// subscribing to this instance directly.
    /// </summary>
    public static readonly RoutedEvent RatingValueChangedEvent = EventManager.RegisterRoutedEvent(
      "RatingValueChanged",
      RoutingStrategy.Bubble,
      typeof( RoutedPropertyChangedEventHandler<double>),
      typeof( Rating ) );
    
    #endregion

    #region Properties

    public Brush ActiveBorderColor
    {
      get { return ( Brush )GetValue( ActiveBorderColorProperty ); }
      set { SetValue( ActiveBorderColorProperty, value ); }
    }
    public Brush ActiveFillColor
    {
      get { return ( Brush )GetValue( ActiveFillColorProperty ); }
      set { SetValue( ActiveFillColorProperty, value ); }
    }
    public string CustomPath
    {
      get { return ( string )GetValue( CustomPathProperty ); }
      set { SetValue( CustomPathProperty, value ); }
    }
    public RatingFillDirection FillDirection
    {
      get { return ( RatingFillDirection )GetValue( FillDirectionProperty ); }
      set { SetValue( FillDirectionProperty, value ); }
    }
    /// <summary>
    /// Passes the current ItemCount as both the old and the new count. The rebuild in the instance
    /// overload reads only newValue, so this recreates the same number of items.
    /// </summary>
    private static void OnFillDirectionChanged( DependencyObject o, DependencyPropertyChangedEventArgs e )
    {
      Rating rating = o as Rating;
      if( rating != null )
        rating.OnItemCountChanged( rating.ItemCount, rating.ItemCount );
    }
    public double IconHeight
    {
      get { return ( double )GetValue( IconHeightProperty ); }
      set { SetValue( IconHeightProperty, value ); }
    }
    public double IconPadding
    {
      get { return ( double )GetValue( IconPaddingProperty ); }
      set { SetValue( IconPaddingProperty, value ); }
    }
    public double IconStrokeThickness
    {
      get { return ( double )GetValue( IconStrokeThicknessProperty ); }
      set { SetValue( IconStrokeThicknessProperty, value ); }
    }
    public Brush InactiveBorderColor
    {
      get { return ( Brush )GetValue( InactiveBorderColorProperty ); }
      set { SetValue( InactiveBorderColorProperty, value ); }
    }
    public Brush InactiveFillColor
    {
      get { return ( Brush )GetValue( InactiveFillColorProperty ); }
      set { SetValue( InactiveFillColorProperty, value ); }
    }
    public int ItemCount
    {
      get { return ( int )GetValue( ItemCountProperty ); }
      set { SetValue( ItemCountProperty, value ); }
    }
    private static void OnItemCountChanged( DependencyObject o, DependencyPropertyChangedEventArgs e )
    {
      Rating rating = o as Rating;
      if( rating != null )
        rating.OnItemCountChanged( ( int )e.OldValue, ( int )e.NewValue );
    }
    /// <summary>
    /// Recreates every item instead of adding or removing the difference, so the result depends
    /// only on newValue. For a newValue of 3, the items get indices 1, 2 and 3. A newValue of zero
    /// or less skips the loop and leaves the control empty.
    /// </summary>
    protected virtual void OnItemCountChanged( int oldValue, int newValue )
    {
      Items.Clear();
      for( int i = 1; i <= newValue; i++ )
        Items.Add( new RatingItem( i ) );
    }
    public Brush HoverBorderColor
    {
      get { return ( Brush )GetValue( HoverBorderColorProperty ); }
      set { SetValue( HoverBorderColorProperty, value ); }
    }
    public Brush HoverFillColor
    {
      get { return ( Brush )GetValue( HoverFillColorProperty ); }
      set { SetValue( HoverFillColorProperty, value ); }
    }
    public RatingIconType IconType
    {
      get { return ( RatingIconType )GetValue( IconTypeProperty ); }
      set { SetValue( IconTypeProperty, value ); }
    }
    public RatingLabelPosition LabelPosition
    {
      get { return ( RatingLabelPosition )GetValue( LabelPositionProperty ); }
      set { SetValue( LabelPositionProperty, value ); }
    }
    public RatingPrecision Precision
    {
      get { return ( RatingPrecision )GetValue( PrecisionProperty ); }
      set { SetValue( PrecisionProperty, value ); }
    }
    public RatingOrientation Orientation
    {
      get { return ( RatingOrientation )GetValue( OrientationProperty ); }
      set { SetValue( OrientationProperty, value ); }
    }
    public bool ReadOnly
    {
      get { return ( bool )GetValue( ReadOnlyProperty ); }
      set { SetValue( ReadOnlyProperty, value ); }
    }
    public bool ShowLabels
    {
      get { return ( bool )GetValue( ShowLabelsProperty ); }
      set { SetValue( ShowLabelsProperty, value ); }
    }
    public bool ShowValueTooltip
    {
      get { return ( bool )GetValue( ShowValueTooltipProperty ); }
      set { SetValue( ShowValueTooltipProperty, value ); }
    }
    public double Value
    {
      get { return ( double )GetValue( ValueProperty ); }
      set { SetValue( ValueProperty, value ); }
    }
    private static void OnRatingValueChanged( DependencyObject o, DependencyPropertyChangedEventArgs e )
    {
      Rating rating = o as Rating;
      if( rating != null )
        rating.OnRatingValueChanged( ( double )e.OldValue, ( double )e.NewValue );
    }
    /// <summary>
    /// Wraps the old and new values in RoutedPropertyChangedEventArgs and raises
    /// RatingValueChangedEvent from this control. Overrides that skip the base call stop the event.
    /// </summary>
    protected virtual void OnRatingValueChanged( double oldValue, double newValue )
    {
      RoutedPropertyChangedEventArgs<double> args = new RoutedPropertyChangedEventArgs<double>(oldValue, newValue);
      args.RoutedEvent = Rating.RatingValueChangedEvent;
      RaiseEvent(args);
    }
    public event RoutedPropertyChangedEventHandler<double> RatingValueChanged
    {
      add { AddHandler( RatingValueChangedEvent, value ); }
      remove { RemoveHandler( RatingValueChangedEvent, value ); }
    }
    public RatingValueType ValueType
    {
      get { return ( RatingValueType )GetValue( ValueTypeProperty ); }
      set { SetValue( ValueTypeProperty, value ); }
    }

    #endregion 

    #region Constructors

    static Rating()
    {
      // Makes WPF look up the default style keyed by the Rating type rather than by the
      // ItemsControl style.
      DefaultStyleKeyProperty.OverrideMetadata( typeof( Rating ), new FrameworkPropertyMetadata( typeof( Rating ) ) );
    }
    public Rating()
    {
      // Registers the handler with handledEventsToo set to true. Because of this it still runs
      // when an inner element, such as a RatingItem button, has already marked the mouse-down as
      // handled.
      AddHandler(MouseDownEvent, new MouseButtonEventHandler(Rating_OnMouseDownEvent), true);
    }

    #endregion 

    #region Methods

    protected override System.Windows.Automation.Peers.AutomationPeer OnCreateAutomationPeer()
    {
        return new GenericAutomationPeer(this);
    }
    /// <summary>
    /// Does nothing when ReadOnly is true, or when no item reports IsMouseOver. Otherwise it uses
    /// the first item under the pointer, in collection order.
    /// </summary>
    private void Rating_OnMouseDownEvent( object sender, MouseButtonEventArgs e )
    {
      if( !ReadOnly )
      {
        foreach( RatingItem ratingItem in Items )
        {
          if( ratingItem.IsMouseOver )
          {
            int r = ratingItem.Index;
            
            // For horizontal-right or vertical-up layouts, the position counts from the other end.
            // With ItemCount 5, Index 2 becomes 5 - (2 - 1) = 4, and Index 5 becomes 1. Other
            // combinations keep Index unchanged.
            if( ( Orientation == RatingOrientation.Horizontal && FillDirection == RatingFillDirection.Right ) ||
              ( Orientation == RatingOrientation.Vertical && FillDirection == RatingFillDirection.Up ) )
              r = ItemCount - ( r - 1 );

            // The cast to double keeps the ratio from being truncated by integer division. With r
            // = 4 and ItemCount 5, Exact gives 4 and the other type gives 0.8.
            Value = ( ( ValueType == RatingValueType.Exact ) ? r : ( r / ( double )ItemCount ) );
            
            // Stops after the first matching item, so at most one assignment to Value happens per
            // click.
            break;
          }
        }
      }
    }

    #endregion
  }
}
