/*
 * Provides a toggle button that opens a sliding menu in a MaterialHamburgerToast while checked and
 * tears it down when the toast finishes hiding. Checking the button, or loading it already
 * checked, calls CreateToast, which builds a new toast from MenuOwner, CanResizeMenu, MenuLocation
 * and MenuContent. CreateToast binds the toast's IsOpen two-way to IsChecked, so either side can
 * close the other. The toast is also sized to the owner's height for side menus or its width for
 * top and bottom menus. The _toast field is the only shared state; RemoveToast detaches everything
 * and nulls it. A chain of callbacks keeps MaterialAccent, MaterialAccentBrush and
 * MaterialForeground consistent.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Media;
using Xceed.Wpf.Toolkit.Core.UIAutomation;
using Xceed.Wpf.Toolkit.MaterialControls;

namespace Xceed.Wpf.Toolkit
{
  public class MaterialHamburger : ToggleButton, IMaterialBrushes
  {
    /// <summary>
    /// Toast currently showing the menu, or null when none exists; CreateToast replaces it and
    /// RemoveToast clears it.
    /// </summary>
    MaterialToast _toast;

    static MaterialHamburger()
    {
      // Points the default style lookup at this type so the control picks up its own theme
      // template rather than the ToggleButton one.
      DefaultStyleKeyProperty.OverrideMetadata( typeof( MaterialHamburger ), new FrameworkPropertyMetadata( typeof( MaterialHamburger ) ) );
    }

    public MaterialHamburger()
    {
      // OnChecked skips toast creation before the control is loaded, so a button checked in markup
      // only opens its menu from this handler.
      Loaded += MaterialHamburger_Loaded;
    }

    #region CanResizeMenu

    /// <summary>
    /// Read only when a toast is built and passed to its constructor, so changing it while the menu
    /// is open takes effect on the next opening.
    /// </summary>
    public static readonly DependencyProperty CanResizeMenuProperty = DependencyProperty.Register( "CanResizeMenu"
                                                                                                 , typeof( bool )
                                                                                                 , typeof( MaterialHamburger )
                                                                                                 , new UIPropertyMetadata( false ) );

    public bool CanResizeMenu
    {
      get { return ( bool )GetValue( CanResizeMenuProperty ); }
      set { SetValue( CanResizeMenuProperty, value ); }
    }

    #endregion //CanResizeMenu

    #region CheckedContent

    public static readonly DependencyProperty CheckedContentProperty = DependencyProperty.Register( "CheckedContent"
                                                                                                  , typeof( object )
                                                                                                  , typeof( MaterialHamburger )
                                                                                                  , new UIPropertyMetadata( null ) );

    public object CheckedContent
    {
      get
      {
        return GetValue( CheckedContentProperty );
      }
      set
      {
        SetValue( CheckedContentProperty, value );
      }
    }

    #endregion //CheckedContent

    #region MenuContent

    /// <summary>
    /// Becomes the toast's Content; when it is a MaterialHamburgerMenu, CreateToast also copies
    /// MenuLocation into it so the menu can orient its close button and item animation.
    /// </summary>
    public static readonly DependencyProperty MenuContentProperty = DependencyProperty.Register( "MenuContent"
                                                                                               , typeof( object )
                                                                                               , typeof( MaterialHamburger )
                                                                                               , new UIPropertyMetadata( null ) );

    public object MenuContent
    {
      get
      {
        return GetValue( MenuContentProperty );
      }
      set
      {
        SetValue( MenuContentProperty, value );
      }
    }

    #endregion //MenuContent

    #region MenuLocation

    /// <summary>
    /// Decides both the toast's screen corner and sliding direction and which owner dimension the
    /// toast is stretched to; default Left.
    /// </summary>
    public static readonly DependencyProperty MenuLocationProperty = DependencyProperty.Register( "MenuLocation"
                                                                                                 , typeof( HamburgerLocation ) 
                                                                                                 , typeof( MaterialHamburger )
                                                                                                 , new UIPropertyMetadata( HamburgerLocation.Left ) );

    public HamburgerLocation MenuLocation
    {
      get { return ( HamburgerLocation )GetValue( MenuLocationProperty ); }
      set { SetValue( MenuLocationProperty, value ); }
    }

    #endregion //MenuLocation

    #region MenuOwner

    /// <summary>
    /// Passed to each new toast's constructor; the toast's owner is later read back through
    /// GetOwner to size the menu.
    /// </summary>
    public static readonly DependencyProperty MenuOwnerProperty = DependencyProperty.Register( "MenuOwner"
                                                                                             , typeof( FrameworkElement )
                                                                                             , typeof( MaterialHamburger )
                                                                                             , new UIPropertyMetadata( null ) );

    public FrameworkElement MenuOwner
    {
      get { return ( FrameworkElement )GetValue( MenuOwnerProperty ); }
      set { SetValue( MenuOwnerProperty, value ); }
    }

    #endregion //MenuOwner

    #region UncheckedContent

    public static readonly DependencyProperty UncheckedContentProperty = DependencyProperty.Register( "UncheckedContent"
                                                                                                    , typeof( object )
                                                                                                    , typeof( MaterialHamburger )
                                                                                                    , new UIPropertyMetadata( null ) );

    public object UncheckedContent
    {
      get
      {
        return GetValue( UncheckedContentProperty );
      }
      set
      {
        SetValue( UncheckedContentProperty, value );
      }
    }

    #endregion //UncheckedContent


    protected override void OnChecked( RoutedEventArgs e )
    {
      base.OnChecked( e );

      // Without a loaded visual tree there is no owner size to bind to, so creation is deferred to
      // the Loaded handler in that case.
      if( IsLoaded )
        CreateToast();
    }

    protected override System.Windows.Automation.Peers.AutomationPeer OnCreateAutomationPeer()
    {
      // Exposes the hamburger to UI Automation as a plain button.
      return new ButtonAutomationPeer( this );
    }

    private void CreateToast()
    {
      // A previous toast still present is detached first, so only one toast at a time holds the
      // IsChecked binding and the HideCompleted handler.
      if( _toast != null )
        RemoveToast();

      _toast = new MaterialHamburgerToast( MenuOwner, CanResizeMenu );
      _toast.Background = Background;

      // Left maps to TopLeft and Right to TopRight, sliding in the default direction; Top uses
      // TopLeft and Bottom uses BottomLeft, both sliding vertically. A value outside these four
      // leaves the toast's own location defaults.
      switch( MenuLocation )
      {
        case HamburgerLocation.Left:
          _toast.Location = MaterialToastLocationEnum.TopLeft;
          break;
        case HamburgerLocation.Right:
          _toast.Location = MaterialToastLocationEnum.TopRight;
          break;
        case HamburgerLocation.Top:
          _toast.Location = MaterialToastLocationEnum.TopLeft;
          _toast.SlidingDirection = Orientation.Vertical;
          break;
        case HamburgerLocation.Bottom:
          _toast.Location = MaterialToastLocationEnum.BottomLeft;
          _toast.SlidingDirection = Orientation.Vertical;
          break;
      }

      // The content is assigned before the location is pushed into a hamburger menu, but both
      // happen before the toast is opened through the IsOpen binding below.
      _toast.Content = MenuContent;
      MaterialHamburgerMenu hamburgerMenu = MenuContent as MaterialHamburgerMenu;
      if( hamburgerMenu != null )
        hamburgerMenu.MenuLocation = MenuLocation;

      // When the toast finishes hiding, RemoveToast releases it, so a closed menu does not keep
      // its content or bindings alive.
      _toast.HideCompleted += Toast_HideCompleted;

      // Two-way binding: unchecking the button closes the toast, and the toast closing itself
      // writes false back into IsChecked, unchecking the button.
      Binding isOpenBinding = new Binding( "IsChecked" )
      {
        Source = this,
        Mode = BindingMode.TwoWay
      };
      _toast.SetBinding( MaterialToast.IsOpenProperty, isOpenBinding );

      // Side menus take the full height of the owner and top or bottom menus its full width. When
      // the owner is a Window, its Content element is used instead, so the size follows the client
      // area rather than the window including its frame.
      if( MenuLocation == HamburgerLocation.Left
          || MenuLocation == HamburgerLocation.Right )
      {
        Binding heightBinding = new Binding( "ActualHeight" )
        {
          Source = _toast.GetOwner() is Window ? ( ( Window )_toast.GetOwner() ).Content : _toast.GetOwner()
        };
        _toast.SetBinding( HeightProperty, heightBinding );
      }
      else
      {
        Binding widthBinding = new Binding( "ActualWidth" )
        {
          Source = _toast.GetOwner() is Window ? ( ( Window )_toast.GetOwner() ).Content : _toast.GetOwner()
        };
        _toast.SetBinding( WidthProperty, widthBinding );
      }
    }

    private void RemoveToast()
    {
      // Clearing Content detaches MenuContent from the old toast; a WPF element can have only one
      // logical parent, so this lets the same content be placed in the next toast.
      _toast.Content = null;
      _toast.HideCompleted -= Toast_HideCompleted;
      // Removing the IsOpen binding stops the discarded toast from writing back into IsChecked;
      // the size bindings are cleared regardless of which one was set, since clearing an unset
      // binding does nothing.
      BindingOperations.ClearBinding( _toast, MaterialToast.IsOpenProperty );
      BindingOperations.ClearBinding( _toast, HeightProperty );
      BindingOperations.ClearBinding( _toast, WidthProperty );
      _toast = null;
    }

    /// <summary>
    /// Runs after the hide animation ends, which is the normal path by which a toast is discarded
    /// after the button is unchecked.
    /// </summary>
    private void Toast_HideCompleted( object sender, RoutedEventArgs e )
    {
      RemoveToast();
    }

    private void MaterialHamburger_Loaded( object sender, RoutedEventArgs e )
    {
      // IsChecked is nullable for three-state buttons; null and false both leave the menu closed,
      // and only true opens it here.
      if( IsChecked.HasValue )
      {
        if( IsChecked.Value )
          CreateToast();
      }
    }

    #region Material Accent, MaterialForeground

    #region MaterialAccent

    /// <summary>
    /// Shares the MaterialButton property identity through AddOwner, so the value can be set or
    /// styled the same way as on MaterialButton; its change callback drives the brush chain below.
    /// </summary>
    public static readonly DependencyProperty MaterialAccentProperty = MaterialButton.MaterialAccentProperty.AddOwner( typeof( MaterialHamburger )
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
      ( d as MaterialHamburger ).OnMaterialAccentChanged( ( MaterialAccentEnum )e.OldValue, ( MaterialAccentEnum )e.NewValue );
    }

    protected virtual void OnMaterialAccentChanged( MaterialAccentEnum oldValue, MaterialAccentEnum newValue )
    {
      // Maps the accent enum to its palette brush. SetCurrentValue changes the effective value
      // without replacing a binding or style setter on MaterialAccentBrush; the brush change then
      // triggers the foreground update.
      SetCurrentValue( MaterialAccentBrushProperty, DefaultMaterialBrushes.GetMaterialAccentBrush( newValue ) );
    }

    #endregion //MaterialAccent

    #region MaterialAccentBrush

    /// <summary>
    /// The default is the brush of the default accent, so a control left at defaults already has
    /// consistent accent and foreground values without any callback running.
    /// </summary>
    public static readonly DependencyProperty MaterialAccentBrushProperty = MaterialButton.MaterialAccentBrushProperty.AddOwner( typeof( MaterialHamburger )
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
      ( d as MaterialHamburger ).OnMaterialAccentBrushChanged( ( Brush )e.OldValue, ( Brush )e.NewValue );
    }

    protected virtual void OnMaterialAccentBrushChanged( Brush oldValue, Brush newValue )
    {
      // Derives a foreground that contrasts with the new accent brush; setting MaterialAccentBrush
      // directly recomputes it as well, overriding any foreground set earlier.
      SetCurrentValue( MaterialForegroundProperty, DefaultMaterialBrushes.GetMaterialForeground( newValue ) );
    }

    #endregion //MaterialAccentBrush

    #region MaterialForeground

    /// <summary>
    /// Also recomputed by OnMaterialAccentBrushChanged, so a value set here lasts only until the
    /// accent or accent brush changes.
    /// </summary>
    public static readonly DependencyProperty MaterialForegroundProperty = MaterialButton.MaterialForegroundProperty.AddOwner( typeof( MaterialHamburger )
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
