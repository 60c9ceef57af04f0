/*
 * Adds a material ink ripple and an animated foreground color to a list box item when its
 * selection changes. On selection, the template ellipse PART_Ellipse grows from the pointer
 * position until it covers the item, and it fades out on deselection. The foreground color
 * animates between the brush captured at first use and MaterialForeground. The ripple's on/off
 * state, brush, opacity and the selected foreground are each read from the item's own property
 * first, then from the parent MaterialListBox, then from a fallback. Changes to the ink properties
 * are applied at once only while the item is selected, and changing either accent property throws.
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
  [TemplatePart( Name = PART_Ellipse, Type = typeof( Ellipse ) )]
  public class MaterialListBoxItem : ListBoxItem, IMaterialBrushes
  {
    #region Constants

    private const string PART_Ellipse = "PART_Ellipse";
    /// <summary>
    /// The ripple, the fade-out and the foreground transition all last this long; the opening
    /// fade-in takes half of it.
    /// </summary>
    private const double EllipseDurationInMS = 500.0;

    #endregion

    #region Private Fields

    /// <summary>
    /// Stays null when the template has no such part, and then every ellipse method does nothing.
    /// </summary>
    private Ellipse _ellipse;
    /// <summary>
    /// Captured from Foreground the first time UpdateForeground runs and never refreshed. It is the
    /// color the item returns to when unselected.
    /// </summary>
    private Brush _defaultForeground;

    #endregion

    #region InkEffectBrush Property

    /// <summary>
    /// Shares the MaterialButton property. The default of null means the parent list's brush is
    /// used.
    /// </summary>
    public static readonly DependencyProperty InkEffectBrushProperty = MaterialButton.InkEffectBrushProperty.AddOwner(
      typeof( MaterialListBoxItem ),
      new UIPropertyMetadata( null, OnInkEffectBrushChanged ) );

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

    private static void OnInkEffectBrushChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
    {
      ( d as MaterialListBoxItem ).OnInkEffectBrushChanged( ( Brush )e.OldValue, ( Brush )e.NewValue );
    }

    /// <summary>
    /// Only a selected item shows the ellipse, so the new brush is applied immediately only then;
    /// otherwise the next ripple picks it up.
    /// </summary>
    protected virtual void OnInkEffectBrushChanged( Brush oldValue, Brush newValue )
    {
      if( IsSelected )
        UpdateEllipseBrush();
    }

    #endregion

    #region InkEffectOpacity Property

    /// <summary>
    /// Null falls back to the parent list's InkEffectOpacity, and to 0.5 when there is no
    /// MaterialListBox parent.
    /// </summary>
    public static readonly DependencyProperty InkEffectOpacityProperty = DependencyProperty.Register( "InkEffectOpacity",
                                                                                                      typeof( double? ),
                                                                                                      typeof( MaterialListBoxItem ),
                                                                                                      new UIPropertyMetadata( null, OnInkEffectOpacityChanged ) );

    public double? InkEffectOpacity
    {
      get
      {
        return ( double? )GetValue( InkEffectOpacityProperty );
      }
      set
      {
        SetValue( InkEffectOpacityProperty, value );
      }
    }

    private static void OnInkEffectOpacityChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
    {
      ( d as MaterialListBoxItem ).OnInkEffectOpacityChanged( ( double? )e.OldValue, ( double? )e.NewValue );
    }

    protected virtual void OnInkEffectOpacityChanged( double? oldValue, double? newValue )
    {
      if( IsSelected )
        UpdateEllipseOpacity();
    }

    #endregion

    #region IsInkEffectActive Property

    /// <summary>
    /// Tri-state: null defers to the parent list, and with no MaterialListBox parent it counts as
    /// false.
    /// </summary>
    public static readonly DependencyProperty IsInkEffectActiveProperty = DependencyProperty.Register( "IsInkEffectActive",
                                                                                                       typeof( bool? ),
                                                                                                       typeof( MaterialListBoxItem ),
                                                                                                       new UIPropertyMetadata( null, OnIsInkEffectActiveChanged ) );

    public bool? IsInkEffectActive
    {
      get
      {
        return ( bool? )GetValue( IsInkEffectActiveProperty );
      }
      set
      {
        SetValue( IsInkEffectActiveProperty, value );
      }
    }

    private static void OnIsInkEffectActiveChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
    {
      ( d as MaterialListBoxItem ).OnIsInkEffectActiveChanged( ( bool? )e.OldValue, ( bool? )e.NewValue );
    }

    /// <summary>
    /// When toggled on for a selected item, the ellipse appears fully grown at once; when toggled
    /// off, it fades out.
    /// </summary>
    protected virtual void OnIsInkEffectActiveChanged( bool? oldValue, bool? newValue )
    {
      if( IsSelected )
        UpdateIsInkEffectActive();
    }

    #endregion

    static MaterialListBoxItem()
    {
      DefaultStyleKeyProperty.OverrideMetadata( typeof( MaterialListBoxItem ), new FrameworkPropertyMetadata( typeof( MaterialListBoxItem ) ) );
    }

    public MaterialListBoxItem()
    {
      // Lets an item that was selected before it loaded show its ripple.
      this.Loaded += MaterialListBoxItem_Loaded;
    }

    public override void OnApplyTemplate()
    {
      base.OnApplyTemplate();
      _ellipse = Template.FindName( PART_Ellipse, this ) as Ellipse;

      // A duration of 0 snaps the foreground to the current selection state as soon as the
      // template is applied.
      UpdateForeground( 0 );
    }

    protected override void OnSelected( RoutedEventArgs e )
    {
      base.OnSelected( e );
      // The ripple starts before the foreground transition, and both use the full duration.
      if( GetIsInkEffectActive() )
        StartEllipseAnimation( EllipseDurationInMS );

      UpdateForeground( EllipseDurationInMS );
    }

    protected override void OnUnselected( RoutedEventArgs e )
    {
      base.OnUnselected( e );
      if( GetIsInkEffectActive() )
        RemoveEllipseAnimation();

      UpdateForeground( EllipseDurationInMS );
    }

    internal void UpdateIsInkEffectActive()
    {
      if( GetIsInkEffectActive() )
        StartEllipseAnimation( 0 );
      else
        RemoveEllipseAnimation();
    }

    internal void UpdateEllipseBrush()
    {
      if( _ellipse != null )
      {
        _ellipse.Fill = GetInkEffectBrush();
      }
    }

    internal void UpdateEllipseOpacity()
    {
      if( _ellipse != null )
      {
        // Only a To value is given, with zero duration. A storyboard is used because the ripple
        // storyboard holds the ellipse's Opacity, and animated values override local ones.
        DoubleAnimation oa = new DoubleAnimation( GetInkEffectOpacity(), TimeSpan.FromMilliseconds( 0 ) );
        Storyboard.SetTarget( oa, _ellipse );
        Storyboard.SetTargetProperty( oa, new PropertyPath( Ellipse.OpacityProperty ) );
        var storyboard = new Storyboard();
        storyboard.Children.Add( oa );
        storyboard.Begin( this );
      }
    }

    internal void UpdateForeground( double animationDuration )
    {
      if( _defaultForeground == null )
        _defaultForeground = Foreground;

      // If the item is selected and no MaterialForeground is found, the value is null, which takes
      // the else branch and is set as is.
      var materialForeground = IsSelected ? GetMaterialForeground() : _defaultForeground;
      if( materialForeground is SolidColorBrush && Foreground is SolidColorBrush )
      {
        // Gives this item its own brush of the current color, so the animation changes only this
        // item's Foreground and not a brush it may share.
        Foreground = new SolidColorBrush( ( ( SolidColorBrush )Foreground ).Color );
        SolidColorBrush mn = materialForeground as SolidColorBrush;
        var storyboard = new Storyboard();
        ColorAnimation ca = new ColorAnimation( ( ( SolidColorBrush )Foreground ).Color, mn.Color, TimeSpan.FromMilliseconds( animationDuration ) );
        Storyboard.SetTarget( ca, this );
        // (0) and (1) index the array: first Foreground, then that brush's Color.
        Storyboard.SetTargetProperty( ca, new PropertyPath( "(0).(1)", new object[] { Control.ForegroundProperty, SolidColorBrush.ColorProperty } ) );
        storyboard.Children.Add( ca );
        storyboard.Begin( this );
      }
      else
      {
        // SetCurrentValue changes the value without replacing bindings or style setters on
        // Foreground.
        SetCurrentValue( Control.ForegroundProperty, materialForeground );
      }
    }

    /// <summary>
    /// Durations here come from the parameter, not from the constant with the same name.
    /// </summary>
    private void StartEllipseAnimation( double EllipseDurationInMS )
    {
      if( _ellipse != null )
      {
        // Taken relative to this item. For calls from Loaded or a toggle, it is wherever the mouse
        // currently is.
        Point pointerPosition = Mouse.GetPosition( this );
        _ellipse.Fill = GetInkEffectBrush();
        // Example for a 200x40 item: the circle grows from 40 to 280. Left goes from pointer.X-20
        // to 100-140 = -40, and top from pointer.Y-20 to 20-140 = -120, so it ends centered and
        // covering the item.
        double biggerSize = Math.Max( this.ActualWidth, this.ActualHeight );
        double initWidth = biggerSize * 0.2;
        double finalWidth = biggerSize * 1.4;

        var storyboard = new Storyboard();

        // Opacity reaches its target in half the time the size and position take. With a duration
        // of 0, every value jumps to its end.
        DoubleAnimation oa = new DoubleAnimation( 0.0, GetInkEffectOpacity(), TimeSpan.FromMilliseconds( EllipseDurationInMS / 2 ) );
        oa.EasingFunction = new PowerEase()
        {
          Power = 2.0,
          EasingMode = EasingMode.EaseOut
        };
        Storyboard.SetTarget( oa, _ellipse );
        Storyboard.SetTargetProperty( oa, new PropertyPath( Ellipse.OpacityProperty ) );
        storyboard.Children.Add( oa );

        DoubleAnimation wda = new DoubleAnimation( initWidth, finalWidth, TimeSpan.FromMilliseconds( EllipseDurationInMS ) );
        wda.EasingFunction = new PowerEase()
        {
          Power = 2.0,
          EasingMode = EasingMode.EaseOut
        };
        Storyboard.SetTarget( wda, _ellipse );
        Storyboard.SetTargetProperty( wda, new PropertyPath( Ellipse.WidthProperty ) );
        storyboard.Children.Add( wda );

        DoubleAnimation hda = new DoubleAnimation( initWidth, finalWidth, TimeSpan.FromMilliseconds( EllipseDurationInMS ) );
        hda.EasingFunction = new PowerEase()
        {
          Power = 2.0,
          EasingMode = EasingMode.EaseOut
        };
        Storyboard.SetTarget( hda, _ellipse );
        Storyboard.SetTargetProperty( hda, new PropertyPath( Ellipse.HeightProperty ) );
        storyboard.Children.Add( hda );

        DoubleAnimation lda = new DoubleAnimation( ( pointerPosition.X - ( initWidth / 2 ) ), ( this.ActualWidth / 2 - ( finalWidth / 2 ) ), TimeSpan.FromMilliseconds( EllipseDurationInMS ) );
        lda.EasingFunction = new PowerEase()
        {
          Power = 2.0,
          EasingMode = EasingMode.EaseOut
        };
        Storyboard.SetTarget( lda, _ellipse );
        // Canvas.Left and Canvas.Top move the ellipse only when the template puts it inside a
        // Canvas.
        Storyboard.SetTargetProperty( lda, new PropertyPath( Canvas.LeftProperty ) );
        storyboard.Children.Add( lda );

        DoubleAnimation tda = new DoubleAnimation( ( pointerPosition.Y - ( initWidth / 2 ) ), ( this.ActualHeight / 2 - ( finalWidth / 2 ) ), TimeSpan.FromMilliseconds( EllipseDurationInMS ) );
        tda.EasingFunction = new PowerEase()
        {
          Power = 2.0,
          EasingMode = EasingMode.EaseOut
        };
        Storyboard.SetTarget( tda, _ellipse );
        Storyboard.SetTargetProperty( tda, new PropertyPath( Canvas.TopProperty ) );
        storyboard.Children.Add( tda );

        storyboard.Begin( this );
      }
    }

    private void RemoveEllipseAnimation()
    {
      // Skips a fade that has nothing to hide. This always uses the full constant duration, even
      // when called from a toggle.
      if( _ellipse != null && _ellipse.Opacity > 0.0 )
      {
        var storyboard = new Storyboard();

        // With no From value, the fade starts at the ellipse's current animated opacity.
        DoubleAnimation oa = new DoubleAnimation( 0.0, TimeSpan.FromMilliseconds( EllipseDurationInMS ) );
        Storyboard.SetTarget( oa, _ellipse );
        Storyboard.SetTargetProperty( oa, new PropertyPath( Ellipse.OpacityProperty ) );
        storyboard.Children.Add( oa );

        storyboard.Begin( this );
      }
    }

    private bool GetIsInkEffectActive()
    {
      if( IsInkEffectActive != null )
        return IsInkEffectActive.Value;

      var parentMaterialList = GetParentMaterialListBox();
      return parentMaterialList != null ? parentMaterialList.IsInkEffectActive : false;
    }

    private Brush GetInkEffectBrush()
    {
      if( this.InkEffectBrush != null )
        return this.InkEffectBrush;

      var parentMaterialList = GetParentMaterialListBox();
      if( parentMaterialList != null )
        return parentMaterialList.InkEffectBrush;

      return null;
    }

    private double GetInkEffectOpacity()
    {
      if( InkEffectOpacity != null )
        return InkEffectOpacity.Value;

      var parentMaterialList = GetParentMaterialListBox();
      if( parentMaterialList != null )
        return parentMaterialList.InkEffectOpacity;

      // Used only when neither the item nor a parent MaterialListBox supplies a value.
      return 0.5;
    }

    private Brush GetMaterialForeground()
    {
      if( this.MaterialForeground != null )
        return this.MaterialForeground;

      var parentMaterialList = GetParentMaterialListBox();
      if( parentMaterialList != null )
        return parentMaterialList.MaterialForeground;

      return null;
    }

    private MaterialListBox GetParentMaterialListBox()
    {
      // Null when the owning ItemsControl is not a MaterialListBox or the item is not yet in one.
      return ItemsControl.ItemsControlFromItemContainer( this ) as MaterialListBox;
    }

    private void MaterialListBoxItem_Loaded( object sender, RoutedEventArgs e )
    {
      if( IsSelected && GetIsInkEffectActive() )
        StartEllipseAnimation( 0 );
    }

    #region MaterialAccent Property

    /// <summary>
    /// The default is DefaultMaterialAccent. The callback runs only when the value actually
    /// changes, and then it throws.
    /// </summary>
    public static readonly DependencyProperty MaterialAccentProperty = MaterialButton.MaterialAccentProperty.AddOwner(
      typeof( MaterialListBoxItem ),
      new UIPropertyMetadata( DefaultMaterialBrushes.DefaultMaterialAccent, OnMaterialAccentChanged ) );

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

    private static void OnMaterialAccentChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
    {
      ( d as MaterialListBoxItem ).OnMaterialAccentChanged( ( MaterialAccentEnum )e.OldValue, ( MaterialAccentEnum )e.NewValue );
    }

    protected virtual void OnMaterialAccentChanged( MaterialAccentEnum oldValue, MaterialAccentEnum newValue )
    {
      throw new InvalidOperationException( "MaterialAccent property is not used in MaterialListBoxItem. Use InkEffectBrush property instead." );
    }

    #endregion

    #region MaterialAccentBrush Property

    /// <summary>
    /// The default is null; setting any other brush throws through the callback.
    /// </summary>
    public static readonly DependencyProperty MaterialAccentBrushProperty = MaterialButton.MaterialAccentBrushProperty.AddOwner(
      typeof( MaterialListBoxItem ),
      new UIPropertyMetadata( null, OnMaterialAccentBrushChanged ) );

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
      ( d as MaterialListBoxItem ).OnMaterialAccentBrushChanged( ( Brush )e.OldValue, ( Brush )e.NewValue );
    }

    protected virtual void OnMaterialAccentBrushChanged( Brush oldValue, Brush newValue )
    {
      throw new InvalidOperationException( "MaterialAccent property is not used in MaterialListBoxItem. Use InkEffectBrush property instead." );
    }

    #endregion

    #region MaterialForeground Property

    /// <summary>
    /// The change callback is empty, so a new value shows only at the next selection change or
    /// template application.
    /// </summary>
    public static readonly DependencyProperty MaterialForegroundProperty = MaterialButton.MaterialForegroundProperty.AddOwner(
      typeof( MaterialListBoxItem ),
      new UIPropertyMetadata( null, OnMaterialForegroundChanged ) );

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

    private static void OnMaterialForegroundChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
    {
      ( d as MaterialListBoxItem ).OnMaterialForegroundChanged( ( Brush )e.OldValue, ( Brush )e.NewValue );
    }

    protected virtual void OnMaterialForegroundChanged( Brush oldValue, Brush newValue )
    {
    }

    #endregion
  }
}
