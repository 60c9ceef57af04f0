/*
 * Provides a tooltip with Material Design coloring. It carries only the three accent properties
 * shared from MaterialButton. A MaterialAccent change sets MaterialAccentBrush to that accent's
 * default brush, and a brush change sets MaterialForeground to the foreground derived from the
 * brush. Both steps use SetCurrentValue, so bindings and style values stay in place.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Xceed.Wpf.Toolkit.MaterialControls;

namespace Xceed.Wpf.Toolkit
{
  public class MaterialToolTip : System.Windows.Controls.ToolTip, IMaterialBrushes
  {
    #region Constructors

    /// <summary>
    /// Assigns the three static identifiers, which have no initializers. The brush and foreground
    /// defaults both come from DefaultMaterialAccent, so all three start out matching.
    /// </summary>
    static MaterialToolTip()
    {
      MaterialAccentProperty = MaterialButton.MaterialAccentProperty.AddOwner(
        typeof( MaterialToolTip ),
        new UIPropertyMetadata(
          MaterialControls.DefaultMaterialBrushes.DefaultMaterialAccent,
          OnMaterialAccentChanged ) );

      MaterialAccentBrushProperty = MaterialButton.MaterialAccentBrushProperty.AddOwner(
        typeof( MaterialToolTip ),
        new UIPropertyMetadata(
          MaterialControls.DefaultMaterialBrushes.GetMaterialAccentBrush( MaterialControls.DefaultMaterialBrushes.DefaultMaterialAccent ),
          OnMaterialAccentBrushChanged ) );

      // MaterialForeground has no callback and ends the cascade.
      MaterialForegroundProperty = MaterialButton.MaterialForegroundProperty.AddOwner(
        typeof( MaterialToolTip ),
        new UIPropertyMetadata(
          MaterialControls.DefaultMaterialBrushes.GetMaterialForeground( MaterialControls.DefaultMaterialBrushes.DefaultMaterialAccent ) ) );

      // Makes the theme style keyed by MaterialToolTip the default, instead of the base ToolTip
      // style.
      DefaultStyleKeyProperty.OverrideMetadata( typeof( MaterialToolTip ), new FrameworkPropertyMetadata( typeof( MaterialToolTip ) ) );
    }

    public MaterialToolTip()
      : base()
    { }

    #endregion //Constructors

    #region Properties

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
    /// Forwards the static metadata callback to the overridable instance method.
    /// </summary>
    private static void OnMaterialAccentChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
    {
      ( d as MaterialToolTip ).OnMaterialAccentChanged( ( MaterialAccentEnum )e.OldValue, ( MaterialAccentEnum )e.NewValue );
    }

    /// <summary>
    /// Switching MaterialAccent computes that accent's default brush. Writing it runs
    /// OnMaterialAccentBrushChanged, which then recomputes the foreground.
    /// </summary>
    protected virtual void OnMaterialAccentChanged( MaterialAccentEnum oldValue, MaterialAccentEnum newValue )
    {
      this.SetCurrentValue( MaterialAccentBrushProperty, MaterialControls.DefaultMaterialBrushes.GetMaterialAccentBrush( newValue ) );
    }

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
      ( d as MaterialToolTip ).OnMaterialAccentBrushChanged( ( Brush )e.OldValue, ( Brush )e.NewValue );
    }

    /// <summary>
    /// Works from the brush, not the enum, so a brush set directly still gets a matching
    /// foreground.
    /// </summary>
    protected virtual void OnMaterialAccentBrushChanged( Brush oldValue, Brush newValue )
    {
      this.SetCurrentValue( MaterialForegroundProperty, MaterialControls.DefaultMaterialBrushes.GetMaterialForeground( newValue ) );
    }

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

    #endregion //Properties
  }
}
