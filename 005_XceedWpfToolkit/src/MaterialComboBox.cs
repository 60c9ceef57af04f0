/*
 * Adds a combo box whose ink and accent settings reuse MaterialButton's dependency properties,
 * with defaults and change callbacks of its own. A change to an ink setting is pushed only to the
 * selected, generated item container. The item containers call the internal helpers so that only
 * one item is focusable and shows ink while a ripple runs. Setting MaterialAccent sets
 * MaterialAccentBrush, and that sets MaterialForeground.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Xceed.Wpf.Toolkit.MaterialControls;

namespace Xceed.Wpf.Toolkit
{
  /// <summary>
  /// A combo box whose items are MaterialComboBoxItems: the selected item plays an ink ripple. The
  /// ink settings here are the items' fallbacks, and only one item ripples at a time.
  /// </summary>
  public class MaterialComboBox : ComboBox, IMaterialBrushes
  {
    #region Constructors

    /// <summary>
    /// AddOwner shares the MaterialButton property identifiers, so styles and bindings written for
    /// either control work on both. The three ink properties share one callback.
    /// </summary>
    static MaterialComboBox()
    {
      InkEffectBrushProperty = MaterialButton.InkEffectBrushProperty.AddOwner(
        typeof( MaterialComboBox ),
        new UIPropertyMetadata( default( Brush ), OnInkEffectSettingChanged ) );

      InkEffectOpacityProperty = MaterialButton.InkEffectOpacityProperty.AddOwner(
        typeof( MaterialComboBox ),
        new UIPropertyMetadata( 0.25d, OnInkEffectSettingChanged ) );

      IsInkEffectActiveProperty = MaterialButton.IsInkEffectActiveProperty.AddOwner(
        typeof( MaterialComboBox ),
        new UIPropertyMetadata( true, OnInkEffectSettingChanged ) );

      // The default accent brush is computed from the default accent, so the three accent defaults
      // already agree before any callback runs.
      MaterialAccentProperty = MaterialButton.MaterialAccentProperty.AddOwner(
        typeof( MaterialComboBox ),
        new UIPropertyMetadata( DefaultMaterialBrushes.DefaultMaterialAccent, OnMaterialAccentChanged ) );

      MaterialAccentBrushProperty = MaterialButton.MaterialAccentBrushProperty.AddOwner(
        typeof( MaterialComboBox ),
        new UIPropertyMetadata( DefaultMaterialBrushes.GetMaterialAccentBrush( DefaultMaterialBrushes.DefaultMaterialAccent ), OnMaterialAccentBrushChanged ) );

      MaterialForegroundProperty = MaterialButton.MaterialForegroundProperty.AddOwner(
        typeof( MaterialComboBox ),
        new UIPropertyMetadata( DefaultMaterialBrushes.GetMaterialForeground( DefaultMaterialBrushes.DefaultMaterialAccent ) ) );

      // Without this override, the control would take the plain ComboBox style instead of the
      // theme style keyed by this type.
      DefaultStyleKeyProperty.OverrideMetadata( typeof( MaterialComboBox ), new FrameworkPropertyMetadata( typeof( MaterialComboBox ) ) );
    }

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

    /// <summary>
    /// The selected item shows the changed ink setting at once; the others use it on their next
    /// ripple.
    /// </summary>
    private static void OnInkEffectSettingChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
    {
      // Unselected items are skipped; they take the new setting when they next ripple.
      var comboBox = ( MaterialComboBox )d;
      foreach( MaterialComboBoxItem item in comboBox.GetItemContainers() )
      {
        if( !item.IsSelected )
          continue;

        // Only the three ink properties register this callback, so the final else branch handles
        // InkEffectOpacity.
        if( e.Property == IsInkEffectActiveProperty )
        {
          item.UpdateIsInkEffectActive();
        }
        else if( e.Property == InkEffectBrushProperty )
        {
          item.UpdateEllipseBrush();
        }
        else
        {
          item.UpdateEllipseOpacity();
        }
      }
    }

    #endregion

    #region Internal Methods

    /// <summary>
    /// Looks only at generated containers, so an empty list or one never opened returns false.
    /// </summary>
    internal bool IsAnyComboBoxItemAnimating()
    {
      foreach( MaterialComboBoxItem item in this.GetItemContainers() )
      {
        if( item.IsAnimating() )
          return true;
      }
      return false;
    }

    /// <summary>
    /// Sets Focusable on every item but the given one (so keys cannot move the selection while it
    /// ripples).
    /// </summary>
    internal void SetOtherItemsFocusable( bool isFocusable, MaterialComboBoxItem exceptItem )
    {
      // Only generated containers are touched; an item whose container is generated later keeps
      // its default Focusable.
      foreach( MaterialComboBoxItem item in this.GetItemContainers() )
      {
        if( item != exceptItem )
        {
          item.Focusable = isFocusable;
        }
      }
    }

    /// <summary>
    /// Fades the ink of every item but the given one, so only one item shows it.
    /// </summary>
    internal void RemoveEllipseOnOtherItems( MaterialComboBoxItem exceptItem )
    {
      foreach( MaterialComboBoxItem item in this.GetItemContainers() )
      {
        if( item != exceptItem )
        {
          item.RemoveEllipse();
        }
      }
    }

    #endregion

    #region Base Class Overrides

    /// <summary>
    /// Any item that is not already a MaterialComboBoxItem is wrapped in a new one, so every
    /// generated container is a MaterialComboBoxItem.
    /// </summary>
    protected override DependencyObject GetContainerForItemOverride()
    {
      return new MaterialComboBoxItem();
    }

    protected override bool IsItemItsOwnContainerOverride( object item )
    {
      return ( item is MaterialComboBoxItem );
    }

    #endregion

    /// <summary>
    /// Yields the generated container of each item in index order. ContainerFromIndex gives null
    /// for an item with no container yet, such as before the drop-down first opens, and that item
    /// is skipped.
    /// </summary>
    private IEnumerable<MaterialComboBoxItem> GetItemContainers()
    {
      for( int i = 0; i < this.Items.Count; i++ )
      {
        var item = this.ItemContainerGenerator.ContainerFromIndex( i ) as MaterialComboBoxItem;
        if( item != null )
          yield return item;
      }
    }

    #region IMaterialBrushes Members

    public static readonly DependencyProperty MaterialAccentProperty;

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
      // SetCurrentValue changes the effective brush while leaving the property's value source (a
      // binding, for instance) in place. Changing the accent therefore also replaces a brush that
      // was set before.
      d.SetCurrentValue( MaterialAccentBrushProperty, DefaultMaterialBrushes.GetMaterialAccentBrush( ( MaterialAccentEnum )e.NewValue ) );
    }

    public static readonly DependencyProperty MaterialAccentBrushProperty;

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
      // The foreground follows the new brush. A brush that is not a SolidColorBrush gives the
      // white foreground.
      d.SetCurrentValue( MaterialForegroundProperty, DefaultMaterialBrushes.GetMaterialForeground( ( Brush )e.NewValue ) );
    }

    public static readonly DependencyProperty MaterialForegroundProperty;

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
