/*
 * Circular progress bar whose indeterminate mode animates the AngleArc found in the template as
 * PART_Indicator. Three storyboards target that arc. One spins it forever through its
 * RenderTransform's rotation angle. The other two alternate: the end-angle storyboard grows the
 * arc, then the start-angle storyboard pulls the tail up behind it, with each Completed handler
 * starting the other while IsIndeterminate stays true. Animation starts on Loaded, or when
 * IsIndeterminate turns true after loading, and stops when it turns false. Each animate method
 * returns without doing anything unless OnApplyTemplate has found the indicator.
 */
namespace Xceed.Wpf.Toolkit
{
  using System;
  using System.Windows;
  using System.Windows.Controls;
  using System.Windows.Media;
  using System.Windows.Media.Animation;

  [TemplatePart( Name = PART_Indicator, Type = typeof( AngleArc ) )]
  public class MaterialProgressBarCircular : MaterialProgressBarBase
  {
    private const string PART_Indicator = "PART_Indicator";
    /// <summary>
    /// One full rotation lasts 3.75 seconds at a rotation speed ratio of 1.
    /// </summary>
    private const double AnimationDurationInMS = 3750;

    public static readonly DependencyProperty IndeterminateRotationSpeedRatioProperty;
    public static readonly DependencyProperty ThicknessProperty;

    /// <summary>
    /// Registers this type's own properties and overrides the base defaults to a maximum of 0.75
    /// and a minimum of 0.04 of the circle.
    /// </summary>
    static MaterialProgressBarCircular()
    {
      IndeterminateRotationSpeedRatioProperty = DependencyProperty.Register( "IndeterminateRotationSpeedRatio", typeof( double ), typeof( MaterialProgressBarCircular ), new FrameworkPropertyMetadata( ( double )1.0, OnIndeterminateRotationSpeedRatioChanged ) );
      ThicknessProperty = DependencyProperty.Register( "Thickness", typeof( double ), typeof( MaterialProgressBarCircular ), new UIPropertyMetadata( ( double )5.0 ) );
      DefaultStyleKeyProperty.OverrideMetadata( typeof( MaterialProgressBarCircular ), new FrameworkPropertyMetadata( typeof( MaterialProgressBarCircular ) ) );

      // With these defaults each growth step advances the end angle by (0.75 - 0.04) * 360 = 255.6
      // degrees.
      IndeterminateIndicatorMaxLengthProperty.OverrideMetadata( typeof( MaterialProgressBarCircular ), new FrameworkPropertyMetadata( ( double )0.75 ) );
      IndeterminateIndicatorMinLengthProperty.OverrideMetadata( typeof( MaterialProgressBarCircular ), new FrameworkPropertyMetadata( ( double )0.04 ) );
      IndeterminateIndicatorSpeedRatioProperty.OverrideMetadata( typeof( MaterialProgressBarCircular ), new FrameworkPropertyMetadata( ( double )1.0 ) );
    }

    /// <summary>
    /// Set by OnApplyTemplate. It stays null when the template has no matching part.
    /// </summary>
    private AngleArc _indicator;
    private Storyboard _rotationAnimStoryboard;
    private Storyboard _endAngleAnimStoryboard;
    private Storyboard _startAngleAnimStoryboard;
    
    public MaterialProgressBarCircular()
    {
      this.Loaded += new RoutedEventHandler( MaterialProgressBarCircular_Loaded );
    }

    public double IndeterminateRotationSpeedRatio
    {
      get
      {
        return ( double )this.GetValue( IndeterminateRotationSpeedRatioProperty );
      }
      set
      {
        SetValue( IndeterminateRotationSpeedRatioProperty, value );
      }
    }

    private static void OnIndeterminateRotationSpeedRatioChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
    {
      ( ( MaterialProgressBarCircular )d ).OnIndeterminateRotationSpeedRatioChanged( ( double )e.OldValue, ( double )e.NewValue );
    }

    /// <summary>
    /// The ratio is frozen into the rotation animation, so the storyboard is rebuilt for a new
    /// ratio to take effect.
    /// </summary>
    protected virtual void OnIndeterminateRotationSpeedRatioChanged( double oldValue, double newValue )
    {
      if( this.IsIndeterminate )
      {
        AnimateIndeterminateProgressBarRotation();
      }
    }

    public double Thickness
    {
      get
      {
        return ( double )GetValue( ThicknessProperty );
      }
      set
      {
        SetValue( ThicknessProperty, value );
      }
    }

    public override void OnApplyTemplate()
    {
      base.OnApplyTemplate();

      // The as-cast yields null when the part is missing or is not an AngleArc.
      _indicator = Template.FindName( PART_Indicator, this ) as AngleArc;
    }

    protected override void OnPropertyChanged( DependencyPropertyChangedEventArgs e )
    {
      base.OnPropertyChanged( e );

      if( e.Property.Name == "IsIndeterminate" )
      {
        if( ( bool )e.NewValue )
        {
          // Before the control is loaded nothing starts; the Loaded handler begins the animations
          // instead. Here the end angle grows from 0.
          if( this.IsLoaded )
          {
            AnimateIndeterminateProgressBarRotation();
            AnimateIndeterminateProgressBarEndAngle( true );
          }
          return;
        }
        else if( _rotationAnimStoryboard != null )
        {
          // Stop works because each storyboard was begun as controllable with this control.
          // Stopping removes the animated values from the arc.
          _rotationAnimStoryboard.Stop( this );
          if( _endAngleAnimStoryboard != null )
            _endAngleAnimStoryboard.Stop( this );
          if( _startAngleAnimStoryboard != null )
            _startAngleAnimStoryboard.Stop( this );
        }
      }
    }

    #region Animation Methods

    /// <summary>
    /// Unhooks Completed from the previous end-angle storyboard so it cannot start another cycle.
    /// Its animation is not stopped; the new Begin replaces it on the same property.
    /// </summary>
    private void AnimateIndeterminateProgressBarEndAngle( bool startFromZero )
    {
      if( _endAngleAnimStoryboard != null )
      {
        _endAngleAnimStoryboard.Completed -= new EventHandler( IndeterminateProgressBarEndAngle_Completed );
        _endAngleAnimStoryboard = null;
      }

      if( _indicator == null )
        return;

      _endAngleAnimStoryboard = new Storyboard();

      DoubleAnimation anim = new DoubleAnimation();
      // When startFromZero is true, the defaults give To = 255.6. Otherwise the step continues
      // from the current EndAngle, for example from 255.6 to 511.2. The angles keep growing past
      // 360 while their difference stays small. No Duration is set, so DoubleAnimation's default
      // applies, scaled by SpeedRatio.
      anim.To = ( startFromZero ? 0 : _indicator.EndAngle ) + ( ( IndeterminateIndicatorMaxLength - IndeterminateIndicatorMinLength ) * 360 );
      anim.SpeedRatio = IndeterminateIndicatorSpeedRatio;
      anim.EasingFunction = new PowerEase()
      {
        Power = 3,
        EasingMode = EasingMode.EaseOut
      };

      Storyboard.SetTarget( anim, _indicator );
      Storyboard.SetTargetProperty( anim, new PropertyPath( AngleArc.EndAngleProperty ) );
      anim.Freeze();

      _endAngleAnimStoryboard.Children.Add( anim );

      _endAngleAnimStoryboard.Completed += new EventHandler( IndeterminateProgressBarEndAngle_Completed );
      // Passing true makes the storyboard controllable, which the Stop(this) calls rely on.
      _endAngleAnimStoryboard.Begin( this, true );
    }

    private void AnimateIndeterminateProgressBarStartAngle()
    {
      if( _startAngleAnimStoryboard != null )
      {
        _startAngleAnimStoryboard.Completed -= new EventHandler( IndeterminateProgressBarStartAngle_Completed );
        _startAngleAnimStoryboard = null;
      }

      if( _indicator == null )
        return;

      _startAngleAnimStoryboard = new Storyboard();

      DoubleAnimation anim = new DoubleAnimation();
      // The start angle chases the end angle to within the minimum length. For example, an
      // EndAngle of 255.6 gives a start target of 255.6 - 0.04 * 360 = 241.2, so 14.4 degrees stay
      // visible.
      anim.To = _indicator.EndAngle - ( IndeterminateIndicatorMinLength * 360 );
      anim.SpeedRatio = IndeterminateIndicatorSpeedRatio;

      anim.EasingFunction = new PowerEase()
      {
        Power = 3,
        EasingMode = EasingMode.EaseOut
      };

      Storyboard.SetTarget( anim, _indicator );
      Storyboard.SetTargetProperty( anim, new PropertyPath( AngleArc.StartAngleProperty ) );
      anim.Freeze();

      _startAngleAnimStoryboard.Children.Add( anim );

      _startAngleAnimStoryboard.Completed += new EventHandler( IndeterminateProgressBarStartAngle_Completed );
      _startAngleAnimStoryboard.Begin( this, true );
    }

    private void AnimateIndeterminateProgressBarRotation()
    {
      // The old rotation storyboard is dropped without being stopped. Beginning the new one
      // replaces its animation on the angle.
      if( _rotationAnimStoryboard != null )
      {
        _rotationAnimStoryboard = null;
      }

      if( _indicator == null )
        return;

      _rotationAnimStoryboard = new Storyboard();
      _rotationAnimStoryboard.RepeatBehavior = RepeatBehavior.Forever;

      // Rotates from 0 to 360 degrees and repeats forever.
      DoubleAnimation anim = new DoubleAnimation( 0, 360, TimeSpan.FromMilliseconds( AnimationDurationInMS ) );
      anim.SpeedRatio = this.IndeterminateRotationSpeedRatio;
      Storyboard.SetTarget( anim, _indicator );
      // The path resolves RenderTransform and then RotateTransform.Angle, so the indicator's
      // RenderTransform must be a RotateTransform for this to animate.
      Storyboard.SetTargetProperty( anim,
          new PropertyPath( "(0).(1)", new DependencyProperty[]{
          RenderTransformProperty,
          RotateTransform.AngleProperty}
          ) );
      anim.Freeze();

      _rotationAnimStoryboard.Children.Add( anim );

      _rotationAnimStoryboard.Begin( this, true );
    }

    #endregion //Animation Methods

    #region Events
    /// <summary>
    /// Starting after load continues the end angle from its current value rather than from 0.
    /// </summary>
    void MaterialProgressBarCircular_Loaded( object sender, RoutedEventArgs e )
    {
      if( this.IsIndeterminate )
      {
        AnimateIndeterminateProgressBarRotation();
        AnimateIndeterminateProgressBarEndAngle( false );
      }
    }

    /// <summary>
    /// Passing the baton to the start angle; checking IsIndeterminate lets the loop end once the
    /// mode is switched off.
    /// </summary>
    void IndeterminateProgressBarEndAngle_Completed( object sender, EventArgs e )
    {
      if( this.IsIndeterminate )
      {
        AnimateIndeterminateProgressBarStartAngle();
      }
    }

    /// <summary>
    /// Closes the loop back to the end angle, again only while the mode is still indeterminate.
    /// </summary>
    void IndeterminateProgressBarStartAngle_Completed( object sender, EventArgs e )
    {
      if( this.IsIndeterminate )
      {
        AnimateIndeterminateProgressBarEndAngle( false );
      }
    }

    #endregion //Events
  }
}
