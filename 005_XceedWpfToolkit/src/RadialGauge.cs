/*
 * Draws a circular WPF gauge by filling four template parts: coloured pie-slice portions, tick
 * marks with labels, value markers, and a rotating pointer. Each dependency property that affects
 * geometry has a change callback that calls one or more Update methods. Each Update method clears
 * its part and rebuilds it from the current angles, range, offsets and control size. Value is
 * clamped to [Minimum, Maximum], and ActualValue is then animated toward it; every change to
 * ActualValue re-aims the pointer. Each Update method returns early while its part is null, so
 * nothing is drawn until OnApplyTemplate has run, and Loaded and MeasureOverride rerun the updates
 * so that positions follow ActualWidth and ActualHeight.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
 using System.Linq;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Xceed.Wpf.Toolkit.Core.UIAutomation;

 namespace Xceed.Wpf.Toolkit
 { 
  /// <summary>
  /// The control template is expected to supply these four named parts. A part that is missing, or
  /// that has a different type, leaves its field null, and the matching Update method then quietly
  /// does nothing, so the gauge still renders without that layer.
  /// </summary>
  [TemplatePart(Name=PART_TickGrid, Type=typeof(Grid))] [TemplatePart(Name=PART_PortionsGrid, Type=typeof(Grid))] [TemplatePart(Name=PART_MarkersGrid, Type=typeof(Grid))] [TemplatePart(Name=PART_Pointer, Type=typeof(Pointer))]  public class RadialGauge : Control 
   { 
   /// <summary>
   /// The value the pointer actually shows. Only StartValueAnimation writes it, either through an
   /// animation or directly, and each change calls UpdatePointer, so during an animation the
   /// pointer is re-aimed on every animated frame.
   /// </summary>
   public static readonly DependencyProperty ActualValueProperty = DependencyProperty.Register( "ActualValue", typeof( double ), typeof( RadialGauge ), new FrameworkPropertyMetadata( default( double ), OnActualValueChanged ) );
   /// <summary>
   /// BackgroundImage and its two offsets have no change callback, so changing them never triggers
   /// a rebuild in this class.
   /// </summary>
   public static readonly DependencyProperty BackgroundImageProperty = DependencyProperty.Register( "BackgroundImage", typeof( ImageSource ), typeof( RadialGauge ), new FrameworkPropertyMetadata( default( ImageSource ) )) ;
   public static readonly DependencyProperty BackgroundImageOffsetXProperty = DependencyProperty.Register( "BackgroundImageOffsetX", typeof( double ), typeof( RadialGauge ), new FrameworkPropertyMetadata( default( double ) ) );
   public static readonly DependencyProperty BackgroundImageOffsetYProperty = DependencyProperty.Register( "BackgroundImageOffsetY", typeof( double ), typeof( RadialGauge ), new FrameworkPropertyMetadata( default( double ) ) );
   /// <summary>
   /// The metadata default is null, but the constructor gives each instance its own empty
   /// collection, so the change callback runs once at construction and subscribes to that
   /// collection.
   /// </summary>
   public static readonly DependencyProperty BGPortionsProperty = DependencyProperty.Register( "BGPortions", typeof( ObservableCollection<GaugePortion> ), typeof( RadialGauge ), new FrameworkPropertyMetadata( default( ObservableCollection<GaugePortion> ), BGPortionsChanged ) );
   public static readonly DependencyProperty BorderPortionsProperty = DependencyProperty.Register( "BorderPortions", typeof( ObservableCollection<BorderGaugePortion> ), typeof( RadialGauge ), new FrameworkPropertyMetadata( default( ObservableCollection<BorderGaugePortion> ), BorderPortionsChanged ) );
   /// <summary>
   /// EndAngle defaults to 360 and StartAngle to 0, so a default clockwise gauge sweeps the full
   /// circle and GetTotalDegrees returns 360 for it.
   /// </summary>
   public static readonly DependencyProperty EndAngleProperty = DependencyProperty.Register( "EndAngle", typeof( double ), typeof( RadialGauge ), new FrameworkPropertyMetadata( 360d, OnEndAngleChanged ) );
   public static readonly DependencyProperty FillProperty = DependencyProperty.Register( "Fill", typeof( Brush ), typeof( RadialGauge ), new FrameworkPropertyMetadata( default( Brush ) ) );
   public static readonly DependencyProperty IsFullCircleBackgroundProperty = DependencyProperty.Register( "IsFullCircleBackground", typeof( bool ), typeof( RadialGauge ) ) ;
   public static readonly DependencyProperty IsNumericIndicatorVisibleProperty = DependencyProperty.Register( "IsNumericIndicatorVisible", typeof( bool ), typeof( RadialGauge ) );
   public static readonly DependencyProperty IsPointerCapVisibleProperty = DependencyProperty.Register( "IsPointerCapVisible", typeof( bool ), typeof( RadialGauge ), new FrameworkPropertyMetadata( true ) );
   public static readonly DependencyProperty IsPointerVisibleProperty = DependencyProperty.Register( "IsPointerVisible", typeof( bool ), typeof( RadialGauge ), new FrameworkPropertyMetadata( true ) );
   public static readonly DependencyProperty IsTickLabelRotatedProperty = DependencyProperty.Register( "IsTickLabelRotated", typeof( bool ), typeof( RadialGauge ), new FrameworkPropertyMetadata( false, OnIsTickLabelRotatedChanged) );
   public static readonly DependencyProperty IsTickLabelVisibleProperty = DependencyProperty.Register( "IsTickLabelVisible", typeof( bool ), typeof( RadialGauge ), new FrameworkPropertyMetadata( true, OnIsTickLabelVisibleChanged )  ) ;
   public static readonly DependencyProperty IsTickMarkVisibleProperty = DependencyProperty.Register( "IsTickMarkVisible", typeof( bool ), typeof( RadialGauge ), new FrameworkPropertyMetadata( true, OnIsTickMarkVisibleChanged ) );
   /// <summary>
   /// Number of major intervals between Minimum and Maximum. With the defaults (10, range 0–100,
   /// full circle), UpdateTicks places major ticks every 36 degrees and labels them in steps of 10.
   /// </summary>
   public static readonly DependencyProperty MajorTickCountProperty = DependencyProperty.Register( "MajorTickCount", typeof( int ), typeof( RadialGauge ), new FrameworkPropertyMetadata( 10 , OnMajorTickTCountChanged) );
   /// <summary>
   /// Comma-separated labels matched by index to the major ticks. A non-empty value replaces the
   /// numeric labels entirely, and ticks beyond the last entry get an empty label.
   /// </summary>
   public static readonly DependencyProperty MajorTickCustomLabelsProperty = DependencyProperty.Register( "MajorTickCustomLabels", typeof( string ), typeof( RadialGauge ), new FrameworkPropertyMetadata( string.Empty, OnMajorTickCustomLabelsChanged ) );
   public static readonly DependencyProperty MajorTickLabelTemplateProperty = DependencyProperty.Register( "MajorTickLabelTemplate", typeof( DataTemplate ), typeof( RadialGauge ), new FrameworkPropertyMetadata( default( DataTemplate ), OnMajorTickLabelTemplateChanged ) );
   public static readonly DependencyProperty MajorTickLabelOffsetProperty = DependencyProperty.Register( "MajorTickLabelOffset", typeof( double ), typeof( RadialGauge ), new FrameworkPropertyMetadata( default( double ), OnMajorTickLabelOffsetChanged ) );
   public static readonly DependencyProperty MajorTickMarkTemplateProperty = DependencyProperty.Register( "MajorTickMarkTemplate", typeof( DataTemplate ), typeof( RadialGauge ), new FrameworkPropertyMetadata( default( DataTemplate ), OnMajorTickMarkTemplateChanged ) ) ;
   /// <summary>
   /// Number of sub-intervals inside each major interval; 2 means one middle tick halfway between
   /// two majors. MinorTickCount below works the same way inside each middle interval.
   /// </summary>
   public static readonly DependencyProperty MiddleTickCountProperty = DependencyProperty.Register( "MiddleTickCount", typeof( int ), typeof( RadialGauge ), new FrameworkPropertyMetadata( 2 , OnMiddleTickCountChanged) ) ;
   public static readonly DependencyProperty MiddleTickMarkTemplateProperty = DependencyProperty.Register( "MiddleTickMarkTemplate", typeof( DataTemplate ), typeof( RadialGauge ), new FrameworkPropertyMetadata( default( DataTemplate ), OnMiddleTickMarkTemplateChanged ) );
   public static readonly DependencyProperty MinorTickCountProperty = DependencyProperty.Register( "MinorTickCount", typeof( int ), typeof( RadialGauge ), new FrameworkPropertyMetadata( 2 , OnMinorTickCountChanged) ) ;
   public static readonly DependencyProperty MinorTickMarkTemplateProperty = DependencyProperty.Register( "MinorTickMarkTemplate", typeof( DataTemplate ), typeof( RadialGauge ), new FrameworkPropertyMetadata( default( DataTemplate ), OnMinorTickMarkTemplateChanged ) );
   /// <summary>
   /// MarkerOffset, like TickMarkOffset and MajorTickLabelOffset, is added to the radius in
   /// GetPosition. A positive value moves items outward, a negative value moves them inward.
   /// </summary>
   public static readonly DependencyProperty MarkerOffsetProperty = DependencyProperty.Register( "MarkerOffset", typeof( double ), typeof( RadialGauge ), new FrameworkPropertyMetadata( default( double ), OnMarkerOffsetChanged ) );
   public static readonly DependencyProperty MarkersProperty = DependencyProperty.Register( "Markers", typeof( ObservableCollection<Marker> ), typeof( RadialGauge ), new FrameworkPropertyMetadata( default( ObservableCollection<Marker> ), OnMarkersChanged ) );
   public static readonly DependencyProperty MarkersTemplateProperty = DependencyProperty.Register( "MarkersTemplate", typeof( DataTemplate ), typeof( RadialGauge ), new FrameworkPropertyMetadata( default( DataTemplate ), OnMarkersTemplateChanged ) ) ;
   public static readonly DependencyProperty MinimumProperty = DependencyProperty.Register( "Minimum", typeof( double ), typeof( RadialGauge ), new FrameworkPropertyMetadata( default( double ), OnMinimumChanged ) );
   public static readonly DependencyProperty MaximumProperty = DependencyProperty.Register( "Maximum", typeof( double ), typeof( RadialGauge ), new FrameworkPropertyMetadata( 100d, OnMaximumChanged ) );
   /// <summary>
   /// The numeric indicator offsets and template have no change callback, and no Update method
   /// reads them.
   /// </summary>
   public static readonly DependencyProperty NumericIndicatorOffsetXProperty = DependencyProperty.Register( "NumericIndicatorOffsetX", typeof( double ), typeof( RadialGauge ), new FrameworkPropertyMetadata( default( double ) ) );
   public static readonly DependencyProperty NumericIndicatorOffsetYProperty = DependencyProperty.Register( "NumericIndicatorOffsetY", typeof( double ), typeof( RadialGauge ), new FrameworkPropertyMetadata( default( double ) ) );
   public static readonly DependencyProperty NumericIndicatorTemplateProperty = DependencyProperty.Register( "NumericIndicatorTemplate", typeof( DataTemplate ), typeof( RadialGauge ) ) ;
   public static readonly DependencyProperty PointerCapStyleProperty = DependencyProperty.Register( "PointerCapStyle", typeof( Style ), typeof( RadialGauge ), new FrameworkPropertyMetadata( default( Style ) ) );
   /// <summary>
   /// PointerOffset and the pointer templates and styles have no change callback, and UpdatePointer
   /// does not read them, so changing them rebuilds nothing here.
   /// </summary>
   public static readonly DependencyProperty PointerOffsetProperty = DependencyProperty.Register( "PointerOffset", typeof( double ), typeof( RadialGauge ), new FrameworkPropertyMetadata( default( double ) ) );
   public static readonly DependencyProperty PointerTemplateProperty = DependencyProperty.Register( "PointerTemplate", typeof( DataTemplate ), typeof( RadialGauge ), new FrameworkPropertyMetadata( default( DataTemplate ) ) );
   public static readonly DependencyProperty PointerTooltipTemplateProperty = DependencyProperty.Register( "PointerTooltipTemplate", typeof( DataTemplate ), typeof( RadialGauge ), new FrameworkPropertyMetadata( default( DataTemplate ) ) ) ;
   public static readonly DependencyProperty StartAngleProperty = DependencyProperty.Register( "StartAngle", typeof( double ), typeof( RadialGauge ), new FrameworkPropertyMetadata( default( double ), OnStartAngleChanged ) );
   public static readonly DependencyProperty StrokeProperty = DependencyProperty.Register( "Stroke", typeof( Brush ), typeof( RadialGauge ), new FrameworkPropertyMetadata( default( Brush ) ) );
   /// <summary>
   /// Defaults to 1. GetPosition and UpdatePointer subtract it from the radius, and UpdatePortions
   /// adds it to every pie margin, so everything sits inside the outer stroke.
   /// </summary>
   public static readonly DependencyProperty StrokeThicknessProperty = DependencyProperty.Register( "StrokeThickness", typeof( double ), typeof( RadialGauge ), new FrameworkPropertyMetadata( 1d, OnStrokeThicknessChanged ) );
   /// <summary>
   /// Chooses the sign (+1 or -1) that each Update method multiplies into its angle steps, and also
   /// which formula GetTotalDegrees uses.
   /// </summary>
   public static readonly DependencyProperty SweepDirectionProperty = DependencyProperty.Register("SweepDirection", typeof(SweepDirection), typeof(RadialGauge), new FrameworkPropertyMetadata(SweepDirection.Clockwise,OnSweepDirectionChanged));
   public static readonly DependencyProperty TickMarkOffsetProperty = DependencyProperty.Register( "TickMarkOffset", typeof( double ), typeof( RadialGauge ), new FrameworkPropertyMetadata( default( double ), OnTickMarkOffsetChanged ) );
   /// <summary>
   /// The coerce callback clamps every assigned Value into [Minimum, Maximum] before OnValueChanged
   /// sees it.
   /// </summary>
   public static readonly DependencyProperty ValueProperty = DependencyProperty.Register( "Value", typeof( double ), typeof( RadialGauge ), new FrameworkPropertyMetadata( default(double),OnValueChanged, OnCoerceValue ) );
   public static readonly DependencyProperty ValueAnimationProperty = DependencyProperty.Register( "ValueAnimation", typeof( ValueAnimationType ), typeof( RadialGauge ), new FrameworkPropertyMetadata( default( ValueAnimationType ) ) ) ;
   /// <summary>
   /// These easing instances are static, so all gauges share them; replacing one from a subclass
   /// changes the animation of every RadialGauge that is created or animated afterwards.
   /// </summary>
   protected static EasingFunctionBase DefaultBackEaseFunction = new BackEase() { Amplitude = 0.33, EasingMode = EasingMode.EaseOut };
   protected static EasingFunctionBase DefaultPowerEaseFunction = new PowerEase() { Power = 3, EasingMode = EasingMode.EaseOut };
   protected static EasingFunctionBase DefaultElasticEaseFunction = new ElasticEase() { Oscillations = 2, Springiness = 4.5, EasingMode = EasingMode.EaseOut };
   protected static EasingFunctionBase DefaultBounceEaseFunction = new BounceEase() { Bounces = 3, Bounciness = 3, EasingMode = EasingMode.EaseOut };
   /// <summary>
   /// Duration in milliseconds, passed to CreateValueAnimation by StartValueAnimation; it is also
   /// static and shared by all instances.
   /// </summary>
   protected static double DefaultAnimationDuration = 750; private const string PART_TickGrid = "PART_TickGrid";
   private const string PART_PortionsGrid = "PART_PortionsGrid";
   private const string PART_MarkersGrid = "PART_MarkersGrid";
   private const string PART_Pointer = "PART_Pointer";
   
  /// <summary>
  /// The four part references are null until OnApplyTemplate finds them, and each Update method
  /// checks for null before touching its part.
  /// </summary>
  private Grid _tickGrid;
   private Grid _portionsGrid;
   private Grid _markersGrid;
   private Pointer _pointer;
   
   static RadialGauge()
   {
    // Makes WPF look up the theme style keyed by RadialGauge, which is where the template with the
    // named parts comes from.
    FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata( typeof( RadialGauge ), new FrameworkPropertyMetadata( typeof( RadialGauge ) ) );
   }
   /// <summary>
   /// Mirrors the markers that have Marker_ValueChanged attached, so they can be detached on Reset.
   /// Collection-change events fill it, and so does assigning a collection that already holds
   /// markers.
   /// </summary>
   private List<Marker> _internalMarkers = new List<Marker>();
   
    public RadialGauge()
    {
      // SetCurrentValue gives each instance its own collection without setting a local value, and
      // it still raises the change callbacks, which subscribe to CollectionChanged.
      this.SetCurrentValue(BGPortionsProperty, new ObservableCollection<GaugePortion>());
      this.SetCurrentValue(BorderPortionsProperty, new ObservableCollection<BorderGaugePortion>());
      this.SetCurrentValue(MarkersProperty, new ObservableCollection<Marker>());
     // Loaded rebuilds all four layers once the control is in the tree; the constructor's
     // callbacks ran before any template part existed.
     this.Loaded += RadialGauge_Loaded;
   }   public double ActualValue
   {
    get
    {
     return ( double ) this.GetValue( ActualValueProperty );
    }
    // The setter is private, so outside code changes the shown value only through Value, which
    // keeps the clamping and animation path in one place.
    private set
    {
     this.SetValue( ActualValueProperty, value );
    }
   } 
     private static void OnActualValueChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
    {
     ( ( RadialGauge ) d ).OnActualValueChanged( e );
    } 
     /// <summary>
     /// Only the pointer depends on ActualValue; portions, ticks and markers do not, so they are
     /// left alone on each animated frame.
     /// </summary>
     protected virtual void OnActualValueChanged( DependencyPropertyChangedEventArgs e )
    {
     UpdatePointer();
    } 
 public ImageSource BackgroundImage
   {
    get
    {
     return ( ImageSource ) this.GetValue( BackgroundImageProperty );
    }
    set
    {
     this.SetValue( BackgroundImageProperty, value );
    }
   }  public double BackgroundImageOffsetX
   {
    get
    {
     return ( double ) this.GetValue( BackgroundImageOffsetXProperty );
    }
    set
    {
     this.SetValue( BackgroundImageOffsetXProperty, value );
    }
   }  public double BackgroundImageOffsetY
   {
    get
    {
     return ( double ) this.GetValue( BackgroundImageOffsetYProperty );
    }
    set
    {
     this.SetValue( BackgroundImageOffsetYProperty, value );
    }
   } 
 public ObservableCollection<GaugePortion> BGPortions
   {
    get
    {
     return ( ObservableCollection<GaugePortion> ) this.GetValue( BGPortionsProperty );
    }
    set
    {
     this.SetValue( BGPortionsProperty, value );
    }
   } 
     private static void BGPortionsChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
    {
     ( ( RadialGauge ) d ).BGPortionsChanged( e );
    } 
     /// <summary>
     /// Moves the CollectionChanged subscription from the old collection to the new one, so edits
     /// to a replaced collection no longer redraw this gauge. BGPortions and BorderPortions share
     /// Portions_CollectionChanged, so an edit to either one rebuilds both kinds of portion.
     /// </summary>
     protected virtual void BGPortionsChanged( DependencyPropertyChangedEventArgs e )
    {
     var oldNotify = e.OldValue as INotifyCollectionChanged;
     var newNotify = e.NewValue as INotifyCollectionChanged;
     if( oldNotify != null )
      oldNotify.CollectionChanged -= Portions_CollectionChanged;
     if( newNotify != null )
      newNotify.CollectionChanged += Portions_CollectionChanged;
     UpdatePortions();
    } 
 public ObservableCollection<BorderGaugePortion> BorderPortions
   {
    get
    {
     return ( ObservableCollection<BorderGaugePortion> ) this.GetValue( BorderPortionsProperty );
    }
    set
    {
     this.SetValue( BorderPortionsProperty, value );
    }
   } 
     private static void BorderPortionsChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
    {
     ( ( RadialGauge ) d ).BorderPortionsChanged( e );
    } 
     /// <summary>
     /// Mirrors BGPortionsChanged; the shared handler and the full rebuild in UpdatePortions mean
     /// the two collections are always redrawn together.
     /// </summary>
     protected virtual void BorderPortionsChanged( DependencyPropertyChangedEventArgs e )
    {
     var oldNotify = e.OldValue as INotifyCollectionChanged;
     var newNotify = e.NewValue as INotifyCollectionChanged;
     if( oldNotify != null )
      oldNotify.CollectionChanged -= Portions_CollectionChanged;
     if( newNotify != null )
      newNotify.CollectionChanged += Portions_CollectionChanged;
     UpdatePortions();
    } 
 public double EndAngle
   {
    get
    {
     return ( double ) this.GetValue( EndAngleProperty );
    }
    set
    {
     this.SetValue( EndAngleProperty, value );
    }
   } 
     private static void OnEndAngleChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
    {
     ( ( RadialGauge ) d ).OnEndAngleChanged( e );
    } 
     /// <summary>
     /// Every layer places items by angle from StartAngle across GetTotalDegrees, so all four are
     /// rebuilt when either end of the sweep changes.
     /// </summary>
     protected virtual void OnEndAngleChanged( DependencyPropertyChangedEventArgs e )
    {
     UpdatePortions();
     UpdateTicks();
     UpdatePointer();
     UpdateMarkers();
    } 
 public Brush Fill
   {
    get
    {
     return ( Brush ) this.GetValue( FillProperty );
    }
    set
    {
     this.SetValue( FillProperty, value );
    }
   }  public bool IsFullCircleBackground
   {
    get
    {
     return ( bool ) this.GetValue( IsFullCircleBackgroundProperty );
    }
    set
    {
     this.SetValue( IsFullCircleBackgroundProperty, value );
    }
   }  public bool IsNumericIndicatorVisible
   {
    get
    {
     return ( bool ) this.GetValue( IsNumericIndicatorVisibleProperty );
    }
    set
    {
     this.SetValue( IsNumericIndicatorVisibleProperty, value );
    }
   }  public bool IsPointerCapVisible
   {
    get
    {
     return ( bool ) this.GetValue( IsPointerCapVisibleProperty );
    }
    set
    {
     this.SetValue( IsPointerCapVisibleProperty, value );
    }
   } public bool IsPointerVisible
   {
    get
    {
     return ( bool ) this.GetValue( IsPointerVisibleProperty );
    }
    set
    {
     this.SetValue( IsPointerVisibleProperty, value );
    }
   } 
 public bool IsTickLabelRotated
   {
    get
    {
     return ( bool ) this.GetValue( IsTickLabelRotatedProperty );
    }
    set
    {
     this.SetValue( IsTickLabelRotatedProperty, value );
    }
   } 
     private static void OnIsTickLabelRotatedChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
    {
     ( ( RadialGauge ) d ).OnIsTickLabelRotatedChanged( e );
    } 
     /// <summary>
     /// Label rotation is set per tick when ticks are created, so the whole tick set has to be
     /// regenerated; the same holds for every tick-related callback below.
     /// </summary>
     protected virtual void OnIsTickLabelRotatedChanged( DependencyPropertyChangedEventArgs e )
    {
     UpdateTicks();
    }  public bool IsTickLabelVisible
   {
    get
    {
     return ( bool ) this.GetValue( IsTickLabelVisibleProperty );
    }
    set
    {
     this.SetValue( IsTickLabelVisibleProperty, value );
    }
   } 
     private static void OnIsTickLabelVisibleChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
    {
     ( ( RadialGauge ) d ).OnIsTickLabelVisibleChanged( e );
    } 
     protected virtual void OnIsTickLabelVisibleChanged( DependencyPropertyChangedEventArgs e )
    {
     UpdateTicks();
    } 
 public bool IsTickMarkVisible
   {
    get
    {
     return ( bool ) this.GetValue( IsTickMarkVisibleProperty );
    }
    set
    {
     this.SetValue( IsTickMarkVisibleProperty, value );
    }
   } 
     private static void OnIsTickMarkVisibleChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
    {
     ( ( RadialGauge ) d ).OnIsTickMarkVisibleChanged( e );
    } 
     protected virtual void OnIsTickMarkVisibleChanged( DependencyPropertyChangedEventArgs e )
    {
     UpdateTicks();
    } 
 public int MajorTickCount
   {
    get
    {
     return ( int ) this.GetValue( MajorTickCountProperty );
    }
    set
    {
     this.SetValue( MajorTickCountProperty, value );
    }
   } 
     private static void OnMajorTickTCountChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
    {
     ( ( RadialGauge ) d ).OnMajorTickTCountChanged( e );
    } 
     /// <summary>
     /// A new count changes both the angle step and the value step in UpdateTicks, so the ticks are
     /// rebuilt from scratch.
     /// </summary>
     protected virtual void OnMajorTickTCountChanged( DependencyPropertyChangedEventArgs e )
    {
     UpdateTicks();
    }  public string MajorTickCustomLabels
   {
    get
    {
     return ( string ) this.GetValue( MajorTickCustomLabelsProperty );
    }
    set
    {
     this.SetValue( MajorTickCustomLabelsProperty, value );
    }
   } 
     private static void OnMajorTickCustomLabelsChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
    {
     ( ( RadialGauge ) d ).OnMajorTickCustomLabelsChanged( e );
    } 
     protected virtual void OnMajorTickCustomLabelsChanged( DependencyPropertyChangedEventArgs e )
    {
     UpdateTicks();
    } 
 public DataTemplate MajorTickLabelTemplate
   {
    get
    {
     return ( DataTemplate ) this.GetValue( MajorTickLabelTemplateProperty );
    }
    set
    {
     this.SetValue( MajorTickLabelTemplateProperty, value );
    }
   } 
     private static void OnMajorTickLabelTemplateChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
    {
     ( ( RadialGauge ) d ).OnMajorTickLabelTemplateChanged( e );
    } 
     protected virtual void OnMajorTickLabelTemplateChanged( DependencyPropertyChangedEventArgs e )
    {
     UpdateTicks();
    } 
 public double MajorTickLabelOffset
   {
    get
    {
     return ( double ) this.GetValue( MajorTickLabelOffsetProperty );
    }
    set
    {
     this.SetValue( MajorTickLabelOffsetProperty, value );
    }
   } 
     private static void OnMajorTickLabelOffsetChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
    {
     ( ( RadialGauge ) d ).OnMajorTickLabelOffsetChanged( e );
    } 
     protected virtual void OnMajorTickLabelOffsetChanged( DependencyPropertyChangedEventArgs e )
    {
     UpdateTicks();
    } 
 public DataTemplate MajorTickMarkTemplate
   {
    get
    {
     return ( DataTemplate ) this.GetValue( MajorTickMarkTemplateProperty );
    }
    set
    {
     this.SetValue( MajorTickMarkTemplateProperty, value );
    }
   } 
     private static void OnMajorTickMarkTemplateChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
    {
     ( ( RadialGauge ) d ).OnMajorTickMarkTemplateChanged( e );
    } 
     protected virtual void OnMajorTickMarkTemplateChanged( DependencyPropertyChangedEventArgs e )
    {
     UpdateTicks();
    } 
 public int MiddleTickCount
   {
    get
    {
     return ( int ) this.GetValue( MiddleTickCountProperty );
    }
    set
    {
     this.SetValue( MiddleTickCountProperty, value );
    }
   } 
     private static void OnMiddleTickCountChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
    {
     ( ( RadialGauge ) d ).OnMiddleTickCountChanged( e );
    } 
     protected virtual void OnMiddleTickCountChanged( DependencyPropertyChangedEventArgs e )
    {
     UpdateTicks();
    } 
 public DataTemplate MiddleTickMarkTemplate
   {
    get
    {
     return ( DataTemplate ) this.GetValue( MiddleTickMarkTemplateProperty );
    }
    set
    {
     this.SetValue( MiddleTickMarkTemplateProperty, value );
    }
   } 
     private static void OnMiddleTickMarkTemplateChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
    {
     ( ( RadialGauge ) d ).OnMiddleTickMarkTemplateChanged( e );
    } 
     protected virtual void OnMiddleTickMarkTemplateChanged( DependencyPropertyChangedEventArgs e )
    {
     UpdateTicks();
    } 
 public int MinorTickCount
   {
    get
    {
     return ( int ) this.GetValue( MinorTickCountProperty );
    }
    set
    {
     this.SetValue( MinorTickCountProperty, value );
    }
   } 
     private static void OnMinorTickCountChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
    {
     ( ( RadialGauge ) d ).OnMinorTickCountChanged( e );
    } 
     protected virtual void OnMinorTickCountChanged( DependencyPropertyChangedEventArgs e )
    {
     UpdateTicks();
    } 
 public DataTemplate MinorTickMarkTemplate
   {
    get
    {
     return ( DataTemplate ) this.GetValue( MinorTickMarkTemplateProperty );
    }
    set
    {
     this.SetValue( MinorTickMarkTemplateProperty, value );
    }
   } 
     private static void OnMinorTickMarkTemplateChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
    {
     ( ( RadialGauge ) d ).OnMinorTickMarkTemplateChanged( e );
    } 
     protected virtual void OnMinorTickMarkTemplateChanged( DependencyPropertyChangedEventArgs e )
    {
     UpdateTicks();
    } 
 public double MarkerOffset
   {
    get
    {
     return ( double ) this.GetValue( MarkerOffsetProperty );
    }
    set
    {
     this.SetValue( MarkerOffsetProperty, value );
    }
   } 
     private static void OnMarkerOffsetChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
    {
     ( ( RadialGauge ) d ).OnMarkerOffsetChanged( e );
    } 
     protected virtual void OnMarkerOffsetChanged( DependencyPropertyChangedEventArgs e )
    {
     UpdateMarkers();
    } 
 public ObservableCollection<Marker> Markers
   {
    get
    {
     return ( ObservableCollection<Marker> ) this.GetValue( MarkersProperty );
    }
    set
    {
     this.SetValue( MarkersProperty, value );
    }
   } 
     private static void OnMarkersChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
    {
     ( ( RadialGauge ) d ).OnMarkersChanged( e );
    } 
     /// <summary>
     /// Swaps the CollectionChanged subscription, then detaches Marker_ValueChanged from every
     /// tracked marker, including those of the old collection, before tracking the markers already
     /// in the new one. Without this, markers that belong to a collection which was assigned
     /// already filled would never report their value changes.
     /// </summary>
     protected virtual void OnMarkersChanged( DependencyPropertyChangedEventArgs e )
    {
     var oldNotify = e.OldValue as INotifyCollectionChanged;
     var newNotify = e.NewValue as INotifyCollectionChanged;
     if( oldNotify != null )
      oldNotify.CollectionChanged -= Markers_CollectionChanged;
     if( newNotify != null )
      newNotify.CollectionChanged += Markers_CollectionChanged;
     // _internalMarkers may still hold markers from the previous collection, so they are unhooked
     // here; otherwise their later value changes would keep redrawing this gauge.
     foreach( var marker in _internalMarkers )
      marker.ValueChanged -= Marker_ValueChanged;
     _internalMarkers.Clear();
     // A null collection skips re-tracking, leaving _internalMarkers empty.
     var newMarkers = e.NewValue as ObservableCollection<Marker>;
     if( newMarkers != null )
     {
      foreach( Marker marker in newMarkers )
      {
       marker.ValueChanged += Marker_ValueChanged;
       _internalMarkers.Add( marker );
      }
     }
     // UpdateMarkers clears the markers grid first, so markers from the old collection disappear
     // from the display.
     UpdateMarkers();
    } 
 public DataTemplate MarkersTemplate
   {
    get
    {
     return ( DataTemplate ) this.GetValue( MarkersTemplateProperty );
    }
    set
    {
     this.SetValue( MarkersTemplateProperty, value );
    }
   } 
     private static void OnMarkersTemplateChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
    {
     ( ( RadialGauge ) d ).OnMarkersTemplateChanged( e );
    } 
     protected virtual void OnMarkersTemplateChanged( DependencyPropertyChangedEventArgs e )
    {
     // The template is copied onto each marker during UpdateMarkers, so a new template takes
     // effect only through a rebuild.
     UpdateMarkers();
    } 
 public double Minimum
   {
    get
    {
     return ( double ) this.GetValue( MinimumProperty );
    }
    set
    {
     this.SetValue( MinimumProperty, value );
    }
   } 
     private static void OnMinimumChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
    {
     ( ( RadialGauge ) d ).OnMinimumChanged( e );
    } 
     protected virtual void OnMinimumChanged( DependencyPropertyChangedEventArgs e )
    {
     // Clamps Value into the new range before redrawing. For example, with Value 50 and Minimum
     // raised to 60, CoerceValue sets Value to 60, which also starts an animation toward 60.
     CoerceValue();
     UpdateTicks();
     UpdatePointer();
     UpdateMarkers();
    } 
 public double Maximum
   {
    get
    {
     return ( double ) this.GetValue( MaximumProperty );
    }
    set
    {
     this.SetValue( MaximumProperty, value );
    }
   } 
     private static void OnMaximumChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
    {
     ( ( RadialGauge ) d ).OnMaximumChanged( e );
    } 
     protected virtual void OnMaximumChanged( DependencyPropertyChangedEventArgs e )
    {
     // Same sequence as OnMinimumChanged. Lowering Maximum below the current Value pulls Value
     // down to it, and the value step and marker angles are recomputed for the new range.
     CoerceValue();
     UpdateTicks();
     UpdatePointer();
     UpdateMarkers();
    } 
 public double NumericIndicatorOffsetX
   {
    get
    {
     return ( double ) this.GetValue( NumericIndicatorOffsetXProperty );
    }
    set
    {
     this.SetValue( NumericIndicatorOffsetXProperty, value );
    }
   }  public double NumericIndicatorOffsetY
   {
    get
    {
     return ( double ) this.GetValue( NumericIndicatorOffsetYProperty );
    }
    set
    {
     this.SetValue( NumericIndicatorOffsetYProperty, value );
    }
   }  public DataTemplate NumericIndicatorTemplate
   {
    get
    {
     return ( DataTemplate ) this.GetValue( NumericIndicatorTemplateProperty );
    }
    set
    {
     this.SetValue( NumericIndicatorTemplateProperty, value );
    }
   } 
 public Style PointerCapStyle
   {
    get
    {
     return( Style ) this.GetValue( PointerCapStyleProperty );
    }
    set
    {
     this.SetValue( PointerCapStyleProperty, value );
    }
   }  public double PointerOffset
   {
    get
    {
     return ( double ) this.GetValue( PointerOffsetProperty );
    }
    set
    {
     this.SetValue( PointerOffsetProperty, value );
    }
   }  public DataTemplate PointerTemplate
   {
    get
    {
     return ( DataTemplate ) this.GetValue( PointerTemplateProperty );
    }
    set
    {
     this.SetValue( PointerTemplateProperty, value );
    }
   }  public DataTemplate PointerTooltipTemplate
   {
    get
    {
     return ( DataTemplate ) this.GetValue( PointerTooltipTemplateProperty );
    }
    set
    {
     this.SetValue( PointerTooltipTemplateProperty, value );
    }
   } 
 public double StartAngle
   {
    get
    {
     return ( double ) this.GetValue( StartAngleProperty );
    }
    set
    {
     this.SetValue( StartAngleProperty, value );
    }
   } 
     private static void OnStartAngleChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
    {
     ( ( RadialGauge ) d ).OnStartAngleChanged( e );
    } 
     protected virtual void OnStartAngleChanged( DependencyPropertyChangedEventArgs e )
    {
     UpdatePortions();
     UpdateTicks();
     UpdatePointer();
     UpdateMarkers();
    } 
 public Brush Stroke
   {
    get
    {
     return ( Brush ) this.GetValue( StrokeProperty );
    }
    set
    {
     this.SetValue( StrokeProperty, value );
    }
   } 
 public double StrokeThickness
   {
    get
    {
     return ( double ) this.GetValue( StrokeThicknessProperty );
    }
    set
    {
     this.SetValue( StrokeThicknessProperty, value );
    }
   } 
     private static void OnStrokeThicknessChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
    {
     ( ( RadialGauge ) d ).OnStrokeThicknessChanged( e );
    } 
     /// <summary>
     /// Ticks, portions and markers all use StrokeThickness in their geometry, so each is rebuilt.
     /// </summary>
     protected virtual void OnStrokeThicknessChanged( DependencyPropertyChangedEventArgs e )
    {
     UpdateTicks();
     UpdatePortions();
     UpdateMarkers();
    } 
 public SweepDirection SweepDirection
   {
    get
    {
     return ( SweepDirection ) this.GetValue( SweepDirectionProperty );
    }
    set
    {
     this.SetValue( SweepDirectionProperty, value );
    }
   } 
     private static void OnSweepDirectionChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
    {
     ( ( RadialGauge ) d ).OnSweepDirectionChanged( e );
    } 
     protected virtual void OnSweepDirectionChanged( DependencyPropertyChangedEventArgs e )
    {
     // Flipping the direction changes both the sign of every angle step and the result of
     // GetTotalDegrees, so all four layers are rebuilt.
     UpdatePortions();
     UpdateTicks();
     UpdatePointer();
     UpdateMarkers();
    } 
 public double TickMarkOffset
   {
    get
    {
     return ( double ) this.GetValue( TickMarkOffsetProperty );
    }
    set
    {
     this.SetValue( TickMarkOffsetProperty, value );
    }
   } 
     private static void OnTickMarkOffsetChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
    {
     ( ( RadialGauge ) d ).OnTickMarkOffsetChanged( e );
    } 
     protected virtual void OnTickMarkOffsetChanged( DependencyPropertyChangedEventArgs e )
    {
     UpdateTicks();
    } 
 public double Value
   {
    get
    {
     return ( double ) this.GetValue( ValueProperty );
    }
    set
    {
     this.SetValue( ValueProperty, value );
    }
   } 
     /// <summary>
     /// Clamps in two steps: raise the value to Minimum, then cap it at Maximum. With range 0–100,
     /// 120 gives Max(0,120)=120 and then Min(100,120)=100, while -5 gives 0. If Minimum exceeds
     /// Maximum, the result is always Maximum; for example, with Minimum 50 and Maximum 10, an
     /// input of 30 gives 10.
     /// </summary>
     private static object OnCoerceValue( DependencyObject d, object basevalue )
    {
     RadialGauge gauge = d as RadialGauge;
     if( gauge != null )
     {
      double minvalue = Math.Max( gauge.Minimum, ( double ) basevalue );
      return Math.Min( gauge.Maximum, minvalue );
     }
     else
      return basevalue;
    } 
     private static void OnValueChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
    {
     ( ( RadialGauge ) d ).OnValueChanged( e );
    } 
     /// <summary>
     /// Starts moving ActualValue toward the coerced new Value; the pointer itself is updated from
     /// OnActualValueChanged, not here.
     /// </summary>
     protected virtual void OnValueChanged( DependencyPropertyChangedEventArgs e )
    {
     StartValueAnimation();
     UpdatePortions();
    } 
 public ValueAnimationType ValueAnimation
   {
    get
    {
     return ( ValueAnimationType ) this.GetValue( ValueAnimationProperty );
    }
    set
    {
     this.SetValue( ValueAnimationProperty, value );
    }
   }  public override void OnApplyTemplate()
   {
    base.OnApplyTemplate();
    // FindName returns null for a part that is not in the template, and the cast leaves a null
    // field when the type does not match. No Update method runs here, so the parts are first
    // filled by the next measure pass or by Loaded.
    _tickGrid = Template.FindName( PART_TickGrid, this ) as Grid;
    _portionsGrid = Template.FindName( PART_PortionsGrid, this ) as Grid;
    _markersGrid = Template.FindName( PART_MarkersGrid, this ) as Grid;
    _pointer = Template.FindName( PART_Pointer, this ) as Pointer;
   } 
     /// <summary>
     /// Tick, marker and pointer geometry depends on ActualWidth and ActualHeight, so these three
     /// layers are recomputed on every measure pass. Portions are not rebuilt here; they use
     /// margins rather than computed points.
     /// </summary>
     protected override Size MeasureOverride( Size constraint )
    {
     UpdateTicks();
     UpdateMarkers();
     UpdatePointer();
     return base.MeasureOverride( constraint );
    } 
     /// <summary>
     /// Exposes the gauge to UI Automation through the toolkit's generic peer.
     /// </summary>
     protected override AutomationPeer OnCreateAutomationPeer()
    {
     return new GenericAutomationPeer( this );
    } 
     /// <summary>
     /// First point where the template parts normally exist, so all four layers are built here in
     /// the same order as the angle callbacks.
     /// </summary>
     private void RadialGauge_Loaded( object sender, RoutedEventArgs e )
    {
     UpdatePortions();
     UpdateTicks();
     UpdatePointer();
     UpdateMarkers();
    } 
     /// <summary>
     /// Any add, remove, replace, move or reset in either portion collection triggers a full
     /// rebuild, because the start angle of each slice depends on the sizes of all slices before
     /// it.
     /// </summary>
     private void Portions_CollectionChanged( object sender, NotifyCollectionChangedEventArgs e )
    {
     UpdatePortions();
    } 
     private void Markers_CollectionChanged( object sender, NotifyCollectionChangedEventArgs e )
    {
     // ObservableCollection.Clear raises Reset without listing the removed items, so every tracked
     // marker is unhooked here; otherwise the cleared markers would keep triggering redraws.
     if( e.Action == NotifyCollectionChangedAction.Reset )
     {
      foreach( var marker in _internalMarkers )
       marker.ValueChanged -= Marker_ValueChanged;
      _internalMarkers.Clear();
     }
 
     // For Replace and Move, OldItems and NewItems are both filled. A moved marker is unhooked and
     // removed here, then hooked and added again below, so it ends up with exactly one handler.
     var oldItems = e.OldItems;
     if( oldItems != null )
     {
      foreach( Marker marker in oldItems )
      {
       marker.ValueChanged -= Marker_ValueChanged;
       _internalMarkers.Remove( marker );
      }
     }
     var newItems = e.NewItems;
     if( newItems != null )
     {
      foreach( Marker marker in newItems )
      {
       marker.ValueChanged += Marker_ValueChanged;
       _internalMarkers.Add( marker );
      }
     }
     // Rebuilds the markers grid so that added markers appear and removed ones disappear.
     UpdateMarkers();
    } 
     /// <summary>
     /// A single marker's value change repositions all markers, because UpdateMarkers always clears
     /// and rebuilds the whole grid.
     /// </summary>
     private void Marker_ValueChanged( object sender, RoutedEventArgs e )
    {
     UpdateMarkers();
    } 
     /// <summary>
     /// Builds a timeline from startValue to endValue for the chosen easing. Linear keeps a
     /// DoubleAnimation with no easing function, so it moves at a constant rate. Any enum value not
     /// listed in the switch returns null, which StartValueAnimation treats as "jump straight to
     /// the value". Being virtual, it lets a subclass return its own timeline.
     /// </summary>
     protected virtual AnimationTimeline CreateValueAnimation( double startValue, double endValue, TimeSpan duration )
    {
     DoubleAnimation animation = new DoubleAnimation( startValue, endValue, duration );
     switch( this.ValueAnimation )
     {
      case ValueAnimationType.BackEase:
       // BackEase and ElasticEase in EaseOut mode overshoot the end value, so ActualValue briefly
       // goes past Value, and the pointer may swing beyond Minimum or Maximum before settling.
       animation.EasingFunction = DefaultBackEaseFunction;
       break;
      case ValueAnimationType.PowerEase:
       animation.EasingFunction = DefaultPowerEaseFunction;
       break;
      case ValueAnimationType.ElasticEase:
       animation.EasingFunction = DefaultElasticEaseFunction;
       break;
      case ValueAnimationType.BounceEase:
       animation.EasingFunction = DefaultBounceEaseFunction;
       break;
      case ValueAnimationType.Linear:
       break;
      default:
       return null;
     }
     return animation;
    }
 
     /// <summary>
     /// Rebuilds the pie slices, treating each PortionSize as a percentage of the total sweep and
     /// laying the slices end to end from StartAngle.
     /// </summary>
     private void UpdatePortions()
    {
     if( _portionsGrid == null )
      return;
 
     // The grid is cleared on each call, so the slices are recreated from the collections on every
     // call.
     _portionsGrid.Children.Clear();
 
     var totalDegrees = this.GetTotalDegrees();
     double startAngle = this.StartAngle;
     // +1 for clockwise and -1 for counter-clockwise; multiplying each slice's sweep by it makes
     // counter-clockwise slices decrease in angle from StartAngle.
     double dir = ( this.SweepDirection == SweepDirection.Clockwise ) ? 1 : -1;
     foreach( var portion in this.BGPortions )
     {
      var pie = new GaugePie();
      pie.SweepDirection = this.SweepDirection;
      pie.StartAngle = startAngle;
      // On a full clockwise circle (totalDegrees 360), sizes 25 and 50 give slices from 0 to 90
      // and from 90 to 270. The remaining 90 degrees stay empty, and sizes summing past 100 run
      // past EndAngle.
      pie.EndAngle = pie.StartAngle + ( portion.PortionSize / 100 ) * totalDegrees * dir;
      startAngle = pie.EndAngle;
      pie.StrokeThickness = 0;
      pie.Fill = new SolidColorBrush( portion.PortionColor );
      // Adding the gauge StrokeThickness to the portion's own margin keeps each slice inside the
      // outer stroke.
      pie.Margin = new Thickness( portion.Margin + this.StrokeThickness );
      _portionsGrid.Children.Add( pie );
     }
     // Border portions restart at StartAngle, so they are laid out independently of the background
     // slices rather than continuing after them.
     startAngle = this.StartAngle;
     foreach (var portion in this.BorderPortions)
     {
      var pie = new GaugePie();
      pie.SweepDirection = this.SweepDirection;
      pie.StartAngle = startAngle;
      pie.EndAngle = pie.StartAngle + (portion.PortionSize / 100) * totalDegrees * dir;
      startAngle = pie.EndAngle;
      pie.StrokeThickness = portion.StrokeThickness;
      pie.Stroke = new SolidColorBrush(portion.PortionColor);
      // With a transparent fill, only the portion-coloured stroke of each border slice is visible.
      pie.Fill = new SolidColorBrush(Colors.Transparent);
      pie.Margin = new Thickness(portion.Margin + this.StrokeThickness);
      pie.IsClosed = false;
      _portionsGrid.Children.Add(pie);
     }
    } 
     /// <summary>
     /// Returns the sweep between StartAngle and EndAngle in the chosen direction, wrapping through
     /// 0 when needed. Clockwise: start 0 and end 360 give 360, and start 300 and end 60 give
     /// 360-300+60 = 120. Counter-clockwise: start 60 and end 300 give 360-300+60 = 120, and start
     /// 300 and end 60 give 240. Equal angles give 0 clockwise but 360 counter-clockwise.
     /// </summary>
     private double GetTotalDegrees()
    {
      if (this.SweepDirection == SweepDirection.Clockwise)
     return this.EndAngle >= this.StartAngle ? this.EndAngle - this.StartAngle :       360 - this.StartAngle + this.EndAngle;
     else
      return this.EndAngle >= this.StartAngle ? 360 - this.EndAngle + this.StartAngle : this.StartAngle - this.EndAngle;
    } 
     /// <summary>
     /// Rebuilds every tick from the current counts, angles, range and size; each tick carries its
     /// own angle, position, label and template.
     /// </summary>
     private void UpdateTicks()
    {
     if( _tickGrid == null )
      return;
 
     double totalDegrees = GetTotalDegrees();
     // With the defaults (360 degrees, 10 majors, range 0–100, middle 2, minor 2): majors every 36
     // degrees and 10 value units apart, middle ticks every 18 degrees, minor ticks every 9
     // degrees.
     double majorStepDegrees = totalDegrees / this.MajorTickCount;
     double majorStepValue = ( this.Maximum - this.Minimum ) / this.MajorTickCount;
     double middleStepDegrees = majorStepDegrees / this.MiddleTickCount;
     double minorStepDegrees = middleStepDegrees / this.MinorTickCount;
     double dir = ( this.SweepDirection == SweepDirection.Clockwise ) ? 1 : -1;
     _tickGrid.Children.Clear();
     // The bound is inclusive, giving MajorTickCount + 1 major ticks, one at each end of the
     // sweep; on a full circle the first and last ticks fall on the same spot.
     for( int majorStep = 0; majorStep <= MajorTickCount; majorStep++ )
     {
      var majorTick = new Tick();
      majorTick.TickType = TickTypeEnum.Major;
      majorTick.IsMarkVisible = IsTickMarkVisible;
      majorTick.IsLabelVisible = IsTickLabelVisible;
      majorTick.MarkTemplate = this.MajorTickMarkTemplate;
      majorTick.Angle = StartAngle + majorStep * majorStepDegrees * dir;
      // Custom labels are split on commas and used as-is, without trimming, so spaces around
      // commas stay part of the label.
      if( !string.IsNullOrEmpty( this.MajorTickCustomLabels ) )
      {
       var customLabels = this.MajorTickCustomLabels.Split( ',' );
       // For example, "Low,Mid,High" with 10 majors labels ticks 0 to 2 and leaves ticks 3 to 10
       // blank.
       majorTick.Label = ( majorStep < customLabels.Count() ) ? customLabels[ majorStep ] : "";
      }
      else
      {
       // Numeric labels are the boxed double Minimum + step × stepValue; step 3 with the defaults
       // gives 30. On an exact 360-degree sweep, the first label is blanked so that it does not
       // overlap the last one, which then shows Maximum at the same spot.
       majorTick.Label = ( ( majorStep == 0 ) && ( totalDegrees == 360 ) ) ? "" : ( object ) ( Minimum + majorStep * majorStepValue );
      }
      // Rotated labels follow the tick's angle; otherwise they stay upright at 0.
      majorTick.LabelAngle = this.IsTickLabelRotated ? majorTick.Angle : 0;
      majorTick.LabelTemplate = this.MajorTickLabelTemplate;
      // The mark and the label are placed at the same angle on different radii, controlled by
      // TickMarkOffset and MajorTickLabelOffset.
      majorTick.MarkPosition = GetPosition( majorTick.Angle, this.TickMarkOffset );
      majorTick.LabelPosition = GetPosition( majorTick.Angle, this.MajorTickLabelOffset );
      _tickGrid.Children.Add( majorTick );
      // Sub-ticks fill only the gaps between majors, so none are generated after the last major
      // tick.
      if( majorStep < MajorTickCount )
      {
       // These minor ticks fill the first middle interval, from the major tick up to the first
       // middle tick. With middle 2 and minor 2, the ticks after a major at 0 are a minor at 9, a
       // middle at 18, then a minor at 27, which is MiddleTickCount × MinorTickCount − 1 = 3 ticks
       // per major gap.
       for( int minorStep = 1; minorStep < MinorTickCount; minorStep++ )
       {
        var minorTick = new Tick();
        minorTick.TickType = TickTypeEnum.Minor;
        minorTick.IsMarkVisible = IsTickMarkVisible;
        minorTick.MarkTemplate = this.MinorTickMarkTemplate;
        minorTick.Angle = majorTick.Angle + minorStep * minorStepDegrees * dir;
        minorTick.MarkPosition = GetPosition( minorTick.Angle, this.TickMarkOffset );
        _tickGrid.Children.Add( minorTick );
       }
 
       // A MiddleTickCount of 1 or less skips this loop; middleStepDegrees then equals the major
       // step, so the loop above spreads the minor ticks across the whole major gap.
       for( int middleStep = 1; middleStep < MiddleTickCount; middleStep++ )
       {
        var middleTick = new Tick();
        middleTick.TickType = TickTypeEnum.Middle;
        middleTick.IsMarkVisible = IsTickMarkVisible;
        middleTick.MarkTemplate = this.MiddleTickMarkTemplate;
        middleTick.Angle = majorTick.Angle + middleStep * middleStepDegrees * dir;
        middleTick.MarkPosition = GetPosition( middleTick.Angle, this.TickMarkOffset );
        _tickGrid.Children.Add( middleTick );
        // Fills the interval after each middle tick with minor ticks measured from that middle
        // tick's angle.
        for( int minorStep = 1; minorStep < MinorTickCount; minorStep++ )
        {
         var minorTick = new Tick();
         minorTick.TickType = TickTypeEnum.Minor;
         minorTick.IsMarkVisible = IsTickMarkVisible;
         minorTick.MarkTemplate = this.MinorTickMarkTemplate;
         minorTick.Angle = middleTick.Angle + minorStep * minorStepDegrees * dir;
         minorTick.MarkPosition = GetPosition( minorTick.Angle, this.TickMarkOffset );
         _tickGrid.Children.Add( minorTick );
        }
       }
      }
     }
    } 
     /// <summary>
     /// Converts a gauge angle into an offset from the control's centre, with 0 degrees at the top
     /// and angles growing clockwise on screen, because of the -90 shift and WPF's downward Y axis.
     /// Width and height use separate radii, so a non-square control puts points on an ellipse. For
     /// example, in a 200×200 control with stroke 1 and offset 0, the radius is 99: angle 0 gives
     /// (0,-99), angle 90 gives (99,0).
     /// </summary>
     private Point GetPosition( double angle, double offset )
    {
     double width = ( this.ActualWidth / 2 ) - this.StrokeThickness + offset;
     double height = ( this.ActualHeight / 2 ) - this.StrokeThickness + offset;
     double angleInRad = ( -90 + angle ) / 180 * Math.PI;
     return new Point( width * Math.Cos( angleInRad ), height * Math.Sin( angleInRad ) );
    } 
     private void UpdatePointer()
    {
     if( _pointer == null )
      return;      if( this.Maximum - this.Minimum == 0 )
      return;
     // The returns above skip the pointer when the part is absent or the range is zero, which
     // would otherwise divide by zero on the next line.
     double dir = ( this.SweepDirection == SweepDirection.Clockwise ) ? 1 : -1;
     // ActualValue as a fraction of the range; with range 0–100 and ActualValue 25 this is 0.25,
     // which on a full clockwise circle gives an angle of 90.
     double currentValue = ( ( this.ActualValue - this.Minimum ) ) / ( this.Maximum - this.Minimum );
     double angle = this.StartAngle + currentValue * GetTotalDegrees() * dir;
     double width = ( this.ActualWidth / 2 ) - this.StrokeThickness;
     double height = ( this.ActualHeight / 2 ) - this.StrokeThickness;
     double angleInRad = angle / 180 * Math.PI;
     // Projects the angle onto the width/height ellipse; Atan2 then yields the direction from the
     // centre to that point. For a square control it gives back the same angle, normalised into
     // (-180, 180], so 270 becomes -90. For a 200-wide, 100-high control, 45 becomes about 63.4,
     // so the pointer aims at the elliptical tick position.
     Point pnt = new Point( width * Math.Sin( angleInRad ), height * Math.Cos( angleInRad ) );
     double radians = Math.Atan2( pnt.X, pnt.Y );
     _pointer.Angle = radians * ( 180 / Math.PI );
    } 
     /// <summary>
     /// Assigns through the Value setter, so the coerce callback runs again, OnValueChanged fires,
     /// and an animation toward the new bound starts. The early return stops the Maximum check once
     /// Minimum has been applied.
     /// </summary>
     private void CoerceValue()
    {
     if (Value < Minimum)
     {
      Value = Minimum;
      return;
     }
     if (Value > Maximum)
     {
      Value = Maximum;
     }
    } 
     /// <summary>
     /// Places each marker element itself, not a copy, into the markers grid. Clearing first
     /// matters because a WPF element can have only one visual parent, and re-adding a marker that
     /// is still a child would fail.
     /// </summary>
     private void UpdateMarkers()
    {
     if( _markersGrid == null )
      return;
 
     _markersGrid.Children.Clear();
 
     double totalDegrees = GetTotalDegrees();
     double valuesDiff = this.Maximum - this.Minimum;
     double dir = ( this.SweepDirection == SweepDirection.Clockwise ) ? 1 : -1;
     foreach( Marker marker in this.Markers )
     {
      // Markers outside the range are skipped entirely, so they stay hidden rather than being
      // pinned to an end of the sweep.
      if( marker.Value < this.Minimum || marker.Value > this.Maximum )
       continue;
      // A zero range would divide by zero, so the fraction falls back to 0, which puts any marker
      // still shown at StartAngle. With range 0–200, a marker at 50 gives 0.25, that is 90 degrees
      // on a full clockwise circle.
      double val = valuesDiff != 0 ? ( marker.Value - this.Minimum ) / valuesDiff : 0;
      marker.Angle = this.StartAngle + totalDegrees * val * dir;
      marker.Position = GetPosition( marker.Angle, this.MarkerOffset );
      // The shared MarkersTemplate is copied onto each marker on every rebuild, replacing any
      // template set on the marker itself.
      marker.ContentTemplate = this.MarkersTemplate;
      _markersGrid.Children.Add( marker );
     }
    } 
     /// <summary>
     /// Animates from the current ActualValue, which may be mid-animation, so a new Value set
     /// during an animation continues smoothly from where the pointer is.
     /// </summary>
     private void StartValueAnimation()
    {
     var animation = CreateValueAnimation( this.ActualValue, this.Value, TimeSpan.FromMilliseconds( DefaultAnimationDuration ) );
     if( animation != null )
      this.BeginAnimation( ActualValueProperty, animation );
     else
     {
      // An active animation keeps overriding a locally set value until it is removed, so the null
      // animation is cleared first; otherwise the direct assignment below would not show.
      this.BeginAnimation( ActualValueProperty, null );
      // Setting ActualValue fires OnActualValueChanged, which moves the pointer immediately.
      this.ActualValue = this.Value;
     }
    }
   }
 } 
