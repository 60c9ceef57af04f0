/*
 * Displays a list of menu items, wrapping any item that is not already a MaterialHamburgerMenuItem
 * in one, and plays a staggered entry animation when the menu is loaded. Its MenuLocation is
 * settable only inside the assembly and is pushed in by MaterialHamburger when the menu is placed
 * in a toast. On Loaded the menu first places the close button on the side facing away from the
 * menu's edge, unless CloseButtonLocation was given a value, then asks each generated item
 * container to slide and fade in, using the item's index as the stagger. The accent, accent brush
 * and foreground properties form the same callback chain used by MaterialHamburger.
 */
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Media;
using Xceed.Wpf.Toolkit.Core.UIAutomation;
using Xceed.Wpf.Toolkit.MaterialControls;
using Xceed.Wpf.Toolkit.Primitives;

namespace Xceed.Wpf.Toolkit
{
  public class MaterialHamburgerMenu : ItemsControl, IMaterialBrushes
  {
    static MaterialHamburgerMenu()
    {
      // Makes the control look up its own default style instead of the plain ItemsControl one.
      DefaultStyleKeyProperty.OverrideMetadata( typeof( MaterialHamburgerMenu ), new FrameworkPropertyMetadata( typeof( MaterialHamburgerMenu ) ) );
    }

    public MaterialHamburgerMenu()
    {
      // All layout-dependent work waits for Loaded, because the animation needs the menu's
      // ActualWidth and ActualHeight and the MenuLocation assigned by the hamburger.
      Loaded += MaterialHamburgerMenu_Loaded;
    }

    #region CloseButtonLocation

    /// <summary>
    /// Default Right, but the Loaded handler replaces the default with the side opposite the menu;
    /// an explicit value from markup, a style or a binding is left alone.
    /// </summary>
    public static readonly DependencyProperty CloseButtonLocationProperty = DependencyProperty.Register( "CloseButtonLocation"
                                                                                                        , typeof( Location )
                                                                                                        , typeof( MaterialHamburgerMenu )
                                                                                                        , new UIPropertyMetadata( Location.Right ) );

    public Location CloseButtonLocation
    {
      get { return ( Location )GetValue( CloseButtonLocationProperty ); }
      set { SetValue( CloseButtonLocationProperty, value ); }
    }

    #endregion //CloseButtonLocation

    #region CloseButtonStyle

    /// <summary>
    /// Style intended for the close button in the menu's template; null leaves that button with its
    /// default look.
    /// </summary>
    public static readonly DependencyProperty CloseButtonStyleProperty = DependencyProperty.Register( "CloseButtonStyle"
                                                                                                   , typeof( Style )
                                                                                                   , typeof( MaterialHamburgerMenu )
                                                                                                   , new UIPropertyMetadata( null ) );

    public Style CloseButtonStyle
    {
      get { return ( Style )GetValue( CloseButtonStyleProperty ); }
      set { SetValue( CloseButtonStyleProperty, value ); }
    }

    #endregion //CloseButtonStyle

    #region Header

    public static readonly DependencyProperty HeaderProperty = DependencyProperty.Register( "Header"
                                                                                          , typeof( object )
                                                                                          , typeof( MaterialHamburgerMenu )
                                                                                          , new UIPropertyMetadata( null ) );

    public object Header
    {
      get { return GetValue( HeaderProperty ); }
      set { SetValue( HeaderProperty, value ); }
    }

    #endregion //Header

    #region HeaderTemplate

    public static readonly DependencyProperty HeaderTemplateProperty = DependencyProperty.Register( "HeaderTemplate"
                                                                                                  , typeof( DataTemplate )
                                                                                                  , typeof( MaterialHamburgerMenu )
                                                                                                  , new UIPropertyMetadata( null ) );

    public DataTemplate HeaderTemplate
    {
      get { return ( DataTemplate )GetValue( HeaderTemplateProperty ); }
      set { SetValue( HeaderTemplateProperty, value ); }
    }

    #endregion //HeaderTemplate

    #region IsAnimatingItems

    /// <summary>
    /// When false, StartAnimateItems does nothing and the items appear without sliding or fading.
    /// </summary>
    public static readonly DependencyProperty IsAnimatingItemsProperty = DependencyProperty.Register( "IsAnimatingItems"
                                                                                                     , typeof( bool )
                                                                                                     , typeof( MaterialHamburgerMenu )
                                                                                                     , new UIPropertyMetadata( true ) );

    public bool IsAnimatingItems
    {
      get { return ( bool )GetValue( IsAnimatingItemsProperty ); }
      set { SetValue( IsAnimatingItemsProperty, value ); }
    }

    #endregion //IsAnimatingItems

    #region MenuLocation

    /// <summary>
    /// Internal setter: outside code can read it but only code in this assembly, such as
    /// MaterialHamburger.CreateToast, assigns it; default Left.
    /// </summary>
    public static readonly DependencyProperty MenuLocationProperty = DependencyProperty.Register( "MenuLocation"
                                                                                               , typeof( HamburgerLocation )
                                                                                               , typeof( MaterialHamburgerMenu )
                                                                                               , new UIPropertyMetadata( HamburgerLocation.Left ) );

    public HamburgerLocation MenuLocation
    {
      get { return ( HamburgerLocation )GetValue( MenuLocationProperty ); }
      internal set { SetValue( MenuLocationProperty, value ); }
    }

    #endregion //MenuLocation


    protected override bool IsItemItsOwnContainerOverride( object item )
    {
      // Items that are already MaterialHamburgerMenuItem instances are used directly as their own
      // container, so they are not wrapped a second time.
      return item is MaterialHamburgerMenuItem;
    }

    protected override DependencyObject GetContainerForItemOverride()
    {
      // Every other item, such as plain content or a Separator, is wrapped in a new
      // MaterialHamburgerMenuItem, which is what makes it animatable.
      return new MaterialHamburgerMenuItem();
    }

    protected override AutomationPeer OnCreateAutomationPeer()
    {
      // Exposes the menu to UI Automation through the toolkit's generic peer.
      return new GenericAutomationPeer( this );
    }

    private void StartAnimateItems( HamburgerLocation menuLocation )
    {
      if( IsAnimatingItems )
      {
        // ContainerFromIndex returns null for items whose containers have not been generated yet,
        // and those items are simply skipped. The loop index is passed as the delay, so item 0
        // starts first and each later item starts one step after the previous one.
        for( int i = 0; i < Items.Count; i++ )
        {
          MaterialHamburgerMenuItem menuItem = ItemContainerGenerator.ContainerFromIndex( i ) as MaterialHamburgerMenuItem;
          if( menuItem != null )
            menuItem.Animate( menuLocation, ActualWidth, ActualHeight, i );
        }
      }
    }

    private void MaterialHamburgerMenu_Loaded( object sender, RoutedEventArgs e )
    {
      // BaseValueSource.Default means the property still holds only its metadata default, with no
      // local value, style setter, template value or binding supplying it.
      ValueSource valueSource = DependencyPropertyHelper.GetValueSource( this, CloseButtonLocationProperty );
      if( valueSource.BaseValueSource == BaseValueSource.Default )
      {
        // Example: MenuLocation Right puts the close button on the Left; Left, Top and Bottom all
        // put it on the Right. SetCurrentValue keeps the value source as Default, so a later
        // explicit assignment still overrides it.
        Location newValue = ( MenuLocation == HamburgerLocation.Right ? Location.Left : Location.Right );
        SetCurrentValue( CloseButtonLocationProperty, newValue );
      }


      // Runs after the close-button placement so both happen in the same Loaded pass, using the
      // sizes the menu has at that moment.
      StartAnimateItems( MenuLocation );
    }

    #region Material Accent, MaterialForeground

    #region MaterialAccent

    /// <summary>
    /// Same property identity as MaterialButton.MaterialAccentProperty; changing it feeds the
    /// accent-brush and foreground updates below.
    /// </summary>
    public static readonly DependencyProperty MaterialAccentProperty = MaterialButton.MaterialAccentProperty.AddOwner( typeof( MaterialHamburgerMenu )
                                                                                                                     , new UIPropertyMetadata( DefaultMaterialBrushes.DefaultMaterialAccent, OnMaterialAccentChanged ) );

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
      ( d as MaterialHamburgerMenu ).OnMaterialAccentChanged( ( MaterialAccentEnum )e.OldValue, ( MaterialAccentEnum )e.NewValue );
    }

    protected virtual void OnMaterialAccentChanged( MaterialAccentEnum oldValue, MaterialAccentEnum newValue )
    {
      // Looks up the palette brush for the accent and sets it with SetCurrentValue, so a binding
      // or style setter on the brush property is not removed.
      SetCurrentValue( MaterialAccentBrushProperty, DefaultMaterialBrushes.GetMaterialAccentBrush( newValue ) );
    }

    #endregion //MaterialAccent

    #region MaterialAccentBrush

    /// <summary>
    /// Defaults to the brush of the default accent, so the defaults agree with what the callback
    /// chain would compute.
    /// </summary>
    public static readonly DependencyProperty MaterialAccentBrushProperty = MaterialButton.MaterialAccentBrushProperty.AddOwner( typeof( MaterialHamburgerMenu )
                                                                                                                                , new UIPropertyMetadata( DefaultMaterialBrushes.GetMaterialAccentBrush( DefaultMaterialBrushes.DefaultMaterialAccent ), OnMaterialAccentBrushChanged ) );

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
      ( d as MaterialHamburgerMenu ).OnMaterialAccentBrushChanged( ( Brush )e.OldValue, ( Brush )e.NewValue );
    }

    protected virtual void OnMaterialAccentBrushChanged( Brush oldValue, Brush newValue )
    {
      // Each accent brush change, from the enum chain or set directly, recomputes the contrasting
      // foreground.
      SetCurrentValue( MaterialForegroundProperty, DefaultMaterialBrushes.GetMaterialForeground( newValue ) );
    }

    #endregion //MaterialAccentBrush

    #region MaterialForeground

    public static readonly DependencyProperty MaterialForegroundProperty = MaterialButton.MaterialForegroundProperty.AddOwner( typeof( MaterialHamburgerMenu )
                                                                                                                              , new UIPropertyMetadata( DefaultMaterialBrushes.GetMaterialForeground( DefaultMaterialBrushes.DefaultMaterialAccent ) ) );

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

    #endregion //MaterialForeground

    #endregion //Material Accent, MaterialForeground
  }
}
