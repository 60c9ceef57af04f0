/*
 * A Button that draws a ripple "ink" effect when pressed and derives its foreground from an
 * accent. Pressing the left button adds an ellipse to a template canvas, grows it from the press
 * point toward the button's center and fades it in. Releasing fades out every ellipse in the
 * canvas and removes each one when its fade ends. The canvas is looked up in OnApplyTemplate, and
 * while it is null no ellipse is created. Setting MaterialAccent sets MaterialAccentBrush, and
 * that change in turn sets MaterialForeground, so one accent value drives both brushes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using Xceed.Wpf.Toolkit.MaterialControls;

namespace Xceed.Wpf.Toolkit
{
  /// <summary>
  /// Templates are expected to supply a Canvas with this name to host the ink ellipses. Without it
  /// the button still works but shows no ink.
  /// </summary>
  [TemplatePart( Name = PART_EllipseCanvas, Type = typeof( Canvas ) )]
  public class MaterialButton : Button, IMaterialBrushes
  {
    #region Members

    #region TemplatePart Name
    private const string PART_EllipseCanvas = "PART_EllipseCanvas";
    #endregion

    #region Private Member Variables
    /// <summary>
    /// Null until a template containing a Canvas named PART_EllipseCanvas is applied.
    /// </summary>
    private Canvas _ellipseCanvas;

    /// <summary>
    /// Duration of the grow animations and of the fade-out. The opacity fade-in is shorter, at 250
    /// ms.
    /// </summary>
    private const double EllipseDurationInMS = 500;
    #endregion // Private Member Variables

    #endregion // Members

    #region Dependency Properties

    /// <summary>
    /// Fill of each ink ellipse, read at the moment of the press. The default null leaves the
    /// ellipse unfilled.
    /// </summary>
    public static readonly DependencyProperty InkEffectBrushProperty
        = DependencyProperty.Register( "InkEffectBrush", typeof( Brush ), typeof( MaterialButton ), new UIPropertyMetadata( null ) );

    /// <summary>
    /// Peak opacity the ink ellipse fades in to.
    /// </summary>
    public static readonly DependencyProperty InkEffectOpacityProperty
        = DependencyProperty.Register( "InkEffectOpacity", typeof( double ), typeof( MaterialButton ), new UIPropertyMetadata( 0.25d ) );

    /// <summary>
    /// When false, presses create no ellipses and releases start no fades.
    /// </summary>
    public static readonly DependencyProperty IsInkEffectActiveProperty
        = DependencyProperty.Register( "IsInkEffectActive", typeof( bool ), typeof( MaterialButton ), new UIPropertyMetadata( true ) );

    public static readonly DependencyProperty IsRaisedActiveProperty
        = DependencyProperty.Register( "IsRaisedActive", typeof( bool ), typeof( MaterialButton ), new UIPropertyMetadata( true ) );

    public static readonly DependencyProperty ModeProperty
        = DependencyProperty.Register( "Mode", typeof( MaterialButtonModeEnum ), typeof( MaterialButton ), new FrameworkPropertyMetadata( MaterialButtonModeEnum.Rectangle ) );

    //AccentProperty
    public static readonly DependencyProperty MaterialAccentProperty
        = DependencyProperty.Register( "MaterialAccent", typeof( MaterialAccentEnum ), typeof( MaterialButton ), new UIPropertyMetadata( DefaultMaterialBrushes.DefaultMaterialAccent, OnMaterialAccentChanged ) );

    //AccentBrushProperty
    public static readonly DependencyProperty MaterialAccentBrushProperty
        = DependencyProperty.Register( "MaterialAccentBrush", typeof( Brush ), typeof( MaterialButton ), new UIPropertyMetadata( DefaultMaterialBrushes.GetMaterialAccentBrush( DefaultMaterialBrushes.DefaultMaterialAccent ), OnMaterialAccentBrushChanged ) );

    //ForegroundProperty
    public static readonly DependencyProperty MaterialForegroundProperty
        = DependencyProperty.Register( "MaterialForeground", typeof( Brush ), typeof( MaterialButton ), new UIPropertyMetadata( DefaultMaterialBrushes.GetMaterialForeground( DefaultMaterialBrushes.DefaultMaterialAccent ) ) );

    #endregion // Dependency Properties

    #region Constructors and Destructors

    static MaterialButton()
    {
      FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata( typeof( MaterialButton ), new FrameworkPropertyMetadata( typeof( MaterialButton ) ) );
    }

    public MaterialButton()
    {
    }

    #endregion // Constructors and Destructors

    #region Properties

    #region InkEffectBrush Property

    public Brush InkEffectBrush
    {
      get
      {
        return ( Brush )GetValue( InkEffectBrushProperty );
      }
      set
      {
        SetValue( InkEffectBrushProperty, value );
      }
    }
    #endregion

    #region InkEffectOpacity Property

    public double InkEffectOpacity
    {
      get
      {
        return ( double )GetValue( InkEffectOpacityProperty );
      }
      set
      {
        SetValue( InkEffectOpacityProperty, value );
      }
    }
    #endregion

    #region IsInkEffectActive Property

    public bool IsInkEffectActive
    {
      get
      {
        return ( bool )GetValue( IsInkEffectActiveProperty );
      }
      set
      {
        SetValue( IsInkEffectActiveProperty, value );
      }
    }
    #endregion

    #region IsRaisedActive Property

    public bool IsRaisedActive
    {
      get
      {
        return ( bool )GetValue( IsRaisedActiveProperty );
      }
      set
      {
        SetValue( IsRaisedActiveProperty, value );
      }
    }
    #endregion

    #region Mode Property

    public MaterialButtonModeEnum Mode
    {
      get
      {
        return ( MaterialButtonModeEnum )GetValue( ModeProperty );
      }
      set
      {
        SetValue( ModeProperty, value );
      }
    }
    #endregion Mode

    #endregion // Properties

    #region Base Class Overrides

    /// <summary>
    /// Finds the canvas by name in the applied template. The as cast yields null when the part is
    /// missing or is not a Canvas.
    /// </summary>
    public override void OnApplyTemplate()
    {
      base.OnApplyTemplate();

      _ellipseCanvas = Template.FindName( PART_EllipseCanvas, this ) as Canvas;
    }

    /// <summary>
    /// The base handling runs before the ripple starts. The press point is taken relative to this
    /// button.
    /// </summary>
    protected override void OnMouseLeftButtonDown( MouseButtonEventArgs e )
    {
      base.OnMouseLeftButtonDown( e );

      if( IsInkEffectActive )
      {
        var mousePos = Mouse.GetPosition( this );

        StartEllipseAnimation( mousePos );
      }
    }

    /// <summary>
    /// Fades out every ellipse currently in the canvas, including ones still growing from the
    /// press.
    /// </summary>
    protected override void OnMouseLeftButtonUp( MouseButtonEventArgs e )
    {
      base.OnMouseLeftButtonUp( e );

      if( IsInkEffectActive )
      {
        if( null != _ellipseCanvas )
        {
          // Removal from Children happens later, in the fade's Completed handler, so the
          // collection does not change while this loop enumerates it.
          foreach( Ellipse ellipse in _ellipseCanvas.Children )
          {
            RemoveEllipseAnimation( ellipse );
          }
        }
      }
    }

    #endregion

    #region Private Methods

    /// <summary>
    /// Builds one storyboard that fades the new ellipse in while growing it and moving it from the
    /// press point to the button's center. Its Completed handler then decides whether to fade it
    /// out.
    /// </summary>
    private void StartEllipseAnimation( Point mousePos )
    {
      if( null == _ellipseCanvas )
      {
        return;
      }

      var ellipse = new Ellipse();

      ellipse.Fill = InkEffectBrush;
      // Tag serves as a per-ellipse flag. It stays false until the grow storyboard completes.
      ellipse.Tag = false;

      _ellipseCanvas.Children.Add( ellipse );

      // Sizes scale with the button's larger side. For a 100 by 40 button, maxSize is 100, so the
      // ellipse grows from 20 to 140.
      var maxSize = Math.Max( ActualWidth, ActualHeight );
      var startSize = maxSize * 0.2;
      var endSize = maxSize * 1.4;

      #region Storyboard for Ellipse animation

      var storyboard = new Storyboard();

      // Create the opacity animation.
      var opacityAnimation = new DoubleAnimation( 0.0, InkEffectOpacity, TimeSpan.FromMilliseconds( 250 ) );
      // PowerEase with power 2 in EaseOut mode makes each animation fast at first and slow near
      // the end. Size and position use the same easing and duration, so they stay in step.
      opacityAnimation.EasingFunction = new PowerEase()
      {
        Power = 2.0,
        EasingMode = EasingMode.EaseOut
      };

      // Configure the animation to target the Ellipse Opacity property.
      Storyboard.SetTarget( opacityAnimation, ellipse );
      Storyboard.SetTargetProperty( opacityAnimation, new PropertyPath( UIElement.OpacityProperty ) );

      storyboard.Children.Add( opacityAnimation );

      // Create the Width animation.
      var widthAnimation = new DoubleAnimation( startSize, endSize, TimeSpan.FromMilliseconds( EllipseDurationInMS ) );
      widthAnimation.EasingFunction = new PowerEase()
      {
        Power = 2.0,
        EasingMode = EasingMode.EaseOut
      };

      // Configure the animation to target the Ellipse Width property.
      Storyboard.SetTarget( widthAnimation, ellipse );
      Storyboard.SetTargetProperty( widthAnimation, new PropertyPath( Ellipse.WidthProperty ) );

      storyboard.Children.Add( widthAnimation );

      var heightAnimation = new DoubleAnimation( startSize, endSize, TimeSpan.FromMilliseconds( EllipseDurationInMS ) );
      heightAnimation.EasingFunction = new PowerEase()
      {
        Power = 2.0,
        EasingMode = EasingMode.EaseOut
      };

      // Configure the animation to target the Ellipse Height property.
      Storyboard.SetTarget( heightAnimation, ellipse );
      Storyboard.SetTargetProperty( heightAnimation, new PropertyPath( Ellipse.HeightProperty ) );

      storyboard.Children.Add( heightAnimation );

      // Create the Canvas.Left animation.
      var leftAnimation = new DoubleAnimation( mousePos.X - ( startSize / 2 ), ( ActualWidth / 2 ) - ( endSize / 2 ), TimeSpan.FromMilliseconds( EllipseDurationInMS ) );
      // The start position centers the small ellipse on the press point, and the end position
      // centers the large one on the button. For a 100 by 40 button pressed at (30, 10), Left goes
      // from 20 to -20 and Top from 0 to -50, so the final ellipse extends past the button on
      // every side.
      leftAnimation.EasingFunction = new PowerEase()
      {
        Power = 2.0,
        EasingMode = EasingMode.EaseOut
      };

      // Configure the animation to target the Ellipse Canvas.Left property.
      Storyboard.SetTarget( leftAnimation, ellipse );
      Storyboard.SetTargetProperty( leftAnimation, new PropertyPath( Canvas.LeftProperty ) );

      storyboard.Children.Add( leftAnimation );

      // Create the Canvas.Top animation.
      var topAnimation = new DoubleAnimation( mousePos.Y - ( startSize / 2 ), ( ActualHeight / 2 ) - ( endSize / 2 ), TimeSpan.FromMilliseconds( EllipseDurationInMS ) );
      topAnimation.EasingFunction = new PowerEase()
      {
        Power = 2.0,
        EasingMode = EasingMode.EaseOut
      };

      // Configure the animation to target the Ellipse Canvas.Top property.
      Storyboard.SetTarget( topAnimation, ellipse );
      Storyboard.SetTargetProperty( topAnimation, new PropertyPath( Canvas.TopProperty ) );

      storyboard.Children.Add( topAnimation );

      // The lambda captures this storyboard and ellipse, so the handler knows which ripple
      // finished.
      storyboard.Completed += ( s, e ) => EllipseAnimationIn_Completed( storyboard, ellipse );

      // Nothing stops this storyboard afterward, so the final size, position and opacity hold
      // until the ellipse is removed.
      storyboard.Begin( this );

      #endregion
    }

    /// <summary>
    /// Fades from the current opacity to 0 over 500 ms, then removes the ellipse. Only Opacity is
    /// animated here, so an ellipse that is still growing keeps growing while it fades.
    /// </summary>
    private void RemoveEllipseAnimation( Ellipse ellipse )
    {
      var storyboard = new Storyboard();

      // Create the opacity animation.
      var opacityAnimation = new DoubleAnimation( 0.0, TimeSpan.FromMilliseconds( EllipseDurationInMS ) );

      // Configure the animation to target the Ellipse Opacity property.
      Storyboard.SetTarget( opacityAnimation, ellipse );
      Storyboard.SetTargetProperty( opacityAnimation, new PropertyPath( UIElement.OpacityProperty ) );

      storyboard.Children.Add( opacityAnimation );

      storyboard.Completed += ( s, e ) => EllipseAnimationOut_Completed( storyboard, ellipse );

      storyboard.Begin( this );
    }

    /// <summary>
    /// The first completion for an ellipse sets Tag to true. A completion for an ellipse whose Tag
    /// is already true starts its fade-out instead.
    /// </summary>
    private void EllipseAnimationIn_Completed( Storyboard storyboard, Ellipse ellipse )
    {
      if( ( bool )ellipse.Tag )
      {
        RemoveEllipseAnimation( ellipse );
      }
      else
      {
        ellipse.Tag = true;
      }
    }

    private void EllipseAnimationOut_Completed( Storyboard storyboard, Ellipse ellipse )
    {
      // Guarded because _ellipseCanvas is reassigned each time a template is applied and may be
      // null.
      if( null != _ellipseCanvas )
      {
        _ellipseCanvas.Children.Remove( ellipse );
      }
    }

    #endregion

    #region IMaterialBrushes Members

    /// <summary>
    /// Callbacks run only when the value actually changes. Setting the same accent again therefore
    /// leaves a hand-set MaterialAccentBrush as it is.
    /// </summary>
    public MaterialAccentEnum MaterialAccent
    {
      get
      {
        return ( MaterialAccentEnum )GetValue( MaterialAccentProperty );
      }
      set
      {
        SetValue( MaterialAccentProperty, value );
      }
    }

    /// <summary>
    /// Static callback from the property metadata. It forwards to the overridable instance method.
    /// </summary>
    private static void OnMaterialAccentChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
    {
      ( d as MaterialButton ).OnMaterialAccentChanged( ( MaterialAccentEnum )e.OldValue, ( MaterialAccentEnum )e.NewValue );
    }

    /// <summary>
    /// SetCurrentValue changes the effective brush without replacing a binding or value source on
    /// it. The brush change then raises OnMaterialAccentBrushChanged, which updates
    /// MaterialForeground.
    /// </summary>
    protected virtual void OnMaterialAccentChanged( MaterialAccentEnum oldValue, MaterialAccentEnum newValue )
    {
      this.SetCurrentValue( MaterialAccentBrushProperty, DefaultMaterialBrushes.GetMaterialAccentBrush( newValue ) );
    }

    public Brush MaterialAccentBrush
    {
      get
      {
        return ( Brush )GetValue( MaterialAccentBrushProperty );
      }
      set
      {
        SetValue( MaterialAccentBrushProperty, value );
      }
    }

    private static void OnMaterialAccentBrushChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
    {
      ( d as MaterialButton ).OnMaterialAccentBrushChanged( ( Brush )e.OldValue, ( Brush )e.NewValue );
    }

    /// <summary>
    /// Setting MaterialAccentBrush directly also updates the foreground. MaterialForeground can
    /// still be set on its own afterward, since it has no callback that would override it.
    /// </summary>
    protected virtual void OnMaterialAccentBrushChanged( Brush oldValue, Brush newValue )
    {
      this.SetCurrentValue( MaterialForegroundProperty, DefaultMaterialBrushes.GetMaterialForeground( newValue ) );
    }

    public Brush MaterialForeground
    {
      get
      {
        return ( Brush )GetValue( MaterialForegroundProperty );
      }
      set
      {
        SetValue( MaterialForegroundProperty, value );
      }
    }

    #endregion
  }
}
