using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace Xceed.Wpf.Toolkit
{
  /// <summary>
  /// A panel that slides in over a corner of its owner while IsOpen is true and slides out when it
  /// turns false. Toasts at the same corner of the same owner stack (MaterialToastAdornerManager).
  /// The toast is arranged at the owner's top left; its TranslateTransform holds its position.
  /// </summary>
  public class MaterialToast : ContentControl
  {
    #region Members

    private static readonly MaterialToastAdornerManager _adornerManager = new MaterialToastAdornerManager();
    private static readonly Duration AnimationDuration = new Duration( TimeSpan.FromMilliseconds( 300 ) );

    private readonly FrameworkElement _owner;

    /// <summary>
    /// How far the toast has moved in from its hidden place along the sliding axis.
    /// </summary>
    private double _slideOffset;
    private bool _isShown;

    #endregion

    #region Constructors

    static MaterialToast()
    {
      DefaultStyleKeyProperty.OverrideMetadata( typeof( MaterialToast ), new FrameworkPropertyMetadata( typeof( MaterialToast ) ) );
    }

    public MaterialToast( FrameworkElement owner )
    {
      _owner = owner;
      this.IsAnimatingOpacity = true;
      this.HorizontalAlignment = HorizontalAlignment.Left;
      this.VerticalAlignment = VerticalAlignment.Top;
      this.RenderTransform = new TranslateTransform();
      // The close command of the toast's content (e.g. a menu's close button) closes the toast.
      this.CommandBindings.Add( new System.Windows.Input.CommandBinding( MaterialToastCommands.Close, ( sender, e ) => this.SetCurrentValue( IsOpenProperty, false ) ) );
    }

    #endregion

    #region Properties

    /// <summary>
    /// The element given at creation; may be null (see GetOwner).
    /// </summary>
    public FrameworkElement Owner
    {
      get
      {
        return _owner;
      }
    }

    /// <summary>
    /// Also fades the toast in and out while it slides.
    /// </summary>
    public bool IsAnimatingOpacity
    {
      get;
      set;
    }

    #region IsOpen

    public static readonly DependencyProperty IsOpenProperty = DependencyProperty.Register( "IsOpen", typeof( bool ), typeof( MaterialToast ),
      new FrameworkPropertyMetadata( false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnIsOpenChanged ) );

    public bool IsOpen
    {
      get
      {
        return ( bool )GetValue( IsOpenProperty );
      }
      set
      {
        SetValue( IsOpenProperty, value );
      }
    }

    private static void OnIsOpenChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
    {
      ( ( MaterialToast )d ).OnIsOpenChanged( ( bool )e.OldValue, ( bool )e.NewValue );
    }

    protected virtual void OnIsOpenChanged( bool oldValue, bool newValue )
    {
      if( newValue )
      {
        this.ShowToast();
      }
      else
      {
        this.HideToast();
      }
    }

    #endregion //IsOpen

    #region Location

    public static readonly DependencyProperty LocationProperty = DependencyProperty.Register( "Location", typeof( MaterialToastLocationEnum ), typeof( MaterialToast ), new UIPropertyMetadata( MaterialToastLocationEnum.TopLeft ) );

    public MaterialToastLocationEnum Location
    {
      get
      {
        return ( MaterialToastLocationEnum )GetValue( LocationProperty );
      }
      set
      {
        SetValue( LocationProperty, value );
      }
    }

    #endregion //Location

    #region SlidingDirection

    /// <summary>
    /// Horizontal: the toast slides in from the left or right edge; Vertical: from the top or
    /// bottom edge.
    /// </summary>
    public static readonly DependencyProperty SlidingDirectionProperty = DependencyProperty.Register( "SlidingDirection", typeof( Orientation ), typeof( MaterialToast ), new UIPropertyMetadata( Orientation.Horizontal ) );

    public Orientation SlidingDirection
    {
      get
      {
        return ( Orientation )GetValue( SlidingDirectionProperty );
      }
      set
      {
        SetValue( SlidingDirectionProperty, value );
      }
    }

    #endregion //SlidingDirection

    #endregion

    #region Events

    public static readonly RoutedEvent HideCompletedEvent = EventManager.RegisterRoutedEvent( "HideCompleted", RoutingStrategy.Bubble, typeof( RoutedEventHandler ), typeof( MaterialToast ) );

    /// <summary>
    /// Raised once the toast has slid out and left its owner.
    /// </summary>
    public event RoutedEventHandler HideCompleted
    {
      add
      {
        AddHandler( HideCompletedEvent, value );
      }
      remove
      {
        RemoveHandler( HideCompletedEvent, value );
      }
    }

    #endregion

    #region Methods

    /// <summary>
    /// The owner given at creation, or the application's main window when there was none.
    /// </summary>
    public FrameworkElement GetOwner()
    {
      if( _owner != null )
        return _owner;

      return ( Application.Current != null ) ? Application.Current.MainWindow : null;
    }

    /// <summary>
    /// Moves the toast along its sliding axis by offset: inwards when showing, back out when
    /// hiding. The move is added to the storyboard as an animation.
    /// </summary>
    internal void MoveToast( double offset, bool isShowing, Storyboard storyboard )
    {
      _slideOffset += isShowing ? offset : -offset;
      Point target = this.GetPosition();

      var animation = new DoubleAnimation( this.SlidingDirection == Orientation.Horizontal ? target.X : target.Y, AnimationDuration )
      {
        EasingFunction = new CubicEase { EasingMode = EasingMode.EaseOut }
      };
      Storyboard.SetTarget( animation, this );
      Storyboard.SetTargetProperty( animation, new PropertyPath( this.SlidingDirection == Orientation.Horizontal
        ? "(UIElement.RenderTransform).(TranslateTransform.X)"
        : "(UIElement.RenderTransform).(TranslateTransform.Y)" ) );
      storyboard.Children.Add( animation );
    }

    /// <summary>
    /// Stops the moves and puts the toast where its last move ends.
    /// </summary>
    internal void SetFinalPosition()
    {
      Point position = this.GetPosition();
      var transform = new TranslateTransform( position.X, position.Y );
      this.RenderTransform = transform;
    }

    internal void WindowOwner_SizeChanged( object sender, SizeChangedEventArgs e )
    {
      // A toast at a right or bottom corner follows the owner's edge.
      this.SetFinalPosition();
    }

    private void ShowToast()
    {
      if( _isShown )
        return;

      _adornerManager.CreateAdorner( this );
      if( VisualTreeHelper.GetParent( this ) == null )
        return;

      _isShown = true;
      _slideOffset = 0;
      this.SetFinalPosition();

      var storyboard = new Storyboard();
      _adornerManager.ShowToast( this, storyboard );
      this.AddOpacityAnimation( storyboard, 0d, 1d );
      storyboard.Begin();
    }

    private void HideToast()
    {
      if( !_isShown )
        return;

      _isShown = false;
      var storyboard = new Storyboard();
      _adornerManager.HideToast( this, storyboard );
      this.AddOpacityAnimation( storyboard, 1d, 0d );
      storyboard.Completed += ( sender, e ) =>
      {
        _adornerManager.SetToastsFinalPosition( this );
        _adornerManager.RemoveAdorner( this );
        this.RaiseEvent( new RoutedEventArgs( HideCompletedEvent, this ) );
      };
      storyboard.Begin();
    }

    private void AddOpacityAnimation( Storyboard storyboard, double from, double to )
    {
      if( !this.IsAnimatingOpacity )
        return;

      var animation = new DoubleAnimation( from, to, AnimationDuration );
      Storyboard.SetTarget( animation, this );
      Storyboard.SetTargetProperty( animation, new PropertyPath( UIElement.OpacityProperty ) );
      storyboard.Children.Add( animation );
    }

    /// <summary>
    /// The toast's top left in its owner for the current slide offset: hidden just outside the
    /// edge it slides from when the offset is 0, and pinned to the corner of its Location on the
    /// other axis.
    /// </summary>
    private Point GetPosition()
    {
      Size container = this.GetContainerSize();
      bool isRight = ( this.Location == MaterialToastLocationEnum.TopRight || this.Location == MaterialToastLocationEnum.BottomRight );
      bool isBottom = ( this.Location == MaterialToastLocationEnum.BottomLeft || this.Location == MaterialToastLocationEnum.BottomRight );
      double width = this.ActualWidth;
      double height = this.ActualHeight;

      double x = isRight ? container.Width - width : 0d;
      double y = isBottom ? container.Height - height : 0d;

      if( this.SlidingDirection == Orientation.Horizontal )
      {
        x = isRight ? container.Width - _slideOffset : -width + _slideOffset;
      }
      else
      {
        y = isBottom ? container.Height - _slideOffset : -height + _slideOffset;
      }
      return new Point( x, y );
    }

    /// <summary>
    /// The size of the element the toast lies over: a window's content, or the owner itself.
    /// </summary>
    private Size GetContainerSize()
    {
      FrameworkElement owner = this.GetOwner();
      var window = owner as Window;
      var container = ( window != null ) ? window.Content as FrameworkElement : owner;
      return ( container != null ) ? new Size( container.ActualWidth, container.ActualHeight ) : new Size();
    }

    #endregion
  }
}
