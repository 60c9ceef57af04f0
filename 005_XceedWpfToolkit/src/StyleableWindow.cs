/*
 * Provides a WPF window whose chrome (title bar, buttons, border and resize thumbs) comes from a
 * WindowControl in its template, while the native WindowStyle and ResizeMode stay fixed at None
 * and NoResize through coercion. After OnApplyTemplate finds PART_WindowControl, each header,
 * icon, button and resize-thumb event from that control is re-raised as a routed event from this
 * window. If no listener marks the new event handled, the window carries out the default action
 * itself: drag, maximize, minimize, close, system menu or resize. Once the native handle exists, a
 * message hook fits the maximized size to the work area of the nearest monitor. The system menu is
 * shown through user32 calls, and a flag shared with the icon-click handler stops it from
 * reopening while it is up.
 */
namespace Xceed.Wpf.Toolkit
{
  using System;
  using System.IO;
  using System.Runtime.InteropServices;
  using System.Security;
  using System.Windows;
  using System.Windows.Automation.Peers;
  using System.Windows.Controls.Primitives;
  using System.Windows.Input;
  using System.Windows.Interop;
  using System.Windows.Media;
  using Xceed.Wpf.Toolkit;
  using Xceed.Wpf.Toolkit.Primitives;
  using Xceed.Wpf.Toolkit.Core;
  using Xceed.Wpf.Toolkit.Core.Utilities;
  using Xceed.Wpf.Toolkit.Core.UIAutomation;

  /// <summary>
  /// The template must contain a WindowControl with this name to supply the chrome; without it, the
  /// template's header and button events never reach this window.
  /// </summary>
  [TemplatePart( Name = PART_WindowControl, Type = typeof( WindowControl ) )]
  public class StyleableWindow : Window
  {

    #region Members

    private const string PART_WindowControl = "PART_WindowControl";
    /// <summary>
    /// Set by OnApplyTemplate and null until then, or when the template has no such part; the drag
    /// and system-menu paths check it before use.
    /// </summary>
    private WindowControl _windowControl;

    /// <summary>
    /// Win32 message, flag and menu-item identifiers used by ShowSystemMenu, SetDimensions and
    /// NativeMaximize; the names give the role of each value.
    /// </summary>
    private const int SystemCommand = 0x0112;
    private const int SystemMenuReturnCommand = 0x0100;
    private const int SystemRightButton = 0x0002;
    private const int SystemMenuItem_Enabled = 0x0000;
    private const int SystemMenuItem_Disabled = 0x0001;
    private const int SystemMenuItem_Size = 0xF000;
    private const int SystemMenuItem_Move = 0xF010;
    private const int SystemMenuItem_Restore = 0xF120;
    private const int SystemMenuItem_Maximize = 0xF030;
    private const int SystemGetMinMaxInfo = 0x0024;
    private const int NearestMonitor = 0x00000002;
    /// <summary>
    /// True from just before the system menu opens until a dispatcher callback queued after it
    /// closes; while it is set, OnHeaderIconClicked ignores icon clicks.
    /// </summary>
    private bool _isSystemMenuActive;

    /// <summary>
    /// Most of these identifiers are shared with WindowControl through AddOwner in the static
    /// constructor; the rest are registered on this class.
    /// </summary>
    public static readonly DependencyProperty CloseButtonStyleProperty;
    public static readonly DependencyProperty CloseButtonVisibilityProperty;
    public static readonly DependencyProperty MaximizeButtonStyleProperty;
    public static readonly DependencyProperty MinimizeButtonStyleProperty;
    public static readonly DependencyProperty ResizeModeOverrideProperty;
    public static readonly DependencyProperty RestoreButtonStyleProperty;
    public static readonly DependencyProperty TitleAlignmentProperty;
    public static readonly DependencyProperty TitleForegroundProperty;
    public static readonly DependencyProperty TitleShadowBrushProperty;
    public static readonly DependencyProperty TitleFontSizeProperty;
    public static readonly DependencyProperty WindowBackgroundProperty;
    public static readonly DependencyProperty WindowBorderBrushProperty;
    public static readonly DependencyProperty WindowOpacityProperty;
    public static readonly DependencyProperty WindowBorderThicknessProperty;
    public static readonly DependencyProperty WindowInactiveBackgroundProperty;
    public static readonly DependencyProperty WindowStyleOverrideProperty;
    public static readonly DependencyProperty WindowThicknessProperty;
    public static readonly RoutedEvent HeaderMouseLeftButtonClickedEvent;
    public static readonly RoutedEvent HeaderMouseLeftButtonDoubleClickedEvent;
    public static readonly RoutedEvent HeaderMouseRightButtonClickedEvent;
    public static readonly RoutedEvent HeaderIconClickedEvent;
    public static readonly RoutedEvent HeaderIconDoubleClickedEvent;
    public static readonly RoutedEvent CloseButtonClickedEvent;
    public static readonly RoutedEvent MaximizeButtonClickedEvent;
    public static readonly RoutedEvent MinimizeButtonClickedEvent;
    public static readonly RoutedEvent WindowResizeThumbDragEvent;

    #endregion //Members

    #region Constructors

    /// <summary>
    /// Registers or borrows every property and routed event, selects the default style by key, and
    /// installs coercion so that the inherited WindowStyle and ResizeMode only accept None and
    /// NoResize.
    /// </summary>
    static StyleableWindow()
    {
      CloseButtonStyleProperty = WindowControl.CloseButtonStyleProperty.AddOwner( typeof( StyleableWindow ) );
      CloseButtonVisibilityProperty = WindowControl.CloseButtonVisibilityProperty.AddOwner( typeof( StyleableWindow ) );
      MaximizeButtonStyleProperty = WindowControl.MaximizeButtonStyleProperty.AddOwner( typeof( StyleableWindow ) );
      MinimizeButtonStyleProperty = WindowControl.MinimizeButtonStyleProperty.AddOwner( typeof( StyleableWindow ) );
      // ResizeModeOverride defaults to CanResize, which lets MaximizeNormal toggle the window
      // state out of the box.
      ResizeModeOverrideProperty = DependencyProperty.Register( "ResizeModeOverride", typeof( ResizeMode ), typeof( StyleableWindow ), new PropertyMetadata( ResizeMode.CanResize ) );
      RestoreButtonStyleProperty = WindowControl.RestoreButtonStyleProperty.AddOwner( typeof( StyleableWindow ) );
      TitleAlignmentProperty = DependencyProperty.Register( "TitleAlignment", typeof( WindowTitleAlignment ), typeof( StyleableWindow ), new UIPropertyMetadata( WindowTitleAlignment.Center ) );
      TitleForegroundProperty = DependencyProperty.Register( "TitleForeground", typeof( Brush ), typeof( StyleableWindow ), new UIPropertyMetadata( null ) );
      TitleShadowBrushProperty = DependencyProperty.Register( "TitleShadowBrush", typeof( Brush ), typeof( StyleableWindow ), new UIPropertyMetadata( new SolidColorBrush( Color.FromArgb( (byte)0xB3, (byte)0xff, 0xff, 0xff ) ) ) );
      TitleFontSizeProperty = DependencyProperty.Register( "TitleFontSize", typeof( double ), typeof( StyleableWindow ), new UIPropertyMetadata( (double)15 ) );
      WindowBackgroundProperty = WindowControl.WindowBackgroundProperty.AddOwner( typeof( StyleableWindow ) );
      WindowBorderBrushProperty = WindowControl.WindowBorderBrushProperty.AddOwner( typeof( StyleableWindow ) );
      WindowOpacityProperty = WindowControl.WindowOpacityProperty.AddOwner( typeof( StyleableWindow ) );
      WindowBorderThicknessProperty = WindowControl.WindowBorderThicknessProperty.AddOwner( typeof( StyleableWindow ) );
      WindowInactiveBackgroundProperty = WindowControl.WindowInactiveBackgroundProperty.AddOwner( typeof( StyleableWindow ) );
      WindowStyleOverrideProperty = DependencyProperty.Register( "WindowStyleOverride", typeof( WindowStyle ), typeof( StyleableWindow ), new PropertyMetadata( WindowStyle.SingleBorderWindow ) );
      WindowThicknessProperty = WindowControl.WindowThicknessProperty.AddOwner( typeof( StyleableWindow ) );
      HeaderMouseLeftButtonClickedEvent = WindowControl.HeaderMouseLeftButtonClickedEvent.AddOwner( typeof( StyleableWindow ) );
      HeaderMouseLeftButtonDoubleClickedEvent = WindowControl.HeaderMouseLeftButtonDoubleClickedEvent.AddOwner( typeof( StyleableWindow ) );
      HeaderMouseRightButtonClickedEvent = WindowControl.HeaderMouseRightButtonClickedEvent.AddOwner( typeof( StyleableWindow ) );
      HeaderIconClickedEvent = WindowControl.HeaderIconClickedEvent.AddOwner( typeof( StyleableWindow ) );
      HeaderIconDoubleClickedEvent = WindowControl.HeaderIconDoubleClickedEvent.AddOwner( typeof( StyleableWindow ) );
      CloseButtonClickedEvent = WindowControl.CloseButtonClickedEvent.AddOwner( typeof( StyleableWindow ) );
      MaximizeButtonClickedEvent = WindowControl.MaximizeButtonClickedEvent.AddOwner( typeof( StyleableWindow ) );
      MinimizeButtonClickedEvent = WindowControl.MinimizeButtonClickedEvent.AddOwner( typeof( StyleableWindow ) );
      WindowResizeThumbDragEvent = WindowControl.WindowResizeThumbDragEvent.AddOwner( typeof( StyleableWindow ) );
      // The default style is looked up under the StyleableWindowKey type rather than under this
      // class.
      DefaultStyleKeyProperty.OverrideMetadata( typeof( StyleableWindow ), new FrameworkPropertyMetadata( typeof( StyleableWindowKey ) ) );
      // The default of None together with CoerceWindowStyleProperty keeps the native frame off;
      // the frame the user sees comes from the template.
      WindowStyleProperty.OverrideMetadata( typeof( StyleableWindow ), new FrameworkPropertyMetadata( WindowStyle.None, null, CoerceWindowStyleProperty ) );
      // The native ResizeMode is held at NoResize; resizing goes through the template's thumbs and
      // OnWindowResize instead.
      ResizeModeProperty.OverrideMetadata( typeof( StyleableWindow ), new FrameworkPropertyMetadata( ResizeMode.NoResize, null, CoerceResizeModeProperty ) );
    }

    /// <summary>
    /// The native handle does not exist yet here, so hooking window messages waits for
    /// SourceInitialized.
    /// </summary>
    public StyleableWindow()
    {
      SourceInitialized += StyleableWindow_SourceInitialized;
    }

    #endregion //Constructors

    #region Properties

    public Style CloseButtonStyle
    {
      get
      {
        return (Style)GetValue( CloseButtonStyleProperty );
      }
      set
      {
        SetValue( CloseButtonStyleProperty, value );
      }
    }

    public Visibility CloseButtonVisibility
    {
      get
      {
        return (Visibility)GetValue( CloseButtonVisibilityProperty );
      }
      set
      {
        SetValue( CloseButtonVisibilityProperty, value );
      }
    }

    public Style MaximizeButtonStyle
    {
      get
      {
        return (Style)GetValue( MaximizeButtonStyleProperty );
      }
      set
      {
        SetValue( MaximizeButtonStyleProperty, value );
      }
    }

    public Style MinimizeButtonStyle
    {
      get
      {
        return (Style)GetValue( MinimizeButtonStyleProperty );
      }
      set
      {
        SetValue( MinimizeButtonStyleProperty, value );
      }
    }

    /// <summary>
    /// The resize mode the styled chrome should behave as; the native ResizeMode itself stays
    /// NoResize. MaximizeNormal reads this value to decide whether toggling is allowed.
    /// </summary>
    public ResizeMode ResizeModeOverride
    {
      get
      {
        return (ResizeMode)GetValue( ResizeModeOverrideProperty );
      }
      set
      {
        SetValue( ResizeModeOverrideProperty, value );
      }
    }

    public Style RestoreButtonStyle
    {
      get
      {
        return (Style)GetValue( RestoreButtonStyleProperty );
      }
      set
      {
        SetValue( RestoreButtonStyleProperty, value );
      }
    }

    public WindowTitleAlignment TitleAlignment
    {
      get
      {
        return (WindowTitleAlignment)GetValue( TitleAlignmentProperty );
      }
      set
      {
        SetValue( TitleAlignmentProperty, value );
      }
    }

    public Brush TitleForeground
    {
      get
      {
        return (Brush)GetValue( TitleForegroundProperty );
      }
      set
      {
        SetValue( TitleForegroundProperty, value );
      }
    }

    public Brush TitleShadowBrush
    {
      get
      {
        return (Brush)GetValue( TitleShadowBrushProperty );
      }
      set
      {
        SetValue( TitleShadowBrushProperty, value );
      }
    }

    public double TitleFontSize
    {
      get
      {
        return (double)GetValue( TitleFontSizeProperty );
      }
      set
      {
        SetValue( TitleFontSizeProperty, value );
      }
    }

    public Brush WindowBackground
    {
      get
      {
        return (Brush)GetValue( WindowBackgroundProperty );
      }
      set
      {
        SetValue( WindowBackgroundProperty, value );
      }
    }

    public Brush WindowBorderBrush
    {
      get
      {
        return (Brush)GetValue( WindowBorderBrushProperty );
      }
      set
      {
        SetValue( WindowBorderBrushProperty, value );
      }
    }

    public double WindowOpacity
    {
      get
      {
        return (double)GetValue( WindowOpacityProperty );
      }
      set
      {
        SetValue( WindowOpacityProperty, value );
      }
    }

    public Thickness WindowBorderThickness
    {
      get
      {
        return (Thickness)GetValue( WindowBorderThicknessProperty );
      }
      set
      {
        SetValue( WindowBorderThicknessProperty, value );
      }
    }

    public Brush WindowInactiveBackground
    {
      get
      {
        return (Brush)GetValue( WindowInactiveBackgroundProperty );
      }
      set
      {
        SetValue( WindowInactiveBackgroundProperty, value );
      }
    }

    /// <summary>
    /// The window style the styled chrome should present; the native WindowStyle itself is coerced
    /// to None.
    /// </summary>
    public WindowStyle WindowStyleOverride
    {
      get
      {
        return (WindowStyle)GetValue( WindowStyleOverrideProperty );
      }
      set
      {
        SetValue( WindowStyleOverrideProperty, value );
      }
    }

    public Thickness WindowThickness
    {
      get
      {
        return (Thickness)GetValue( WindowThicknessProperty );
      }
      set
      {
        SetValue( WindowThicknessProperty, value );
      }
    }

    #endregion //Properties

    #region Events

    public event MouseButtonEventHandler HeaderMouseLeftButtonClicked
    {
      add
      {
        AddHandler( HeaderMouseLeftButtonClickedEvent, value );
      }
      remove
      {
        RemoveHandler( HeaderMouseLeftButtonClickedEvent, value );
      }
    }

    public event MouseButtonEventHandler HeaderMouseLeftButtonDoubleClicked
    {
      add
      {
        AddHandler( HeaderMouseLeftButtonDoubleClickedEvent, value );
      }
      remove
      {
        RemoveHandler( HeaderMouseLeftButtonDoubleClickedEvent, value );
      }
    }

    public event MouseButtonEventHandler HeaderMouseRightButtonClicked
    {
      add
      {
        AddHandler( HeaderMouseRightButtonClickedEvent, value );
      }
      remove
      {
        RemoveHandler( HeaderMouseRightButtonClickedEvent, value );
      }
    }

    public event MouseButtonEventHandler HeaderIconClicked
    {
      add
      {
        AddHandler( HeaderIconClickedEvent, value );
      }
      remove
      {
        RemoveHandler( HeaderIconClickedEvent, value );
      }
    }

    public event MouseButtonEventHandler HeaderIconDoubleClicked
    {
      add
      {
        AddHandler( HeaderIconDoubleClickedEvent, value );
      }
      remove
      {
        RemoveHandler( HeaderIconDoubleClickedEvent, value );
      }
    }

    public event RoutedEventHandler CloseButtonClicked
    {
      add
      {
        AddHandler( CloseButtonClickedEvent, value );
      }
      remove
      {
        RemoveHandler( CloseButtonClickedEvent, value );
      }
    }

    public event RoutedEventHandler MaximizeButtonClicked
    {
      add
      {
        AddHandler( MaximizeButtonClickedEvent, value );
      }
      remove
      {
        RemoveHandler( MaximizeButtonClickedEvent, value );
      }
    }

    public event RoutedEventHandler MinimizeButtonClicked
    {
      add
      {
        AddHandler( MinimizeButtonClickedEvent, value );
      }
      remove
      {
        RemoveHandler( MinimizeButtonClickedEvent, value );
      }
    }

    public event WindowResizeDragEventHandler WindowResizeThumbDrag
    {
      add
      {
        AddHandler( WindowResizeThumbDragEvent, value );
      }
      remove
      {
        RemoveHandler( WindowResizeThumbDragEvent, value );
      }
    }

    #endregion //Events

    #region Event Raising

    /// <summary>
    /// Each handler here follows the same pattern. It ignores events that do not come straight from
    /// this window's WindowControl and marks the original event handled. It then raises a fresh
    /// event with this window as Source, and runs the default action only if no listener handles
    /// the fresh one. A left click on the header drags the window at once when it is not maximized.
    /// When it is maximized, the handler instead waits for drag deltas so that the window can be
    /// restored under the cursor.
    /// </summary>
    protected virtual void OnHeaderMouseLeftButtonClicked( MouseButtonEventArgs e )
    {
      if( IsCurrentWindow( e.OriginalSource ) == false )
        return;

      e.Handled = true;
      // The re-raised arguments are built anew with a zero timestamp, so listeners get the button
      // but not the original position or time.
      var newArgs = new MouseButtonEventArgs( Mouse.PrimaryDevice, 0, MouseButton.Left );
      newArgs.RoutedEvent = HeaderMouseLeftButtonClickedEvent;
      newArgs.Source = this;
      RaiseEvent( newArgs );

      if( !newArgs.Handled )
      {
        if( WindowState == WindowState.Maximized && _windowControl != null )
        {
          // The subscription is removed by OnMaximizedHeaderDrag itself, either once the drag
          // passes the system threshold or when the window is no longer maximized.
          _windowControl.HeaderDragDelta += OnMaximizedHeaderDrag;
        }
        else
        {
          DragMove();
        }
      }
    }

    /// <summary>
    /// A double click on the header toggles between maximized and normal unless a listener handles
    /// the event; MaximizeNormal still refuses when ResizeModeOverride forbids resizing.
    /// </summary>
    protected virtual void OnHeaderMouseLeftButtonDoubleClicked( MouseButtonEventArgs e )
    {
      if( IsCurrentWindow( e.OriginalSource ) == false )
        return;

      e.Handled = true;
      var newArgs = new MouseButtonEventArgs( Mouse.PrimaryDevice, 0, MouseButton.Left );
      newArgs.RoutedEvent = HeaderMouseLeftButtonDoubleClickedEvent;
      newArgs.Source = this;
      RaiseEvent( newArgs );

      if( !newArgs.Handled )
      {
        MaximizeNormal();
      }
    }

    /// <summary>
    /// A right click on the header opens the system menu at the cursor position unless a listener
    /// handles the event.
    /// </summary>
    protected virtual void OnHeaderMouseRightButtonClicked( MouseButtonEventArgs e )
    {
      if( IsCurrentWindow( e.OriginalSource ) == false )
        return;

      e.Handled = true;
      var newArgs = new MouseButtonEventArgs( Mouse.PrimaryDevice, 0, MouseButton.Right );
      newArgs.RoutedEvent = HeaderMouseRightButtonClickedEvent;
      newArgs.Source = this;
      RaiseEvent( newArgs );

      if( !newArgs.Handled )
      {
        ShowSystemMenu( e, false );
      }
    }

    /// <summary>
    /// The _isSystemMenuActive check comes first, so a click that closes the open menu does not
    /// immediately reopen it from the icon.
    /// </summary>
    protected virtual void OnHeaderIconClicked( MouseButtonEventArgs e )
    {
      if( IsCurrentWindow( e.OriginalSource ) == false || _isSystemMenuActive )
        return;

      e.Handled = true;
      var newArgs = new MouseButtonEventArgs( Mouse.PrimaryDevice, 0, MouseButton.Left );
      newArgs.RoutedEvent = HeaderIconClickedEvent;
      newArgs.Source = this;
      RaiseEvent( newArgs );

      if( !newArgs.Handled )
      {
        ShowSystemMenu( e, true );
      }
    }

    /// <summary>
    /// By default, a double click on the header icon closes the window.
    /// </summary>
    protected virtual void OnHeaderIconDoubleClicked( MouseButtonEventArgs e )
    {
      if( IsCurrentWindow( e.OriginalSource ) == false )
        return;

      e.Handled = true;
      var newArgs = new MouseButtonEventArgs( Mouse.PrimaryDevice, 0, MouseButton.Left );
      newArgs.RoutedEvent = HeaderIconDoubleClickedEvent;
      newArgs.Source = this;
      RaiseEvent( newArgs );

      if( !newArgs.Handled )
      {
        Close();
      }
    }

    protected virtual void OnCloseButtonClicked( RoutedEventArgs e )
    {
      if( IsCurrentWindow( e.OriginalSource ) == false )
        return;

      e.Handled = true;
      RoutedEventArgs newArgs = new RoutedEventArgs( StyleableWindow.CloseButtonClickedEvent, this );
      RaiseEvent( newArgs );

      if( !newArgs.Handled )
      {
        Close();
      }
    }

    protected virtual void OnMaximizeButtonClicked( RoutedEventArgs e )
    {
      if( IsCurrentWindow( e.OriginalSource ) == false )
        return;

      e.Handled = true;
      RoutedEventArgs newArgs = new RoutedEventArgs( StyleableWindow.MaximizeButtonClickedEvent, this );
      RaiseEvent( newArgs );

      if( !newArgs.Handled )
      {
        MaximizeNormal();
      }
    }

    protected virtual void OnMinimizeButtonClicked( RoutedEventArgs e )
    {
      if( IsCurrentWindow( e.OriginalSource ) == false )
        return;

      e.Handled = true;
      RoutedEventArgs newArgs = new RoutedEventArgs( StyleableWindow.MinimizeButtonClickedEvent, this );
      RaiseEvent( newArgs );

      if( !newArgs.Handled )
      {
        MinimizeNormal();
      }
    }

    /// <summary>
    /// Switching SizeToContent to Manual first keeps content sizing from undoing the explicit size
    /// a thumb drag sets. The new arguments copy the thumb id and both deltas, so a listener that
    /// handles them can apply its own resize.
    /// </summary>
    protected virtual void OnWindowResize( WindowResizeDragEventArgs e )
    {
      if( IsCurrentWindow( e.OriginalSource ) == false )
        return;

      this.SetCurrentValue( SizeToContentProperty, SizeToContent.Manual );
      e.Handled = true;

      var newArgs = new WindowResizeDragEventArgs( e.ThumbID, e.HorizontalChange, e.VerticalChange );
      newArgs.RoutedEvent = WindowResizeThumbDragEvent;
      newArgs.Source = this;
      RaiseEvent( newArgs );

      if( !newArgs.Handled )
      {
        ResizeWindow( newArgs );
      }
    }

    /// <summary>
    /// Hooks this window's message loop so NativeMaximize sees every message; the handle is valid
    /// from this event on.
    /// </summary>
    void StyleableWindow_SourceInitialized( object sender, EventArgs e )
    {
      HwndSource.FromHwnd( new WindowInteropHelper( this ).Handle ).AddHook( NativeMaximize );
    }

    #endregion //Event Raising

    /// <summary>
    /// Only the WindowControl found in this window's template counts. Events whose OriginalSource
    /// is any other element, including routed events of the same kind from elsewhere, are left
    /// alone.
    /// </summary>
    private bool IsCurrentWindow( object windowtoTest )
    {
      return Object.Equals( _windowControl, windowtoTest );
    }

    /// <summary>
    /// Runs while a maximized window is dragged by its header. It restores the window only once the
    /// drag exceeds the system minimum distance, so a plain click leaves it maximized.
    /// </summary>
    private void OnMaximizedHeaderDrag( object sender, System.Windows.Controls.Primitives.DragDeltaEventArgs e )
    {
      // If the window stopped being maximized by some other means, the handler detaches itself and
      // does nothing.
      if( WindowState != WindowState.Maximized && _windowControl != null )
      {
        _windowControl.HeaderDragDelta -= OnMaximizedHeaderDrag;
        return;
      }
      if( Math.Abs( e.HorizontalChange ) > SystemParameters.MinimumHorizontalDragDistance || Math.Abs( e.VerticalChange ) > SystemParameters.MinimumVerticalDragDistance )
      {
        if( _windowControl != null )
        {
          _windowControl.HeaderDragDelta -= OnMaximizedHeaderDrag;
        }

        // The cursor is read in window coordinates before restoring, because the restored window
        // has a different size and position.
        Point cursorPoint = Mouse.GetPosition( this );
        Point wp = this.PointToScreen( cursorPoint );

        WindowState = WindowState.Normal;

        // Centres the restored window horizontally on the cursor. For example, with the cursor at
        // screen X 800 and Width 600, Left becomes 500. Top keeps the cursor at the same height
        // within the title bar, less the resize border width.
        this.Left = wp.X - ( this.Width / 2 );
        this.Top = wp.Y - ( cursorPoint.Y - SystemParameters.ResizeFrameVerticalBorderWidth );

        this.CaptureMouse();
        this.ReleaseMouseCapture();
        // DragMove continues the move from the new position while the left button is still down.
        DragMove();

        e.Handled = true;
      }
    }

    /// <summary>
    /// Hands the drag, plus getters and setters for Left and Top, to the shared WindowUtilities
    /// helper, which can therefore move the window's origin as well as change its size.
    /// </summary>
    private void ResizeWindow( WindowResizeDragEventArgs e )
    {
      WindowUtilities.ResizeWindow( e, this, () => this.Left, x => this.Left = x, () => this.Top, x => this.Top = x );
    }

    /// <summary>
    /// Toggles between Maximized and Normal, but only when ResizeModeOverride is CanResize or
    /// CanResizeWithGrip; with NoResize or CanMinimize, nothing happens.
    /// </summary>
    private void MaximizeNormal()
    {
      if( ( ResizeModeOverride == ResizeMode.CanResize ) || ( ResizeModeOverride == ResizeMode.CanResizeWithGrip ) )
        WindowState = WindowState == WindowState.Maximized ? WindowState.Normal : WindowState.Maximized;
    }

    /// <summary>
    /// A minimized window returns to Normal, and any other state becomes Minimized; from Maximized,
    /// for example, it becomes Minimized.
    /// </summary>
    private void MinimizeNormal()
    {
      WindowState = WindowState == WindowState.Minimized ? WindowState.Normal : WindowState.Minimized;
    }

    /// <summary>
    /// Watches for the minimum and maximum size query and rewrites its structure in place.
    /// Returning zero and leaving handled false lets default processing continue with the adjusted
    /// values.
    /// </summary>
    private IntPtr NativeMaximize( IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled )
    {
      if( msg == SystemGetMinMaxInfo )
      {
        SetDimensions( hwnd, lParam );
      }
      return IntPtr.Zero;
    }

    /// <summary>
    /// Shows the native system menu. It opens below the icon when the icon was clicked, and at the
    /// cursor otherwise.
    /// </summary>
    [SecuritySafeCritical]
    private void ShowSystemMenu( MouseButtonEventArgs e, bool clickedIcon )
    {
      if( _windowControl == null )
        return;

      var interopHelper = new WindowInteropHelper( this );
      // For an icon click, the anchor is inside the window and border thickness, at the bottom of
      // the header, converted to screen coordinates.
      var cursorPoint = ( clickedIcon ? this.PointToScreen( new Point( _windowControl.WindowThickness.Left + _windowControl.WindowBorderThickness.Left, _windowControl.GetHeaderHeight() + _windowControl.WindowBorderThickness.Top ) ) : this.PointToScreen( e.GetPosition( this ) ) );
      // Passing false gets the window's current system menu rather than resetting it to the
      // default.
      IntPtr menu = GetSystemMenu( interopHelper.Handle, false );
      // When maximized, Restore is enabled while Maximize, Move and Size are disabled; when not
      // maximized, the reverse holds.
      EnableMenuItem( menu, SystemMenuItem_Restore, ( WindowState == WindowState.Maximized ) ? SystemMenuItem_Enabled : SystemMenuItem_Disabled );
      EnableMenuItem( menu, SystemMenuItem_Maximize, ( WindowState == WindowState.Maximized ) ? SystemMenuItem_Disabled : SystemMenuItem_Enabled );
      EnableMenuItem( menu, SystemMenuItem_Move, ( WindowState == WindowState.Maximized ) ? SystemMenuItem_Disabled : SystemMenuItem_Enabled );
      EnableMenuItem( menu, SystemMenuItem_Size, ( WindowState == WindowState.Maximized ) ? SystemMenuItem_Disabled : SystemMenuItem_Enabled );
      // The default, bold item is Restore when maximized and Maximize otherwise, matching what a
      // header double click does.
      SetMenuDefaultItem( menu, ( WindowState == WindowState.Maximized ) ? SystemMenuItem_Restore : SystemMenuItem_Maximize, SystemMenuItem_Enabled );
      RECT r = new RECT();
      int x = Convert.ToInt32( cursorPoint.X );
      int y = Convert.ToInt32( cursorPoint.Y );
      _isSystemMenuActive = true;
      // With the return-command flag, TrackPopupMenu blocks until the menu closes and returns the
      // chosen item's identifier, or zero if nothing was chosen.
      int command = TrackPopupMenu( menu, SystemRightButton | SystemMenuReturnCommand, x, y, 0, interopHelper.Handle, ref r );
      // The flag is cleared through the dispatcher rather than right away, so an icon click
      // handled while it is still set is ignored instead of reopening the menu.
      this.Dispatcher.BeginInvoke( System.Windows.Threading.DispatcherPriority.Input, new Action( () => _isSystemMenuActive = false ) );
      if( command != 0 )
      {
        // Posting the choice as a system command lets Windows carry out Restore, Move, Size,
        // Maximize or Close on this window.
        PostMessage( interopHelper.Handle, SystemCommand, new IntPtr( command ), IntPtr.Zero );
      }
    }

    /// <summary>
    /// Fits the maximized bounds to the work area of the monitor nearest the window, so a maximized
    /// window stays within the work area instead of covering the whole monitor.
    /// </summary>
    [SecuritySafeCritical]
    private void SetDimensions( IntPtr hwnd, IntPtr lParam )
    {
      MINMAXINFO minMaxInfo = (MINMAXINFO)Marshal.PtrToStructure( lParam, typeof( MINMAXINFO ) );

      // Adjust the maximized size and position to fit the work area of the correct monitor
      IntPtr currentScreen = MonitorFromWindow( hwnd, NearestMonitor );

      if( currentScreen != IntPtr.Zero )
      {
        MONITORINFO monitorInfo = new MONITORINFO();
        GetMonitorInfo( currentScreen, monitorInfo );
        RECT workArea = monitorInfo.rcWork;
        RECT monitorArea = monitorInfo.rcMonitor;
        // Position is relative to the monitor's origin. For example, on a monitor spanning 0 to
        // 1920 with a 48-pixel band on its left edge outside the work area, work Left is 48, so
        // Position.X is 48 and MaxSize.X is 1920 minus 48, which is 1872.
        minMaxInfo.Position.X = Math.Abs( workArea.Left - monitorArea.Left );
        minMaxInfo.Position.Y = Math.Abs( workArea.Top - monitorArea.Top );
        minMaxInfo.MaxSize.X = Math.Abs( workArea.Right - workArea.Left );
        minMaxInfo.MaxSize.Y = Math.Abs( workArea.Bottom - workArea.Top );
        // The largest tracking size is set equal to the maximized size, so the window cannot be
        // dragged larger than the work area.
        minMaxInfo.MaxTrackSize.X = minMaxInfo.MaxSize.X;
        minMaxInfo.MaxTrackSize.Y = minMaxInfo.MaxSize.Y;
        // MaxHeight and MaxWidth are set as current values from the work area size, so local
        // values and bindings on these properties stay in place.
        this.SetCurrentValue( MaxHeightProperty, Convert.ToDouble( minMaxInfo.MaxSize.Y ) );
        this.SetCurrentValue( MaxWidthProperty, Convert.ToDouble( minMaxInfo.MaxSize.X ) );
      }
      // Copies the edited structure back into the native buffer; when no monitor is found, the
      // values that came in are written back unchanged.
      Marshal.StructureToPtr( minMaxInfo, lParam, true );
    }

    /// <summary>
    /// Base template work runs first; then the native style is checked and the WindowControl part
    /// is located and wired up.
    /// </summary>
    public override void OnApplyTemplate()
    {
      base.OnApplyTemplate();

      if( this.WindowStyle != System.Windows.WindowStyle.None )
      {
        throw new InvalidDataException( "Property WindowStyle should be None. Use WindowStyleOverride to change the style of the StyleableWindow." );
      }
      if( _windowControl != null )
      {
        _windowControl.HeaderMouseLeftButtonClicked -= ( o, e ) => OnHeaderMouseLeftButtonClicked( e );
        _windowControl.HeaderMouseLeftButtonDoubleClicked -= ( o, e ) => OnHeaderMouseLeftButtonDoubleClicked( e );
        _windowControl.HeaderMouseRightButtonClicked -= ( o, e ) => OnHeaderMouseRightButtonClicked( e );
        _windowControl.HeaderIconClicked -= ( o, e ) => OnHeaderIconClicked( e );
        _windowControl.HeaderIconDoubleClicked -= ( o, e ) => OnHeaderIconDoubleClicked( e );
        _windowControl.CloseButtonClicked -= ( o, e ) => OnCloseButtonClicked( e );
        _windowControl.MaximizeButtonClicked -= ( o, e ) => OnMaximizeButtonClicked( e );
        _windowControl.MinimizeButtonClicked -= ( o, e ) => OnMinimizeButtonClicked( e );
        _windowControl.WindowResizeThumbDrag += ( o, e ) => OnWindowResize( e );
      }
      // FindName returns null when the template lacks the part, or when the part is not a
      // WindowControl; then none of the events below are connected.
      _windowControl = this.Template.FindName( PART_WindowControl, this ) as WindowControl;

      if( _windowControl != null )
      {
        _windowControl.HeaderMouseLeftButtonClicked += ( o, e ) => OnHeaderMouseLeftButtonClicked( e );
        _windowControl.HeaderMouseLeftButtonDoubleClicked += ( o, e ) => OnHeaderMouseLeftButtonDoubleClicked( e );
        _windowControl.HeaderMouseRightButtonClicked += ( o, e ) => OnHeaderMouseRightButtonClicked( e );
        _windowControl.HeaderIconClicked += ( o, e ) => OnHeaderIconClicked( e );
        _windowControl.HeaderIconDoubleClicked += ( o, e ) => OnHeaderIconDoubleClicked( e );
        _windowControl.CloseButtonClicked += ( o, e ) => OnCloseButtonClicked( e );
        _windowControl.MaximizeButtonClicked += ( o, e ) => OnMaximizeButtonClicked( e );
        _windowControl.MinimizeButtonClicked += ( o, e ) => OnMinimizeButtonClicked( e );
        _windowControl.WindowResizeThumbDrag += ( o, e ) => OnWindowResize( e );
      }
    }

    /// <summary>
    /// Supplies the standard WPF window automation peer for this window.
    /// </summary>
    protected override AutomationPeer OnCreateAutomationPeer()
    {
      return new WindowAutomationPeer( this );
    }

    /// <summary>
    /// Coercion for the inherited WindowStyle: None passes through, and any other value throws,
    /// directing callers to WindowStyleOverride. Setting SingleBorderWindow, for instance, fails at
    /// once.
    /// </summary>
    private static object CoerceWindowStyleProperty( DependencyObject sender, object value )
    {
      WindowStyle newValue = (WindowStyle)value;
      if( newValue == WindowStyle.None )
      {
        return WindowStyle.None;
      }
      else
      {
        string property = ReflectionHelper.GetPropertyOrFieldName( () => ( (StyleableWindow)sender ).WindowStyleOverride );
        throw new InvalidOperationException( string.Format( "You cannot set the WindowStyle of a StyleableWindow to something else than None. Use {0} property instead", property ) );
      }
    }

    /// <summary>
    /// Coercion for the inherited ResizeMode: NoResize passes through, and any other value throws
    /// an InvalidOperationException that directs callers to ResizeModeOverride.
    /// </summary>
    private static object CoerceResizeModeProperty( DependencyObject sender, object value )
    {
      ResizeMode newValue = (ResizeMode)value;
      if( newValue == ResizeMode.NoResize )
      {
        return ResizeMode.NoResize;
      }
      else
      {
        string propertyName = ReflectionHelper.GetPropertyOrFieldName( () => ( (StyleableWindow)value ).ResizeModeOverride );
        throw new InvalidOperationException( string.Format( "You cannot set the resizeMode of a StyleableWindow to something else than NoResize. Use {0} property instead", propertyName ) );
      }
    }

    #region WindowMonitoring Dll Import Helpers
    /// <summary>
    /// Sequential layout keeps the field order and packing in line with the native structure.
    /// </summary>
    [StructLayout( LayoutKind.Sequential )]
    private struct POINT
    {
      public int X;
      public int Y;
    };

    [StructLayout( LayoutKind.Sequential )]
    private struct RECT
    {
      public int Left;
      public int Top;
      public int Right;
      public int Bottom;
    };

    /// <summary>
    /// Mirrors the Win32 MINMAXINFO structure; the field order must match, because SetDimensions
    /// reads and writes it in place through the message's lParam.
    /// </summary>
    [StructLayout( LayoutKind.Sequential )]
    private struct MINMAXINFO
    {
      public POINT Reserved;
      public POINT MaxSize;
      public POINT Position;
      public POINT MinTrackSize;
      public POINT MaxTrackSize;
    }

    /// <summary>
    /// Declared as a class, so it passes to GetMonitorInfo by reference without ref. cbSize is
    /// filled in at construction, as the native call requires it set to the structure size.
    /// </summary>
    [StructLayout( LayoutKind.Sequential, CharSet = CharSet.Auto )]
    private class MONITORINFO
    {
      public int cbSize = Marshal.SizeOf( typeof( MONITORINFO ) );
      public RECT rcMonitor;
      public RECT rcWork;
      public int dwFlags;
    }

    [DllImport( "user32.dll" )]
    private static extern IntPtr GetSystemMenu( IntPtr hWnd, bool bRevert );

    [DllImport( "user32.dll" )]
    private static extern int TrackPopupMenu( IntPtr hMenu, int wFlags, int x, int y, int nReserved, IntPtr hwnd, ref RECT lprc );

    [DllImport( "user32.dll" )]
    private static extern int EnableMenuItem( IntPtr hMenu, int wIDEnableItem, int wEnable );

    [DllImport( "user32.dll" )]
    private static extern int SetMenuDefaultItem( IntPtr hMenu, int wIDEfaultItem, int wByPos );

    [DllImport( "user32.dll" )]
    private static extern bool PostMessage( IntPtr hWnd, int Msg, IntPtr wParam, IntPtr lParam );

    [DllImport( "User32" )]
    private static extern IntPtr MonitorFromWindow( IntPtr handle, int flags );

    [DllImport( "user32" )]
    private static extern bool GetMonitorInfo( IntPtr hMonitor, MONITORINFO lpmi );

    #endregion
  }
}
