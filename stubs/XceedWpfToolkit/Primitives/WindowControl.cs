// Stand-in for the Extended WPF Toolkit type of the same name, written from its callers in this
// tree (005_XceedWpfToolkit: StyleableWindow); not the library's code.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

namespace Xceed.Wpf.Toolkit.Primitives
{
  /// <summary>
  /// The chrome of a window drawn by its template: a header with icon, caption and
  /// minimize/maximize/close buttons, resize thumbs and the content. It raises routed events for
  /// the header clicks, the buttons and the thumbs; the window hosting it acts on them.
  /// </summary>
  [TemplatePart( Name = PART_HeaderGrid, Type = typeof( FrameworkElement ) )]
  [TemplatePart( Name = PART_Icon, Type = typeof( FrameworkElement ) )]
  [TemplatePart( Name = PART_CloseButton, Type = typeof( Button ) )]
  [TemplatePart( Name = PART_MaximizeButton, Type = typeof( Button ) )]
  [TemplatePart( Name = PART_MinimizeButton, Type = typeof( Button ) )]
  public class WindowControl : ContentControl
  {
    #region Members

    private const string PART_HeaderGrid = "PART_HeaderGrid";
    private const string PART_Icon = "PART_Icon";
    private const string PART_CloseButton = "PART_CloseButton";
    private const string PART_MaximizeButton = "PART_MaximizeButton";
    private const string PART_MinimizeButton = "PART_MinimizeButton";

    /// <summary>
    /// The resize thumbs; each one's name without the PART_ prefix is the ThumbID it reports.
    /// </summary>
    private static readonly string[] ResizeThumbNames = { "Left", "Top", "Right", "Bottom", "TopLeft", "TopRight", "BottomLeft", "BottomRight" };

    private FrameworkElement _headerGrid;
    private FrameworkElement _icon;
    private Button _closeButton;
    private Button _maximizeButton;
    private Button _minimizeButton;
    private Point? _headerDragStart;

    #endregion

    #region Constructors

    static WindowControl()
    {
      DefaultStyleKeyProperty.OverrideMetadata( typeof( WindowControl ), new FrameworkPropertyMetadata( typeof( WindowControl ) ) );
    }

    #endregion

    #region Properties

    /// <summary>
    /// Unlike this stub, the library's WindowControl also has Left and Top dependency properties
    /// that place it.
    /// </summary>
    public static readonly DependencyProperty CaptionProperty = DependencyProperty.Register( "Caption", typeof( object ), typeof( WindowControl ), new UIPropertyMetadata( null ) );
    public object Caption
    {
      get { return GetValue( CaptionProperty ); }
      set { SetValue( CaptionProperty, value ); }
    }

    public static readonly DependencyProperty IconProperty = DependencyProperty.Register( "Icon", typeof( ImageSource ), typeof( WindowControl ), new UIPropertyMetadata( null ) );
    public ImageSource Icon
    {
      get { return ( ImageSource )GetValue( IconProperty ); }
      set { SetValue( IconProperty, value ); }
    }

    public static readonly DependencyProperty IsActiveProperty = DependencyProperty.Register( "IsActive", typeof( bool ), typeof( WindowControl ), new UIPropertyMetadata( true ) );
    public bool IsActive
    {
      get { return ( bool )GetValue( IsActiveProperty ); }
      set { SetValue( IsActiveProperty, value ); }
    }

    public static readonly DependencyProperty CloseButtonStyleProperty = DependencyProperty.Register( "CloseButtonStyle", typeof( Style ), typeof( WindowControl ), new UIPropertyMetadata( null ) );
    public Style CloseButtonStyle
    {
      get { return ( Style )GetValue( CloseButtonStyleProperty ); }
      set { SetValue( CloseButtonStyleProperty, value ); }
    }

    public static readonly DependencyProperty CloseButtonVisibilityProperty = DependencyProperty.Register( "CloseButtonVisibility", typeof( Visibility ), typeof( WindowControl ), new UIPropertyMetadata( Visibility.Visible ) );
    public Visibility CloseButtonVisibility
    {
      get { return ( Visibility )GetValue( CloseButtonVisibilityProperty ); }
      set { SetValue( CloseButtonVisibilityProperty, value ); }
    }

    public static readonly DependencyProperty MaximizeButtonStyleProperty = DependencyProperty.Register( "MaximizeButtonStyle", typeof( Style ), typeof( WindowControl ), new UIPropertyMetadata( null ) );
    public Style MaximizeButtonStyle
    {
      get { return ( Style )GetValue( MaximizeButtonStyleProperty ); }
      set { SetValue( MaximizeButtonStyleProperty, value ); }
    }

    public static readonly DependencyProperty MinimizeButtonStyleProperty = DependencyProperty.Register( "MinimizeButtonStyle", typeof( Style ), typeof( WindowControl ), new UIPropertyMetadata( null ) );
    public Style MinimizeButtonStyle
    {
      get { return ( Style )GetValue( MinimizeButtonStyleProperty ); }
      set { SetValue( MinimizeButtonStyleProperty, value ); }
    }

    public static readonly DependencyProperty RestoreButtonStyleProperty = DependencyProperty.Register( "RestoreButtonStyle", typeof( Style ), typeof( WindowControl ), new UIPropertyMetadata( null ) );
    public Style RestoreButtonStyle
    {
      get { return ( Style )GetValue( RestoreButtonStyleProperty ); }
      set { SetValue( RestoreButtonStyleProperty, value ); }
    }

    public static readonly DependencyProperty WindowBackgroundProperty = DependencyProperty.Register( "WindowBackground", typeof( Brush ), typeof( WindowControl ), new UIPropertyMetadata( null ) );
    public Brush WindowBackground
    {
      get { return ( Brush )GetValue( WindowBackgroundProperty ); }
      set { SetValue( WindowBackgroundProperty, value ); }
    }

    public static readonly DependencyProperty WindowBorderBrushProperty = DependencyProperty.Register( "WindowBorderBrush", typeof( Brush ), typeof( WindowControl ), new UIPropertyMetadata( null ) );
    public Brush WindowBorderBrush
    {
      get { return ( Brush )GetValue( WindowBorderBrushProperty ); }
      set { SetValue( WindowBorderBrushProperty, value ); }
    }

    public static readonly DependencyProperty WindowBorderThicknessProperty = DependencyProperty.Register( "WindowBorderThickness", typeof( Thickness ), typeof( WindowControl ), new UIPropertyMetadata( new Thickness( 1 ) ) );
    public Thickness WindowBorderThickness
    {
      get { return ( Thickness )GetValue( WindowBorderThicknessProperty ); }
      set { SetValue( WindowBorderThicknessProperty, value ); }
    }

    public static readonly DependencyProperty WindowInactiveBackgroundProperty = DependencyProperty.Register( "WindowInactiveBackground", typeof( Brush ), typeof( WindowControl ), new UIPropertyMetadata( null ) );
    public Brush WindowInactiveBackground
    {
      get { return ( Brush )GetValue( WindowInactiveBackgroundProperty ); }
      set { SetValue( WindowInactiveBackgroundProperty, value ); }
    }

    public static readonly DependencyProperty WindowOpacityProperty = DependencyProperty.Register( "WindowOpacity", typeof( double ), typeof( WindowControl ), new UIPropertyMetadata( 1d ) );
    public double WindowOpacity
    {
      get { return ( double )GetValue( WindowOpacityProperty ); }
      set { SetValue( WindowOpacityProperty, value ); }
    }

    public static readonly DependencyProperty WindowThicknessProperty = DependencyProperty.Register( "WindowThickness", typeof( Thickness ), typeof( WindowControl ), new UIPropertyMetadata( new Thickness( 5 ) ) );
    public Thickness WindowThickness
    {
      get { return ( Thickness )GetValue( WindowThicknessProperty ); }
      set { SetValue( WindowThicknessProperty, value ); }
    }

    #endregion

    #region Events

    public static readonly RoutedEvent HeaderMouseLeftButtonClickedEvent = EventManager.RegisterRoutedEvent( "HeaderMouseLeftButtonClicked", RoutingStrategy.Bubble, typeof( MouseButtonEventHandler ), typeof( WindowControl ) );
    public event MouseButtonEventHandler HeaderMouseLeftButtonClicked
    {
      add { AddHandler( HeaderMouseLeftButtonClickedEvent, value ); }
      remove { RemoveHandler( HeaderMouseLeftButtonClickedEvent, value ); }
    }

    public static readonly RoutedEvent HeaderMouseLeftButtonDoubleClickedEvent = EventManager.RegisterRoutedEvent( "HeaderMouseLeftButtonDoubleClicked", RoutingStrategy.Bubble, typeof( MouseButtonEventHandler ), typeof( WindowControl ) );
    public event MouseButtonEventHandler HeaderMouseLeftButtonDoubleClicked
    {
      add { AddHandler( HeaderMouseLeftButtonDoubleClickedEvent, value ); }
      remove { RemoveHandler( HeaderMouseLeftButtonDoubleClickedEvent, value ); }
    }

    public static readonly RoutedEvent HeaderMouseRightButtonClickedEvent = EventManager.RegisterRoutedEvent( "HeaderMouseRightButtonClicked", RoutingStrategy.Bubble, typeof( MouseButtonEventHandler ), typeof( WindowControl ) );
    public event MouseButtonEventHandler HeaderMouseRightButtonClicked
    {
      add { AddHandler( HeaderMouseRightButtonClickedEvent, value ); }
      remove { RemoveHandler( HeaderMouseRightButtonClickedEvent, value ); }
    }

    public static readonly RoutedEvent HeaderIconClickedEvent = EventManager.RegisterRoutedEvent( "HeaderIconClicked", RoutingStrategy.Bubble, typeof( MouseButtonEventHandler ), typeof( WindowControl ) );
    public event MouseButtonEventHandler HeaderIconClicked
    {
      add { AddHandler( HeaderIconClickedEvent, value ); }
      remove { RemoveHandler( HeaderIconClickedEvent, value ); }
    }

    public static readonly RoutedEvent HeaderIconDoubleClickedEvent = EventManager.RegisterRoutedEvent( "HeaderIconDoubleClicked", RoutingStrategy.Bubble, typeof( MouseButtonEventHandler ), typeof( WindowControl ) );
    public event MouseButtonEventHandler HeaderIconDoubleClicked
    {
      add { AddHandler( HeaderIconDoubleClickedEvent, value ); }
      remove { RemoveHandler( HeaderIconDoubleClickedEvent, value ); }
    }

    public static readonly RoutedEvent CloseButtonClickedEvent = EventManager.RegisterRoutedEvent( "CloseButtonClicked", RoutingStrategy.Bubble, typeof( RoutedEventHandler ), typeof( WindowControl ) );
    public event RoutedEventHandler CloseButtonClicked
    {
      add { AddHandler( CloseButtonClickedEvent, value ); }
      remove { RemoveHandler( CloseButtonClickedEvent, value ); }
    }

    public static readonly RoutedEvent MaximizeButtonClickedEvent = EventManager.RegisterRoutedEvent( "MaximizeButtonClicked", RoutingStrategy.Bubble, typeof( RoutedEventHandler ), typeof( WindowControl ) );
    public event RoutedEventHandler MaximizeButtonClicked
    {
      add { AddHandler( MaximizeButtonClickedEvent, value ); }
      remove { RemoveHandler( MaximizeButtonClickedEvent, value ); }
    }

    public static readonly RoutedEvent MinimizeButtonClickedEvent = EventManager.RegisterRoutedEvent( "MinimizeButtonClicked", RoutingStrategy.Bubble, typeof( RoutedEventHandler ), typeof( WindowControl ) );
    public event RoutedEventHandler MinimizeButtonClicked
    {
      add { AddHandler( MinimizeButtonClickedEvent, value ); }
      remove { RemoveHandler( MinimizeButtonClickedEvent, value ); }
    }

    public static readonly RoutedEvent WindowResizeThumbDragEvent = EventManager.RegisterRoutedEvent( "WindowResizeThumbDrag", RoutingStrategy.Bubble, typeof( WindowResizeDragEventHandler ), typeof( WindowControl ) );
    public event WindowResizeDragEventHandler WindowResizeThumbDrag
    {
      add { AddHandler( WindowResizeThumbDragEvent, value ); }
      remove { RemoveHandler( WindowResizeThumbDragEvent, value ); }
    }

    /// <summary>
    /// Raised while the header is dragged with the left button: the change is measured from where
    /// the button went down.
    /// </summary>
    public event DragDeltaEventHandler HeaderDragDelta;

    #endregion

    #region Methods

    /// <summary>
    /// The height of the header part; 0 before the template is applied.
    /// </summary>
    public double GetHeaderHeight()
    {
      return ( _headerGrid != null ) ? _headerGrid.ActualHeight : 0d;
    }

    public override void OnApplyTemplate()
    {
      if( _headerGrid != null )
      {
        _headerGrid.MouseLeftButtonDown -= this.HeaderGrid_MouseLeftButtonDown;
        _headerGrid.MouseLeftButtonUp -= this.HeaderGrid_MouseLeftButtonUp;
        _headerGrid.MouseRightButtonUp -= this.HeaderGrid_MouseRightButtonUp;
        _headerGrid.MouseMove -= this.HeaderGrid_MouseMove;
      }
      if( _icon != null )
      {
        _icon.MouseLeftButtonDown -= this.Icon_MouseLeftButtonDown;
      }
      if( _closeButton != null )
      {
        _closeButton.Click -= this.CloseButton_Click;
      }
      if( _maximizeButton != null )
      {
        _maximizeButton.Click -= this.MaximizeButton_Click;
      }
      if( _minimizeButton != null )
      {
        _minimizeButton.Click -= this.MinimizeButton_Click;
      }

      base.OnApplyTemplate();

      _headerGrid = this.GetTemplateChild( PART_HeaderGrid ) as FrameworkElement;
      _icon = this.GetTemplateChild( PART_Icon ) as FrameworkElement;
      _closeButton = this.GetTemplateChild( PART_CloseButton ) as Button;
      _maximizeButton = this.GetTemplateChild( PART_MaximizeButton ) as Button;
      _minimizeButton = this.GetTemplateChild( PART_MinimizeButton ) as Button;

      if( _headerGrid != null )
      {
        _headerGrid.MouseLeftButtonDown += this.HeaderGrid_MouseLeftButtonDown;
        _headerGrid.MouseLeftButtonUp += this.HeaderGrid_MouseLeftButtonUp;
        _headerGrid.MouseRightButtonUp += this.HeaderGrid_MouseRightButtonUp;
        _headerGrid.MouseMove += this.HeaderGrid_MouseMove;
      }
      if( _icon != null )
      {
        _icon.MouseLeftButtonDown += this.Icon_MouseLeftButtonDown;
      }
      if( _closeButton != null )
      {
        _closeButton.Click += this.CloseButton_Click;
      }
      if( _maximizeButton != null )
      {
        _maximizeButton.Click += this.MaximizeButton_Click;
      }
      if( _minimizeButton != null )
      {
        _minimizeButton.Click += this.MinimizeButton_Click;
      }

      foreach( string name in ResizeThumbNames )
      {
        var thumb = this.GetTemplateChild( "PART_" + name ) as Thumb;
        if( thumb != null )
        {
          string thumbID = name;
          thumb.DragDelta += ( sender, e ) => this.RaiseResizeThumbDrag( thumbID, e );
        }
      }
    }

    private void RaiseMouseEvent( RoutedEvent routedEvent, MouseButtonEventArgs e )
    {
      var args = new MouseButtonEventArgs( e.MouseDevice, e.Timestamp, e.ChangedButton )
      {
        RoutedEvent = routedEvent,
        Source = this
      };
      this.RaiseEvent( args );
      e.Handled = args.Handled;
    }

    private void RaiseResizeThumbDrag( string thumbID, DragDeltaEventArgs e )
    {
      var args = new WindowResizeDragEventArgs( thumbID, e.HorizontalChange, e.VerticalChange )
      {
        RoutedEvent = WindowResizeThumbDragEvent,
        Source = this
      };
      this.RaiseEvent( args );
      e.Handled = true;
    }

    private void HeaderGrid_MouseLeftButtonDown( object sender, MouseButtonEventArgs e )
    {
      _headerDragStart = e.GetPosition( this );
      this.RaiseMouseEvent( ( e.ClickCount == 2 ) ? HeaderMouseLeftButtonDoubleClickedEvent : HeaderMouseLeftButtonClickedEvent, e );
    }

    private void HeaderGrid_MouseLeftButtonUp( object sender, MouseButtonEventArgs e )
    {
      _headerDragStart = null;
    }

    private void HeaderGrid_MouseRightButtonUp( object sender, MouseButtonEventArgs e )
    {
      this.RaiseMouseEvent( HeaderMouseRightButtonClickedEvent, e );
    }

    private void HeaderGrid_MouseMove( object sender, MouseEventArgs e )
    {
      if( _headerDragStart == null || e.LeftButton != MouseButtonState.Pressed )
      {
        _headerDragStart = null;
        return;
      }

      Point position = e.GetPosition( this );
      this.HeaderDragDelta?.Invoke( this, new DragDeltaEventArgs( position.X - _headerDragStart.Value.X, position.Y - _headerDragStart.Value.Y ) );
    }

    private void Icon_MouseLeftButtonDown( object sender, MouseButtonEventArgs e )
    {
      this.RaiseMouseEvent( ( e.ClickCount == 2 ) ? HeaderIconDoubleClickedEvent : HeaderIconClickedEvent, e );
    }

    private void CloseButton_Click( object sender, RoutedEventArgs e )
    {
      this.RaiseEvent( new RoutedEventArgs( CloseButtonClickedEvent, this ) );
    }

    private void MaximizeButton_Click( object sender, RoutedEventArgs e )
    {
      this.RaiseEvent( new RoutedEventArgs( MaximizeButtonClickedEvent, this ) );
    }

    private void MinimizeButton_Click( object sender, RoutedEventArgs e )
    {
      this.RaiseEvent( new RoutedEventArgs( MinimizeButtonClickedEvent, this ) );
    }

    #endregion
  }
}
