/*
 * A switch control: IsChecked, a nullable bool treated as on only when true, drives two template
 * parts, the thumb's TranslateTransform.X and the checked track's Opacity. There are two ways to
 * apply the state. OnIsCheckedValueChanged animates once the control is loaded and has a thumb.
 * SetThumbPosition snaps both parts into place and removes any running animation; it runs when the
 * template is applied, when the control or the thumb changes size, and on changes made before
 * load. A left mouse button release or the Space key flips the value through Toggle. The fields
 * filled by OnApplyTemplate are the state all of these share.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace Xceed.Wpf.Toolkit
{
  /// <summary>
  /// An on/off switch: a click (or Space) flips IsChecked; the thumb slides to the right end when
  /// checked and the checked track (PART_CheckedBackground) fades in.
  /// </summary>
  [TemplatePart( Name = PART_Thumb, Type = typeof( Thumb ) )]
  [TemplatePart( Name = PART_CheckedBackground, Type = typeof( FrameworkElement ) )]
  public class ToggleSwitch : Control
  {
    #region Members

    private const string PART_Thumb = "PART_Thumb";
    private const string PART_CheckedBackground = "PART_CheckedBackground";
    /// <summary>
    /// Length of both the thumb slide and the track fade, in milliseconds.
    /// </summary>
    private const double DefaultAnimationDurationInMS = 200;

    /// <summary>
    /// Null until OnApplyTemplate runs, and null afterwards when the template lacks the part or it
    /// has the wrong type; each use checks for this.
    /// </summary>
    private Thumb _thumbPart;
    private FrameworkElement _checkedBackgroundPart;

    #endregion

    #region Constructors

    static ToggleSwitch()
    {
      DefaultStyleKeyProperty.OverrideMetadata( typeof( ToggleSwitch ), new FrameworkPropertyMetadata( typeof( ToggleSwitch ) ) );
      // The control must be focusable to receive keyboard input, and the Space key handling
      // depends on that.
      FocusableProperty.OverrideMetadata( typeof( ToggleSwitch ), new FrameworkPropertyMetadata( true ) );
    }

    public ToggleSwitch()
    {
      // The thumb's right end depends on ActualWidth, so a resize puts a checked thumb back at its
      // edge without animation.
      this.SizeChanged += ( sender, e ) => this.SetThumbPosition();
    }

    #endregion

    #region Properties

    #region IsChecked

    /// <summary>
    /// Defaults to false. BindsTwoWayByDefault makes user toggles flow back into a bound source. A
    /// null value is shown the same as false, because every check uses == true.
    /// </summary>
    public static readonly DependencyProperty IsCheckedProperty = DependencyProperty.Register( "IsChecked", typeof( bool? ), typeof( ToggleSwitch ),
      new FrameworkPropertyMetadata( false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnIsCheckedChanged ) );

    public bool? IsChecked
    {
      get
      {
        return ( bool? )GetValue( IsCheckedProperty );
      }
      set
      {
        SetValue( IsCheckedProperty, value );
      }
    }

    private static void OnIsCheckedChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
    {
      ( ( ToggleSwitch )d ).OnIsCheckedValueChanged( ( bool? )e.OldValue, ( bool? )e.NewValue );
    }

    /// <summary>
    /// Slides the thumb and fades the checked track to the new state.
    /// </summary>
    protected virtual void OnIsCheckedValueChanged( bool? oldValue, bool? newValue )
    {
      // Before load, or without a thumb, there is nothing to animate and sizes may not be final,
      // so the parts are snapped into place. The track still updates when only the thumb is
      // missing.
      if( _thumbPart == null || !this.IsLoaded )
      {
        this.SetThumbPosition();
        return;
      }

      // A DoubleAnimation with only a target starts from the current value, so a toggle made
      // mid-slide turns the thumb back from where it is.
      AnimationTimeline thumbAnimation = this.GetThumbAnimation();
      if( thumbAnimation != null )
      {
        this.GetThumbTransform().BeginAnimation( TranslateTransform.XProperty, thumbAnimation );
      }
      AnimationTimeline backgroundAnimation = this.GetBackgroundAnimation();
      // The fade runs only when the template provides a checked track.
      if( backgroundAnimation != null && _checkedBackgroundPart != null )
      {
        _checkedBackgroundPart.BeginAnimation( UIElement.OpacityProperty, backgroundAnimation );
      }
    }

    #endregion //IsChecked

    #region CheckedBackground

    public static readonly DependencyProperty CheckedBackgroundProperty = DependencyProperty.Register( "CheckedBackground", typeof( Brush ), typeof( ToggleSwitch ), new UIPropertyMetadata( null ) );

    /// <summary>
    /// The track's brush while checked (Background is the unchecked track).
    /// </summary>
    public Brush CheckedBackground
    {
      get
      {
        return ( Brush )GetValue( CheckedBackgroundProperty );
      }
      set
      {
        SetValue( CheckedBackgroundProperty, value );
      }
    }

    #endregion //CheckedBackground

    #region ThumbBackground

    public static readonly DependencyProperty ThumbBackgroundProperty = DependencyProperty.Register( "ThumbBackground", typeof( Brush ), typeof( ToggleSwitch ), new UIPropertyMetadata( null, OnThumbBackgroundChanged ) );

    public Brush ThumbBackground
    {
      get
      {
        return ( Brush )GetValue( ThumbBackgroundProperty );
      }
      set
      {
        SetValue( ThumbBackgroundProperty, value );
      }
    }

    private static void OnThumbBackgroundChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
    {
      ( ( ToggleSwitch )d ).OnThumbBackgroundChanged( ( Brush )e.OldValue, ( Brush )e.NewValue );
    }

    protected virtual void OnThumbBackgroundChanged( Brush oldValue, Brush newValue )
    {
    }

    #endregion //ThumbBackground

    #region ThumbHeight

    /// <summary>
    /// The thumb's height (and width: the thumb is round); 0 lets the template size it.
    /// </summary>
    public static readonly DependencyProperty ThumbHeightProperty = DependencyProperty.Register( "ThumbHeight", typeof( double ), typeof( ToggleSwitch ), new UIPropertyMetadata( 0d ) );

    public double ThumbHeight
    {
      get
      {
        return ( double )GetValue( ThumbHeightProperty );
      }
      set
      {
        SetValue( ThumbHeightProperty, value );
      }
    }

    #endregion //ThumbHeight

    #region ThumbStyle

    public static readonly DependencyProperty ThumbStyleProperty = DependencyProperty.Register( "ThumbStyle", typeof( Style ), typeof( ToggleSwitch ), new UIPropertyMetadata( null ) );

    public Style ThumbStyle
    {
      get
      {
        return ( Style )GetValue( ThumbStyleProperty );
      }
      set
      {
        SetValue( ThumbStyleProperty, value );
      }
    }

    #endregion //ThumbStyle

    #endregion

    #region Base Class Overrides

    public override void OnApplyTemplate()
    {
      base.OnApplyTemplate();

      // The parts are looked up again each time a template is applied, so a new template replaces
      // the old references.
      _thumbPart = this.GetTemplateChild( PART_Thumb ) as Thumb;
      _checkedBackgroundPart = this.GetTemplateChild( PART_CheckedBackground ) as FrameworkElement;
      if( _thumbPart != null )
      {
        // The thumb's ActualWidth enters the target X, so the thumb is placed again once its own
        // size is known or changes.
        _thumbPart.SizeChanged += ( sender, e ) => this.SetThumbPosition();
      }
      this.SetThumbPosition();
    }

    protected override void OnMouseLeftButtonUp( MouseButtonEventArgs e )
    {
      base.OnMouseLeftButtonUp( e );
      // A disabled switch ignores the click and leaves the event unhandled.
      if( this.IsEnabled )
      {
        this.Toggle();
        // Marked handled so that parent elements do not act on the same click.
        e.Handled = true;
      }
    }

    protected override void OnKeyDown( KeyEventArgs e )
    {
      base.OnKeyDown( e );
      // Only Space toggles; other keys pass through untouched.
      if( e.Key == Key.Space && this.IsEnabled )
      {
        this.Toggle();
        e.Handled = true;
      }
    }

    #endregion

    #region Methods

    /// <summary>
    /// The thumb's move to its place for IsChecked (right end when checked, left otherwise).
    /// </summary>
    protected virtual AnimationTimeline GetThumbAnimation()
    {
      // The target is computed when the animation is created, from the current size and IsChecked.
      return new DoubleAnimation( this.GetThumbTargetX(), TimeSpan.FromMilliseconds( DefaultAnimationDurationInMS ) );
    }

    /// <summary>
    /// The checked track's fade (opacity 1 when checked, 0 otherwise).
    /// </summary>
    protected virtual AnimationTimeline GetBackgroundAnimation()
    {
      return new DoubleAnimation( ( this.IsChecked == true ) ? 1d : 0d, TimeSpan.FromMilliseconds( DefaultAnimationDurationInMS ) );
    }

    private void Toggle()
    {
      // SetCurrentValue changes the value without replacing a binding or style setter with a local
      // value. Null and false both become true; true becomes false.
      this.SetCurrentValue( IsCheckedProperty, !( this.IsChecked == true ) );
    }

    private double GetThumbTargetX()
    {
      // With no thumb, or when IsChecked is false or null, the thumb sits at the left.
      if( _thumbPart == null || this.IsChecked != true )
        return 0d;

      // The travel is the width inside the padding minus the thumb. Example: ActualWidth 60,
      // padding 2 on each side and a thumb 20 wide give 60 − 2 − 2 − 20 = 36. Max clamps the
      // result to 0 when the thumb is wider than the space.
      return Math.Max( 0d, this.ActualWidth - this.Padding.Left - this.Padding.Right - _thumbPart.ActualWidth );
    }

    private TranslateTransform GetThumbTransform()
    {
      var transform = _thumbPart.RenderTransform as TranslateTransform;
      // A missing, different or frozen transform, for example one shared from a style, cannot be
      // animated, so a new TranslateTransform replaces it.
      if( transform == null || transform.IsFrozen )
      {
        transform = new TranslateTransform();
        _thumbPart.RenderTransform = transform;
      }
      return transform;
    }

    /// <summary>
    /// Puts the thumb and the checked track at their places for IsChecked, without animation.
    /// </summary>
    private void SetThumbPosition()
    {
      if( _thumbPart != null )
      {
        TranslateTransform transform = this.GetThumbTransform();
        // Removing the animation is needed first: an animation that has finished holds its end
        // value over the local X that is set next.
        transform.BeginAnimation( TranslateTransform.XProperty, null );
        transform.X = this.GetThumbTargetX();
      }
      if( _checkedBackgroundPart != null )
      {
        // As for the thumb, the fade is removed so the Opacity set next takes effect.
        _checkedBackgroundPart.BeginAnimation( UIElement.OpacityProperty, null );
        _checkedBackgroundPart.Opacity = ( this.IsChecked == true ) ? 1d : 0d;
      }
    }

    #endregion
  }
}
