/*
 * A templated content control for a gauge needle. Its Angle can only be set from inside the
 * assembly, while Offset is public, and its default style is keyed to its own type.
 */
using System.Windows;
using System.Windows.Controls;

namespace Xceed.Wpf.Toolkit
{
  public class Pointer : ContentControl
  {
    #region Dependency Properties

    public static readonly DependencyProperty AngleProperty = DependencyProperty.Register( "Angle", typeof( double ), typeof( Pointer ), new FrameworkPropertyMetadata( 0.0 ) );

    public double Angle
    {
      get
      {
        return ( double )GetValue( AngleProperty );
      }
      // Internal setter: outside code reads the angle but cannot set it.
      internal set
      {
        SetValue( AngleProperty, value );
      }
    }

    /// <summary>
    /// Public, defaults to 0, and has no change callback.
    /// </summary>
    public static readonly DependencyProperty OffsetProperty = DependencyProperty.Register( "Offset", typeof( double ), typeof( Pointer ), new FrameworkPropertyMetadata( 0.0 ) );

    public double Offset
    {
      get
      {
        return ( double )GetValue( OffsetProperty );
      }
      set
      {
        SetValue( OffsetProperty, value );
      }
    }

    #endregion

    #region Constructors

    /// <summary>
    /// Points the default style lookup at Pointer, so its theme template is used.
    /// </summary>
    static Pointer()
    {
      FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata( typeof( Pointer ), new FrameworkPropertyMetadata( typeof( Pointer ) ) );
    }

    #endregion Constructors
  }
}
