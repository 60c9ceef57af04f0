/*
 * Provides a drop-down button with Material Design coloring. It keeps DropDownButton's behavior
 * and adds ink-effect, fade-animation and accent dependency properties. Most of these reuse
 * MaterialButton's property identifiers through AddOwner, each with a default for this type.
 * Colors flow one way: a MaterialAccent change writes a matching MaterialAccentBrush, and that
 * change writes a matching MaterialForeground, both through SetCurrentValue. When the template is
 * applied, a button named PART_ButtonContent is looked up and its Click handler sets IsOpen to
 * true.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Xceed.Wpf.Toolkit.MaterialControls;

namespace Xceed.Wpf.Toolkit
{
  /// <summary>
  /// Declares the named template part that OnApplyTemplate looks up. A template may leave it out;
  /// the control then skips the click wiring.
  /// </summary>
  [TemplatePart( Name = PART_ButtonContent, Type = typeof( Button ) )]
  public class MaterialDropDown : DropDownButton, IMaterialBrushes
  {
    #region Members

    /// <summary>
    /// Holds the button found by OnApplyTemplate. It is null when the current template has no part
    /// with that name, or when that part isn't a Button.
    /// </summary>
    private Button _buttonContent;

    private const string PART_ButtonContent = "PART_ButtonContent";

    #endregion Members

    #region Constructors

    /// <summary>
    /// Runs once before the type is first used and assigns every static readonly identifier, since
    /// none of those fields has an initializer. AddOwner shares MaterialButton's property, so one
    /// identifier serves both controls. The metadata passed here sets this type's own default and
    /// callbacks.
    /// </summary>
    static MaterialDropDown()
    {
      InkEffectBrushProperty = MaterialButton.InkEffectBrushProperty.AddOwner(
        typeof( MaterialDropDown ),
        new UIPropertyMetadata() );

      // The default opacity here is 0.25. MaterialListBox registers 1.0 for the same shared
      // property.
      InkEffectOpacityProperty = MaterialButton.InkEffectOpacityProperty.AddOwner(
        typeof( MaterialDropDown ),
        new UIPropertyMetadata( 0.25d ) );

      IsInkEffectActiveProperty = MaterialButton.IsInkEffectActiveProperty.AddOwner(
        typeof( MaterialDropDown ),
        new UIPropertyMetadata( true ) );

      // This property is newly registered rather than shared from MaterialButton, so it belongs
      // only to this type and its subclasses.
      IsUsingFadeAnimationProperty = DependencyProperty.Register(
        "IsUsingFadeAnimation",
        typeof( bool ),
        typeof( MaterialDropDown ),
        new UIPropertyMetadata( true ) );

      // The accent default and the brush default below both come from DefaultMaterialAccent. A
      // fresh control therefore starts with matching values without any callback running.
      MaterialAccentProperty = MaterialButton.MaterialAccentProperty.AddOwner(
        typeof( MaterialDropDown ),
        new UIPropertyMetadata(
          MaterialControls.DefaultMaterialBrushes.DefaultMaterialAccent,
          OnMaterialAccentChanged ) );

      MaterialAccentBrushProperty = MaterialButton.MaterialAccentBrushProperty.AddOwner(
        typeof( MaterialDropDown ),
        new UIPropertyMetadata(
          MaterialControls.DefaultMaterialBrushes.GetMaterialAccentBrush( MaterialControls.DefaultMaterialBrushes.DefaultMaterialAccent ),
          OnMaterialAccentBrushChanged ) );

      // There is no change callback here, so this property ends the accent cascade. Setting
      // MaterialForeground directly changes nothing else.
      MaterialForegroundProperty = MaterialButton.MaterialForegroundProperty.AddOwner(
        typeof( MaterialDropDown ),
        new UIPropertyMetadata(
          MaterialControls.DefaultMaterialBrushes.GetMaterialForeground( MaterialControls.DefaultMaterialBrushes.DefaultMaterialAccent ) ) );

      // Points the default style lookup at this type, so the theme style keyed by MaterialDropDown
      // applies instead of DropDownButton's.
      DefaultStyleKeyProperty.OverrideMetadata( typeof( MaterialDropDown ), new FrameworkPropertyMetadata( typeof( MaterialDropDown ) ) );
    }

    public MaterialDropDown()
      : base()
    { }

    #endregion Constructors

    #region Properties

    #region Brushes

    #region InkEffectBrush *

    /// <summary>
    /// Identifies the <see cref="InkEffectBrushProperty"/> dependency property.
    /// </summary>
    public static readonly DependencyProperty InkEffectBrushProperty;

    public Brush InkEffectBrush
    {
      get
      {
        return ( Brush )this.GetValue( InkEffectBrushProperty );
      }
      set
      {
        this.SetValue( InkEffectBrushProperty, value );
      }
    }
    #endregion InkEffectBrush *

    #endregion Brushes

    #region Doubles

    #region InkEffectOpacity *

    /// <summary>
    /// Identifies the <see cref="InkEffectOpacityProperty"/> dependency property.
    /// </summary>
    public static readonly DependencyProperty InkEffectOpacityProperty;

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
    #endregion InkEffectOpacity *

    #endregion Doubles

    #region Booleans

    #region IsInkEffectActive *

    /// <summary>
    /// Identifies the <see cref="IsInkEffectActiveProperty"/> dependency property.
    /// </summary>
    public static readonly DependencyProperty IsInkEffectActiveProperty;

    public bool IsInkEffectActive
    {
      get
      {
        return ( bool )this.GetValue( IsInkEffectActiveProperty );
      }

      set
      {
        this.SetValue( IsInkEffectActiveProperty, value );
      }
    }
    #endregion IsInkEffectActive *

    #region IsUsingFadeAnimationProperty

    /// <summary>
    /// Identifies the <see cref="IsUsingFadeAnimationProperty"/> dependency property.
    /// </summary>
    public static readonly DependencyProperty IsUsingFadeAnimationProperty;

    public bool IsUsingFadeAnimation
    {
      get
      {
        return ( bool )this.GetValue( IsUsingFadeAnimationProperty );
      }
      set
      {
        this.SetValue( IsUsingFadeAnimationProperty, value );
      }
    }
    #endregion IsUsingFadeAnimation

    #endregion Booleans

    #region Enumerators

    /// <summary>
    /// Gets or sets a value indicating how the color of a control element should be rendered.
    /// </summary>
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
    /// Identifies the <see cref="MaterialAccent"/> dependency property.
    /// </summary>
    public static readonly DependencyProperty MaterialAccentProperty;

    /// <summary>
    /// The static callback required by the metadata forwards to the virtual instance method, so
    /// subclasses can override the reaction.
    /// </summary>
    private static void OnMaterialAccentChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
    {
      ( d as MaterialDropDown ).OnMaterialAccentChanged( ( MaterialAccentEnum )e.OldValue, ( MaterialAccentEnum )e.NewValue );
    }

    /// <summary>
    /// Replaces the accent brush with the default brush for the new accent, which in turn runs
    /// OnMaterialAccentBrushChanged. SetCurrentValue leaves any binding or style setter on
    /// MaterialAccentBrush in place instead of overwriting it with a local value.
    /// </summary>
    protected virtual void OnMaterialAccentChanged( MaterialAccentEnum oldValue, MaterialAccentEnum newValue )
    {
      this.SetCurrentValue( MaterialAccentBrushProperty, MaterialControls.DefaultMaterialBrushes.GetMaterialAccentBrush( newValue ) );
    }

    #endregion Enumerators

    #region Brushes

    #region MaterialAccentBrush

    /// <summary>
    /// Gets or sets the brush for <see cref="MaterialAccent"/>.
    /// </summary>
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
    /// Identifies the <see cref="MaterialAccentBrush"/> dependency property.
    /// </summary>
    public static readonly DependencyProperty MaterialAccentBrushProperty;

    private static void OnMaterialAccentBrushChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
    {
      ( d as MaterialDropDown ).OnMaterialAccentBrushChanged( ( Brush )e.OldValue, ( Brush )e.NewValue );
    }

    /// <summary>
    /// Derives the foreground from the brush itself, not from the accent enum. A custom brush set
    /// directly therefore also gets a computed foreground.
    /// </summary>
    protected virtual void OnMaterialAccentBrushChanged( Brush oldValue, Brush newValue )
    {
      this.SetCurrentValue( MaterialForegroundProperty, MaterialControls.DefaultMaterialBrushes.GetMaterialForeground( newValue ) );
    }
    #endregion MaterialAccentBrush

    #region MaterialForeground

    /// <summary>
    /// Gets or sets the brush for <see cref="MaterialForeground"/>.
    /// </summary>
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
    /// Identifies the <see cref="MaterialForeground"/> dependency property.
    /// </summary>
    public static readonly DependencyProperty MaterialForegroundProperty;

    #endregion MaterialForeground

    #endregion Brushes

    #region Methods

    /// <summary>
    /// Runs the base template setup before looking up this type's own part in the newly applied
    /// template.
    /// </summary>
    public override void OnApplyTemplate()
    {
      base.OnApplyTemplate();

      _buttonContent = Template.FindName( PART_ButtonContent, this ) as Button;

      // A missing or differently typed part leaves the control without this click handling, and no
      // exception is thrown.
      if( _buttonContent != null )
      {
        _buttonContent.Click += ButtonContent_Click;
      }
    }

    /// <summary>
    /// Sets the inherited IsOpen to true and never back to false, so a second click on this part
    /// leaves IsOpen true.
    /// </summary>
    private void ButtonContent_Click( object sender, RoutedEventArgs e )
    {
      IsOpen = true;
    }

    #endregion Methods

    #endregion Properties
  }
}
