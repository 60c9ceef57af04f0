/*
 * Provides a ListBox with Material Design coloring whose item containers are MaterialListBoxItem
 * objects. Ink-effect and accent properties are shared from MaterialButton through AddOwner, with
 * defaults and callbacks specific to this list. Each ink callback walks Items and calls the
 * matching Update method on entries that are MaterialListBoxItem instances and are selected. A
 * brush change recomputes MaterialForeground and refreshes the foreground of every such entry. A
 * MaterialAccent change feeds that brush path through SetCurrentValue.
 */
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;
using Xceed.Wpf.Toolkit.Core.Utilities;
using Point = System.Windows.Point;
using Xceed.Wpf.Toolkit.Core.UIAutomation;
using System.Windows.Media;
using Xceed.Wpf.Toolkit.MaterialControls;
using System.Windows.Threading;

namespace Xceed.Wpf.Toolkit
{
  /// <summary>
  /// Represents the class of the ListBox that uses the Material Design styling.
  /// </summary>
  public class MaterialListBox : System.Windows.Controls.ListBox, IMaterialBrushes
  {
    #region Constructors

    /// <summary>
    /// Assigns all the static identifiers. Unlike MaterialDropDown, the ink properties here get
    /// change callbacks, so selected items are refreshed when those values change.
    /// </summary>
    static MaterialListBox()
    {
      InkEffectBrushProperty = MaterialButton.InkEffectBrushProperty.AddOwner(
        typeof( MaterialListBox ),
        new UIPropertyMetadata( default( Brush ), OnInkEffectBrushChanged ) );

      // The default ink opacity for this type is 1.0.
      InkEffectOpacityProperty = MaterialButton.InkEffectOpacityProperty.AddOwner(
        typeof( MaterialListBox ),
        new UIPropertyMetadata( 1.0, OnInkEffectOpacityChanged ) );

      IsInkEffectActiveProperty = MaterialButton.IsInkEffectActiveProperty.AddOwner(
        typeof( MaterialListBox ),
        new UIPropertyMetadata( true, OnIsInkEffectActiveChanged ) );

      MaterialAccentProperty = MaterialButton.MaterialAccentProperty.AddOwner(
        typeof( MaterialListBox ),
        new UIPropertyMetadata(
          MaterialControls.DefaultMaterialBrushes.DefaultMaterialAccent,
          OnMaterialAccentChanged ) );

      MaterialAccentBrushProperty = MaterialButton.MaterialAccentBrushProperty.AddOwner(
        typeof( MaterialListBox ),
        new UIPropertyMetadata(
          MaterialControls.DefaultMaterialBrushes.GetMaterialAccentBrush( MaterialControls.DefaultMaterialBrushes.DefaultMaterialAccent ),
          OnMaterialAccentBrushChanged ) );

      // MaterialForeground has no callback. Per-item refreshing happens in
      // OnMaterialAccentBrushChanged instead.
      MaterialForegroundProperty = MaterialButton.MaterialForegroundProperty.AddOwner(
        typeof( MaterialListBox ),
        new UIPropertyMetadata(
          MaterialControls.DefaultMaterialBrushes.GetMaterialForeground( MaterialControls.DefaultMaterialBrushes.DefaultMaterialAccent ) ) );

      // Makes the theme style keyed by MaterialListBox the default, instead of ListBox's style.
      DefaultStyleKeyProperty.OverrideMetadata( typeof( MaterialListBox ), new FrameworkPropertyMetadata( typeof( MaterialListBox ) ) );
    }

    public MaterialListBox()
      : base()
    { }

    #endregion //Constructors

    #region Properties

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

    private static void OnInkEffectBrushChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
    {
      ( d as MaterialListBox ).OnInkEffectBrushChanged( ( Brush )e.OldValue, ( Brush )e.NewValue );
    }

    /// <summary>
    /// Items holds the entries as they were added, not generated containers. Only entries that are
    /// MaterialListBoxItem objects themselves, kept as their own containers by
    /// IsItemItsOwnContainerOverride, are reached. Unselected entries are skipped, and an empty
    /// list does nothing.
    /// </summary>
    protected virtual void OnInkEffectBrushChanged( Brush oldValue, Brush newValue )
    {
      foreach( var item in Items )
      {
        MaterialListBoxItem container = item as MaterialListBoxItem;

        if( container != null )
        {
          if( container.IsSelected )
          {
            container.UpdateEllipseBrush();
          }
        }
      }
    }

    public static readonly DependencyProperty InkEffectOpacityProperty;

    public double InkEffectOpacity
    {
      get
      {
        return ( double )this.GetValue( InkEffectOpacityProperty );
      }
      set
      {
        this.SetValue( InkEffectOpacityProperty, value );
      }
    }

    private static void OnInkEffectOpacityChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
    {
      ( d as MaterialListBox ).OnInkEffectOpacityChanged( ( double )e.OldValue, ( double )e.NewValue );
    }

    /// <summary>
    /// Walks Items the same way as the brush callback, but asks each selected item to refresh its
    /// ellipse opacity.
    /// </summary>
    protected virtual void OnInkEffectOpacityChanged( double oldValue, double newValue )
    {
      foreach( var item in Items )
      {
        MaterialListBoxItem container = item as MaterialListBoxItem;

        if( container != null )
        {
          if( container.IsSelected )
          {
            container.UpdateEllipseOpacity();
          }
        }
      }
    }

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

    private static void OnIsInkEffectActiveChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
    {
      ( d as MaterialListBox ).OnIsInkEffectActiveChanged( ( bool )e.OldValue, ( bool )e.NewValue );
    }

    /// <summary>
    /// Walks Items the same way again, telling each selected MaterialListBoxItem entry to refresh
    /// its ink-effect state.
    /// </summary>
    protected virtual void OnIsInkEffectActiveChanged( bool oldValue, bool newValue )
    {
      foreach( var item in Items )
      {
        MaterialListBoxItem container = item as MaterialListBoxItem;

        if( container != null )
        {
          if( container.IsSelected )
          {
            container.UpdateIsInkEffectActive();
          }
        }
      }
    }

    /// <summary>
    /// Wraps each data item that isn't already a MaterialListBoxItem in a new MaterialListBoxItem,
    /// so every row gets the material container.
    /// </summary>
    protected override DependencyObject GetContainerForItemOverride()
    {
      return new MaterialListBoxItem();
    }

    /// <summary>
    /// Returns true only for MaterialListBoxItem. Any other object, including a plain ListBoxItem,
    /// is wrapped by GetContainerForItemOverride.
    /// </summary>
    protected override bool IsItemItsOwnContainerOverride( object item )
    {
      return ( item is MaterialListBoxItem );
    }
    #endregion

    /// <summary>
    /// Supplies the toolkit's own ListBoxAutomationPeer rather than the framework one, with this
    /// control as its owner.
    /// </summary>
    protected override AutomationPeer OnCreateAutomationPeer()
    {
      return new Xceed.Wpf.Toolkit.Core.UIAutomation.ListBoxAutomationPeer( this );
    }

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

    private static void OnMaterialAccentChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
    {
      ( d as MaterialListBox ).OnMaterialAccentChanged( ( MaterialAccentEnum )e.OldValue, ( MaterialAccentEnum )e.NewValue );
    }

    /// <summary>
    /// Sets the brush for the new accent without replacing a binding. That set runs
    /// OnMaterialAccentBrushChanged, so one accent change updates the brush, the foreground and the
    /// items.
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
      ( d as MaterialListBox ).OnMaterialAccentBrushChanged( ( Brush )e.OldValue, ( Brush )e.NewValue );
    }

    /// <summary>
    /// Updates the list's own foreground first. It then calls UpdateForeground(0) on every
    /// MaterialListBoxItem entry in Items, selected or not, whereas the ink callbacks touch only
    /// selected entries.
    /// </summary>
    protected virtual void OnMaterialAccentBrushChanged( Brush oldValue, Brush newValue )
    {
      this.SetCurrentValue( MaterialForegroundProperty, MaterialControls.DefaultMaterialBrushes.GetMaterialForeground( newValue ) );

      foreach( var item in Items )
      {
        MaterialListBoxItem container = item as MaterialListBoxItem;

        if( container != null )
        {
          container.UpdateForeground( 0 );
        }
      }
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
  }
}
