/*
 * Abstract progress bar base that holds the settings for an indeterminate indicator: its maximum
 * and minimum length as fractions of the bar, and a speed ratio. It also carries the material
 * accent chain. Setting MaterialAccent picks a brush from DefaultMaterialBrushes and stores it in
 * MaterialAccentBrush. That change then derives MaterialForeground. These three properties are
 * shared with MaterialButton through AddOwner. Change callbacks forward to protected virtual hooks
 * that subclasses can override. The length properties are validated during coercion, and an
 * out-of-range value throws instead of being clamped.
 */
namespace Xceed.Wpf.Toolkit
{
  using System;
  using System.Windows;
  using System.Windows.Automation.Peers;
  using System.Windows.Controls;
  using System.Windows.Media;
  using Xceed.Wpf.Toolkit.Core.UIAutomation;
  using Xceed.Wpf.Toolkit.MaterialControls;

  public abstract class MaterialProgressBarBase : ProgressBar, IMaterialBrushes
  {
    #region Constructors

    public MaterialProgressBarBase()
    {
    }

    #endregion //Constructors

    #region Properties

    /// <summary>
    /// A fraction of the bar between 0 and 1, with a default of 0.3. Subclasses may override that
    /// default.
    /// </summary>
    public double IndeterminateIndicatorMaxLength
    {
      get
      {
        return ( double )this.GetValue( IndeterminateIndicatorMaxLengthProperty );
      }
      set
      {
        this.SetValue( IndeterminateIndicatorMaxLengthProperty, value );
      }
    }

    /// <summary>
    /// The coerce callback validates the range. The change callback forwards to the virtual hook.
    /// </summary>
    public static readonly DependencyProperty IndeterminateIndicatorMaxLengthProperty =
        DependencyProperty.Register( "IndeterminateIndicatorMaxLength",
                                     typeof( double ),
                                     typeof( MaterialProgressBarBase ),
                                     new FrameworkPropertyMetadata( ( double )0.3, new PropertyChangedCallback( OnIndeterminateIndicatorMaxLengthChanged ), new CoerceValueCallback( OnIndeterminateIndicatorMaxLengthCoerce ) )
                                     );

    /// <summary>
    /// The static callback forwards to the instance hook and ignores senders that are not
    /// MaterialProgressBarBase.
    /// </summary>
    private static void OnIndeterminateIndicatorMaxLengthChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
    {
      MaterialProgressBarBase impb = d as MaterialProgressBarBase;
      if( impb != null )
      {
        impb.OnIndeterminateIndicatorMaxLengthChanged( ( double )e.OldValue, ( double )e.NewValue );
      }
    }

    /// <summary>
    /// Empty hook for subclasses that need to react to the new maximum.
    /// </summary>
    protected virtual void OnIndeterminateIndicatorMaxLengthChanged( double oldValue, double newValue )
    {
    }

    /// <summary>
    /// Coercion validates rather than clamps. A value of 1.5 or -0.1 throws
    /// InvalidOperationException, while 0 and 1 themselves pass through unchanged.
    /// </summary>
    private static object OnIndeterminateIndicatorMaxLengthCoerce( DependencyObject d, object basevalue )
    {
      MaterialProgressBarBase impb = ( MaterialProgressBarBase )d;
      if( impb == null )
        return basevalue;

      double newMax = ( double )basevalue;
      // Each bound is checked on its own; the minimum and maximum are not compared with each other
      // here.
      if( newMax > 1 || newMax < 0 )
        throw new InvalidOperationException( "The IndicatorMaxLength is a percentage value of the ProgressBar and should be between 0 and 1." );

      return newMax;
    }

    /// <summary>
    /// The minimum indicator length, also a fraction of the bar between 0 and 1, with a default of
    /// 0.
    /// </summary>
    public double IndeterminateIndicatorMinLength
    {
      get
      {
        return ( double )this.GetValue( IndeterminateIndicatorMinLengthProperty );
      }
      set
      {
        this.SetValue( IndeterminateIndicatorMinLengthProperty, value );
      }
    }

    public static readonly DependencyProperty IndeterminateIndicatorMinLengthProperty =
      DependencyProperty.Register( "IndeterminateIndicatorMinLength",
                                   typeof( double ),
                                   typeof( MaterialProgressBarBase ),
                                   new FrameworkPropertyMetadata( ( double )0, OnIndeterminateIndicatorMinLengthChanged, OnIndeterminateIndicatorMinLengthCoerce )
                                   );

    private static void OnIndeterminateIndicatorMinLengthChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
    {
      MaterialProgressBarBase impb = d as MaterialProgressBarBase;
      if( impb != null )
      {
        impb.OnIndeterminateIndicatorMinLengthChanged( ( double )e.OldValue, ( double )e.NewValue );
      }
    }

    protected virtual void OnIndeterminateIndicatorMinLengthChanged( double oldValue, double newValue )
    {
    }

    /// <summary>
    /// The same range check as the maximum: values outside 0 to 1 throw rather than being adjusted.
    /// </summary>
    private static object OnIndeterminateIndicatorMinLengthCoerce( DependencyObject d, object basevalue )
    {
      MaterialProgressBarBase impb = ( MaterialProgressBarBase )d;
      if( impb == null )
        return basevalue;

      double newMin = ( double )basevalue;
      if( newMin > 1 || newMin < 0 )
        throw new InvalidOperationException( "Indicator Min Length is a percent of ProgressBar. It should be between 0 and 1." );

      return newMin;
    }

    public double IndeterminateIndicatorSpeedRatio
    {
      get
      {
        return ( double )this.GetValue( IndeterminateIndicatorSpeedRatioProperty );
      }
      set
      {
        this.SetValue( IndeterminateIndicatorSpeedRatioProperty, value );
      }
    }

    /// <summary>
    /// The speed ratio has no coercion or callback, so any double is accepted. The default is 1.0.
    /// </summary>
    public static readonly DependencyProperty IndeterminateIndicatorSpeedRatioProperty =
      DependencyProperty.Register( "IndeterminateIndicatorSpeedRatio",
                                   typeof( double ),
                                   typeof( MaterialProgressBarBase ),
                                   new FrameworkPropertyMetadata( ( double )1.0 )
                                   );

    #endregion //Properties

    #region Override

    /// <summary>
    /// Gives UI Automation clients a progress-bar automation peer for this control.
    /// </summary>
    protected override AutomationPeer OnCreateAutomationPeer()
    {
      return new ProgressBarAutomationPeer( this );
    }

    #endregion //Override

    #region MaterialAccent

    public MaterialAccentEnum MaterialAccent
    {
      get
      {
        return ( MaterialAccentEnum )this.GetValue( MaterialAccentProperty );
      }
      set
      {
        this.SetValue( MaterialAccentProperty, value );
      }
    }

    /// <summary>
    /// AddOwner reuses MaterialButton's property, with DefaultMaterialAccent as the default value.
    /// </summary>
    public static readonly DependencyProperty MaterialAccentProperty = MaterialButton.MaterialAccentProperty.AddOwner( typeof( MaterialProgressBarBase )
    , new UIPropertyMetadata( DefaultMaterialBrushes.DefaultMaterialAccent, OnMaterialAccentChanged ) );

    private static void OnMaterialAccentChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
    {
      ( d as MaterialProgressBarBase ).OnMaterialAccentChanged( ( MaterialAccentEnum )e.OldValue, ( MaterialAccentEnum )e.NewValue );
    }

    /// <summary>
    /// SetCurrentValue changes the effective brush without discarding a local value or binding. The
    /// resulting brush change then updates MaterialForeground.
    /// </summary>
    protected virtual void OnMaterialAccentChanged( MaterialAccentEnum oldValue, MaterialAccentEnum newValue )
    {
      this.SetCurrentValue( MaterialAccentBrushProperty, DefaultMaterialBrushes.GetMaterialAccentBrush( newValue ) );
    }

    #endregion MaterialAccent

    #region MaterialAccentBrush

    public Brush MaterialAccentBrush
    {
      get
      {
        return ( Brush )this.GetValue( MaterialAccentBrushProperty );
      }
      set
      {
        this.SetValue( MaterialAccentBrushProperty, value );
      }
    }

    /// <summary>
    /// The default brush is computed once, at type initialization, from the default accent.
    /// </summary>
    public static readonly DependencyProperty MaterialAccentBrushProperty = MaterialButton.MaterialAccentBrushProperty.AddOwner( typeof( MaterialProgressBarBase )
    , new UIPropertyMetadata( DefaultMaterialBrushes.GetMaterialAccentBrush( DefaultMaterialBrushes.DefaultMaterialAccent ), OnMaterialAccentBrushChanged ) );

    private static void OnMaterialAccentBrushChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
    {
      ( d as MaterialProgressBarBase ).OnMaterialAccentBrushChanged( ( Brush )e.OldValue, ( Brush )e.NewValue );
    }

    /// <summary>
    /// The foreground is derived from the accent brush, which keeps text readable on top of it.
    /// </summary>
    protected virtual void OnMaterialAccentBrushChanged( Brush oldValue, Brush newValue )
    {
      this.SetCurrentValue( MaterialForegroundProperty, DefaultMaterialBrushes.GetMaterialForeground( newValue ) );
    }

    #endregion MaterialAccentBrush

    #region MaterialForeground

    public Brush MaterialForeground
    {
      get
      {
        return ( Brush )this.GetValue( MaterialForegroundProperty );
      }
      set
      {
        this.SetValue( MaterialForegroundProperty, value );
      }
    }

    /// <summary>
    /// Last link of the chain; it has no change callback, so setting it directly affects no other
    /// property.
    /// </summary>
    public static readonly DependencyProperty MaterialForegroundProperty = MaterialButton.MaterialForegroundProperty.AddOwner( typeof( MaterialProgressBarBase )
    , new UIPropertyMetadata( DefaultMaterialBrushes.GetMaterialForeground( DefaultMaterialBrushes.DefaultMaterialAccent ) ) );

    #endregion MaterialForeground
  }
}
