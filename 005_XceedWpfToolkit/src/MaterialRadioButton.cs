/*
 * Radio button that adds a check-mark brush and the same accent chain used by
 * MaterialProgressBarBase. Setting MaterialAccent puts a brush from DefaultMaterialBrushes into
 * MaterialAccentBrush, which in turn derives MaterialForeground. Both steps use SetCurrentValue,
 * so local values and bindings are preserved. The accent properties are shared with MaterialButton
 * through AddOwner.
 */
namespace Xceed.Wpf.Toolkit
{
  using System.Windows;
  using System.Windows.Controls;
  using System.Windows.Media;
  using Xceed.Wpf.Toolkit.MaterialControls;

  public class MaterialRadioButton : RadioButton, IMaterialBrushes
  {
    #region Constructors

    static MaterialRadioButton()
    {
      // Points the default style key at this type, so the theme style defined for
      // MaterialRadioButton is applied instead of RadioButton's.
      FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata( typeof( MaterialRadioButton ), new FrameworkPropertyMetadata( typeof( MaterialRadioButton ) ) );
    }

    public MaterialRadioButton()
    {
    }

    #endregion //Constructors

    #region Dependency Properties

    #region CheckMarkBrush

    /// <summary>
    /// This wrapper reads and writes the CheckMarkBrushProperty registered below.
    /// </summary>
    public Brush CheckMarkBrush
    {
      get
      {
        return ( Brush )GetValue( CheckMarkBrushProperty );
      }
      set
      {
        SetValue( CheckMarkBrushProperty, value );
      }
    }

    /// <summary>
    /// Registered only on this type, with a null default and no change callback.
    /// </summary>
    public static readonly DependencyProperty CheckMarkBrushProperty = DependencyProperty.Register( "CheckMarkBrush", typeof( Brush ), typeof( MaterialRadioButton ), new UIPropertyMetadata( null ) );

    #endregion CheckMarkBrush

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
    /// Shares MaterialButton's accent property, with DefaultMaterialAccent as the default.
    /// </summary>
    public static readonly DependencyProperty MaterialAccentProperty = MaterialButton.MaterialAccentProperty.AddOwner( typeof( MaterialRadioButton )
    , new UIPropertyMetadata( DefaultMaterialBrushes.DefaultMaterialAccent, OnMaterialAccentChanged ) );

    private static void OnMaterialAccentChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
    {
      ( d as MaterialRadioButton ).OnMaterialAccentChanged( ( MaterialAccentEnum )e.OldValue, ( MaterialAccentEnum )e.NewValue );
    }

    /// <summary>
    /// SetCurrentValue updates the effective brush without replacing a local value or binding. The
    /// brush change then cascades to the foreground.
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
    /// The default accent brush is computed once, from the default accent, when the type
    /// initializes.
    /// </summary>
    public static readonly DependencyProperty MaterialAccentBrushProperty = MaterialButton.MaterialAccentBrushProperty.AddOwner( typeof( MaterialRadioButton )
    , new UIPropertyMetadata( DefaultMaterialBrushes.GetMaterialAccentBrush( DefaultMaterialBrushes.DefaultMaterialAccent ), OnMaterialAccentBrushChanged ) );

    private static void OnMaterialAccentBrushChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
    {
      ( d as MaterialRadioButton ).OnMaterialAccentBrushChanged( ( Brush )e.OldValue, ( Brush )e.NewValue );
    }

    /// <summary>
    /// Derives the foreground from the new accent brush.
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
    /// End of the chain; with no change callback, setting this directly changes no other property.
    /// </summary>
    public static readonly DependencyProperty MaterialForegroundProperty = MaterialButton.MaterialForegroundProperty.AddOwner( typeof( MaterialRadioButton )
    , new UIPropertyMetadata( DefaultMaterialBrushes.GetMaterialForeground( DefaultMaterialBrushes.DefaultMaterialAccent ) ) );

    #endregion MaterialForeground

    #endregion DependencyProperties
  }
}
