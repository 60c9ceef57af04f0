/*
 * Tick is a control that only holds state: every value sits in a dependency property with a
 * default, and there is no logic beyond the static constructor. Values set from outside, such as
 * angle, mark and label positions, templates and visibility flags, are read through bindings by
 * the style that DefaultStyleKey selects. The static constructor ties the control to its theme
 * style and takes it out of hit testing, so a tick never receives mouse input.
 */
using System.Windows;
using System.Windows.Controls;

namespace Xceed.Wpf.Toolkit
{
  /// <summary>
  /// One tick of a RadialGauge: a mark, and for major ticks a label, placed around the gauge's
  /// centre. RadialGauge fills these in; the template draws them.
  /// </summary>
  public class Tick : Control
  {
    static Tick()
    {
      // Makes WPF look up the implicit style keyed by typeof(Tick), normally in the theme
      // dictionary, instead of using the Control base style.
      DefaultStyleKeyProperty.OverrideMetadata( typeof( Tick ), new FrameworkPropertyMetadata( typeof( Tick ) ) );
      // With IsHitTestVisible false, neither the tick nor anything in its template is hit by the
      // mouse, so clicks reach whatever lies beneath it.
      IsHitTestVisibleProperty.OverrideMetadata( typeof( Tick ), new UIPropertyMetadata( false ) );
    }

    #region Angle

    /// <summary>
    /// Defaults to 0 degrees.
    /// </summary>
    public static readonly DependencyProperty AngleProperty = DependencyProperty.Register( "Angle", typeof( double ), typeof( Tick ), new UIPropertyMetadata( 0d ) );

    /// <summary>
    /// The tick's angle on the gauge, in degrees (0 at the top, clockwise).
    /// </summary>
    public double Angle
    {
      get
      {
        return ( double )GetValue( AngleProperty );
      }
      set
      {
        SetValue( AngleProperty, value );
      }
    }

    #endregion //Angle

    #region TickType

    /// <summary>
    /// A tick that is never given a type counts as Major.
    /// </summary>
    public static readonly DependencyProperty TickTypeProperty = DependencyProperty.Register( "TickType", typeof( TickTypeEnum ), typeof( Tick ), new UIPropertyMetadata( TickTypeEnum.Major ) );

    /// <summary>
    /// Major, middle or minor.
    /// </summary>
    public TickTypeEnum TickType
    {
      get
      {
        return ( TickTypeEnum )GetValue( TickTypeProperty );
      }
      set
      {
        SetValue( TickTypeProperty, value );
      }
    }

    #endregion //TickType

    #region IsMarkVisible

    /// <summary>
    /// The mark shows unless it is turned off.
    /// </summary>
    public static readonly DependencyProperty IsMarkVisibleProperty = DependencyProperty.Register( "IsMarkVisible", typeof( bool ), typeof( Tick ), new UIPropertyMetadata( true ) );

    public bool IsMarkVisible
    {
      get
      {
        return ( bool )GetValue( IsMarkVisibleProperty );
      }
      set
      {
        SetValue( IsMarkVisibleProperty, value );
      }
    }

    #endregion //IsMarkVisible

    #region IsLabelVisible

    /// <summary>
    /// Defaults to false, so a label stays hidden until it is switched on, even when Label holds a
    /// value.
    /// </summary>
    public static readonly DependencyProperty IsLabelVisibleProperty = DependencyProperty.Register( "IsLabelVisible", typeof( bool ), typeof( Tick ), new UIPropertyMetadata( false ) );

    public bool IsLabelVisible
    {
      get
      {
        return ( bool )GetValue( IsLabelVisibleProperty );
      }
      set
      {
        SetValue( IsLabelVisibleProperty, value );
      }
    }

    #endregion //IsLabelVisible

    #region MarkTemplate

    /// <summary>
    /// Defaults to null, so there is no mark until a template is given.
    /// </summary>
    public static readonly DependencyProperty MarkTemplateProperty = DependencyProperty.Register( "MarkTemplate", typeof( DataTemplate ), typeof( Tick ), new UIPropertyMetadata( null ) );

    /// <summary>
    /// Draws the mark; it is turned by Angle.
    /// </summary>
    public DataTemplate MarkTemplate
    {
      get
      {
        return ( DataTemplate )GetValue( MarkTemplateProperty );
      }
      set
      {
        SetValue( MarkTemplateProperty, value );
      }
    }

    #endregion //MarkTemplate

    #region MarkPosition

    /// <summary>
    /// Defaults to (0, 0), which puts the mark at the gauge's centre until a position is set.
    /// </summary>
    public static readonly DependencyProperty MarkPositionProperty = DependencyProperty.Register( "MarkPosition", typeof( Point ), typeof( Tick ), new UIPropertyMetadata( new Point() ) );

    /// <summary>
    /// Where the mark's centre sits, relative to the gauge's centre.
    /// </summary>
    public Point MarkPosition
    {
      get
      {
        return ( Point )GetValue( MarkPositionProperty );
      }
      set
      {
        SetValue( MarkPositionProperty, value );
      }
    }

    #endregion //MarkPosition

    #region Label

    /// <summary>
    /// Typed as object so that any content can serve as the label; LabelTemplate decides how it is
    /// drawn.
    /// </summary>
    public static readonly DependencyProperty LabelProperty = DependencyProperty.Register( "Label", typeof( object ), typeof( Tick ), new UIPropertyMetadata( null ) );

    public object Label
    {
      get
      {
        return ( object )GetValue( LabelProperty );
      }
      set
      {
        SetValue( LabelProperty, value );
      }
    }

    #endregion //Label

    #region LabelAngle

    /// <summary>
    /// Kept separate from Angle so the label can be turned differently from the mark. Defaults to
    /// 0, which leaves it upright.
    /// </summary>
    public static readonly DependencyProperty LabelAngleProperty = DependencyProperty.Register( "LabelAngle", typeof( double ), typeof( Tick ), new UIPropertyMetadata( 0d ) );

    /// <summary>
    /// How far the label is turned, in degrees.
    /// </summary>
    public double LabelAngle
    {
      get
      {
        return ( double )GetValue( LabelAngleProperty );
      }
      set
      {
        SetValue( LabelAngleProperty, value );
      }
    }

    #endregion //LabelAngle

    #region LabelTemplate

    /// <summary>
    /// Defaults to null. With no template, how a Label object renders depends on the style.
    /// </summary>
    public static readonly DependencyProperty LabelTemplateProperty = DependencyProperty.Register( "LabelTemplate", typeof( DataTemplate ), typeof( Tick ), new UIPropertyMetadata( null ) );

    public DataTemplate LabelTemplate
    {
      get
      {
        return ( DataTemplate )GetValue( LabelTemplateProperty );
      }
      set
      {
        SetValue( LabelTemplateProperty, value );
      }
    }

    #endregion //LabelTemplate

    #region LabelPosition

    /// <summary>
    /// Defaults to (0, 0), the gauge's centre, in the same coordinates as MarkPosition.
    /// </summary>
    public static readonly DependencyProperty LabelPositionProperty = DependencyProperty.Register( "LabelPosition", typeof( Point ), typeof( Tick ), new UIPropertyMetadata( new Point() ) );

    /// <summary>
    /// Where the label's centre sits, relative to the gauge's centre.
    /// </summary>
    public Point LabelPosition
    {
      get
      {
        return ( Point )GetValue( LabelPositionProperty );
      }
      set
      {
        SetValue( LabelPositionProperty, value );
      }
    }

    #endregion //LabelPosition

  }
}
