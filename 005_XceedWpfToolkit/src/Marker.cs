/*
 * A templated content control that marks a value on a gauge. Its default style is keyed to its own
 * type. Angle and Position can only be set from inside the assembly, while Value is public. Each
 * change of Value raises the bubbling ValueChanged routed event, which the ValueChanged CLR event
 * wraps.
 */
using System.Windows;
using System.Windows.Controls;

namespace Xceed.Wpf.Toolkit
{
  public class Marker : ContentControl
  {
    #region Dependency Properties

    public static readonly DependencyProperty AngleProperty = DependencyProperty.Register( "Angle", typeof( double ), typeof( Marker ), new FrameworkPropertyMetadata( 0.0 ) );

    public double Angle
    {
      get
      {
        return ( double )GetValue( AngleProperty );
      }
      // Internal setter: code outside the assembly can read the angle but cannot set it.
      internal set
      {
        SetValue( AngleProperty, value );
      }
    }

    public static readonly DependencyProperty PositionProperty = DependencyProperty.Register( "Position", typeof( Point ), typeof( Marker ) );

    public Point Position
    {
      get
      {
        return ( Point )GetValue( PositionProperty );
      }
      internal set
      {
        SetValue( PositionProperty, value );
      }
    }

    /// <summary>
    /// The change callback goes to OnValueChanged. That means the event fires only when the stored
    /// value really changes, not when the same value is set again.
    /// </summary>
    public static readonly DependencyProperty ValueProperty = DependencyProperty.Register( "Value", typeof( double ), typeof( Marker ), new FrameworkPropertyMetadata( 0.0, OnValueChanged ) );

    public double Value
    {
      get
      {
        return ( double )GetValue( ValueProperty );
      }
      set
      {
        SetValue( ValueProperty, value );
      }
    }


    /// <summary>
    /// Static dispatch from the property system to the instance method, so subclasses can override
    /// OnValueChanged.
    /// </summary>
    private static void OnValueChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
    {
      ( ( Marker )d ).OnValueChanged( e );
    }

    #endregion

    #region Events Declarations

    /// <summary>
    /// Bubbles, so an ancestor element can handle value changes from any marker inside it.
    /// </summary>
    public static readonly RoutedEvent ValueChangedEvent = EventManager.RegisterRoutedEvent( "ValueChanged", RoutingStrategy.Bubble, typeof( RoutedEventHandler ), typeof( Marker ) );

    #endregion Events Declarations

    #region Constructors

    /// <summary>
    /// Points the default style lookup at Marker, so the theme's template for this type applies.
    /// </summary>
    static Marker()
    {
      FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata( typeof( Marker ), new FrameworkPropertyMetadata( typeof( Marker ) ) );
    }

    #endregion Constructors

    /// <summary>
    /// Overrides should call this base method, or the ValueChanged event is not raised.
    /// </summary>
    protected virtual void OnValueChanged( DependencyPropertyChangedEventArgs e )
    {
      RaiseEvent( new RoutedEventArgs( ValueChangedEvent ) );
    }

    public event RoutedEventHandler ValueChanged
    {
      add
      {
        AddHandler( ValueChangedEvent, value );
      }
      remove
      {
        RemoveHandler( ValueChangedEvent, value );
      }
    }
  }
}
