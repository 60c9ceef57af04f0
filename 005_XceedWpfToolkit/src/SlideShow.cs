/*
 * Shows an ItemsControl's items one at a time and keeps CurrentIndex, CurrentItem and the
 * neighbouring PreviousItem and NextItem in step. Navigation commands change CurrentIndex, and so
 * does a DispatcherTimer while the show is playing. Coercion clamps or wraps the new index. Its
 * change callback refreshes the item properties and starts a slide or fade storyboard on the
 * template's presentation area, and the storyboard's completion refreshes the items again. Setting
 * CurrentItem writes its position back into CurrentIndex, so each of the two properties drives the
 * other. Each command first raises a cancelable bubbling routed event, and a handler that sets
 * Cancel stops the action.
 */
using System;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;

using System.Collections.Specialized;
using Xceed.Wpf.Toolkit.Core;
using Xceed.Wpf.Toolkit.Core.UIAutomation;

namespace Xceed.Wpf.Toolkit
{
  public class SlideShow : ItemsControl
  {
    /// <summary>
    /// Name of the template part that gets the mouse pause handlers and is the target of the
    /// transition storyboards.
    /// </summary>
    private const string PART_PresentationArea = "PART_PresentationArea";

    /// <summary>
    /// Found in OnApplyTemplate. It is null when the template has no such part, and then
    /// MoveAnimation skips the storyboard and runs its completion step at once.
    /// </summary>
    private ContentControl _presentationArea;
    /// <summary>
    /// Drives automatic advancing. It is switched on and off through IsPlaying and paused by the
    /// mouse handlers.
    /// </summary>
    private DispatcherTimer _timer;
    /// <summary>
    /// Set only around the re-index in OnItemsChanged. While it is set, OnCurrentIndexChanged
    /// refreshes the items but neither animates nor overwrites the neighbour properties.
    /// </summary>
    private bool _preventMoveAnimation = false;

    /// <summary>
    /// Points the control at its default style and makes black the default background of every
    /// instance.
    /// </summary>
    static SlideShow()
    {
      FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata( typeof( SlideShow ), new FrameworkPropertyMetadata( typeof( SlideShow ) ) );
      Control.BackgroundProperty.OverrideMetadata( typeof( SlideShow ), new FrameworkPropertyMetadata( new SolidColorBrush( Colors.Black ) ) );
    }

    public SlideShow()
    {
      // The timer is created disabled. Its interval is read from TimeInterval, which still holds
      // its default of 1000 ms here, and later changes arrive through OnIntervalChanged.
      _timer = new DispatcherTimer();
      _timer.Interval = new TimeSpan( 0, 0, 0, 0, this.TimeInterval );
      _timer.Tick += new EventHandler( Timer_Tick );

      // Each binding pairs an executor, which raises a cancelable event before moving, with a
      // CanExecute check that command sources use to enable or disable themselves.
      this.CommandBindings.Add( new CommandBinding( SlideShowCommands.LastItem, ExecuteLastItem, CanExecuteLastItem ) );
      this.CommandBindings.Add( new CommandBinding( SlideShowCommands.FirstItem, ExecuteFirstItem, CanExecuteFirstItem ) );
      this.CommandBindings.Add( new CommandBinding( SlideShowCommands.NextItem, ExecuteNextItem, CanExecuteNextItem ) );
      this.CommandBindings.Add( new CommandBinding( SlideShowCommands.PreviousItem, ExecutePreviousItem, CanExcutePrevioustItem ) );
      this.CommandBindings.Add( new CommandBinding( SlideShowCommands.PlaySlideShow, ExecutePlaySlideShow, CanExecutePlaySlideShow ) );
    }


    #region CurrentItem

    /// <summary>
    /// Identifies the CurrentItem dependency property.
    /// </summary>
    public static readonly DependencyProperty CurrentItemProperty =
        DependencyProperty.Register( "CurrentItem", typeof( SlideShowItem ), typeof( SlideShow ), new FrameworkPropertyMetadata( null, new PropertyChangedCallback( OnCurrentItemChanged ) ) );

    /// <summary>
    /// The displayed item. Setting it moves CurrentIndex to that item's position through
    /// OnCurrentItemChanged.
    /// </summary>
    public SlideShowItem CurrentItem
    {
      get
      {
        return ( SlideShowItem )GetValue( CurrentItemProperty );
      }
      set
      {
        SetValue( CurrentItemProperty, value );
      }
    }

    #endregion

    #region PreviousItem

    /// <summary>
    /// Identifies the PreviousItem dependency property.
    /// </summary>
    public static readonly DependencyProperty PreviousItemProperty =
        DependencyProperty.Register( "PreviousItem", typeof( SlideShowItem ), typeof( SlideShow ), new FrameworkPropertyMetadata( null ) );

    /// <summary>
    /// Normally the item before the current one, wrapping to the last item. During a forward
    /// transition it holds the item being left, and with a single item SetItems leaves it
    /// unchanged.
    /// </summary>
    public SlideShowItem PreviousItem
    {
      get
      {
        return ( SlideShowItem )GetValue( PreviousItemProperty );
      }
      set
      {
        SetValue( PreviousItemProperty, value );
      }
    }

    #endregion

    #region NextItem

    /// <summary>
    /// Identifies the NextItem dependency property.
    /// </summary>
    public static readonly DependencyProperty NextItemProperty =
        DependencyProperty.Register( "NextItem", typeof( SlideShowItem ), typeof( SlideShow ), new FrameworkPropertyMetadata( null ) );

    /// <summary>
    /// Normally the item after the current one, wrapping to the first item. During a backward
    /// transition it holds the item being left.
    /// </summary>
    public SlideShowItem NextItem
    {
      get
      {
        return ( SlideShowItem )GetValue( NextItemProperty );
      }
      set
      {
        SetValue( NextItemProperty, value );
      }
    }

    #endregion


    #region CurrentIndex

    /// <summary>
    /// Identifies the CurrentIndex dependency property.
    /// </summary>
    public static readonly DependencyProperty CurrentIndexProperty =
        DependencyProperty.Register( "CurrentIndex", typeof( int ), typeof( SlideShow ), 
        new FrameworkPropertyMetadata(
            0,
            new PropertyChangedCallback( OnCurrentIndexChanged ),
            new CoerceValueCallback( CoerceCurrentIndex ) ) );

    /// <summary>
    /// Zero-based position of the displayed item, kept in range by CoerceCurrentIndex. Changing it
    /// is what actually moves the show.
    /// </summary>
    public int CurrentIndex
    {
      get
      {
        return ( int )GetValue( CurrentIndexProperty );
      }
      set
      {
        SetValue( CurrentIndexProperty, value );
      }
    }

    #endregion

    #region TimeInterval

    /// <summary>
    /// Identifies the TimeInterval dependency property.
    /// </summary>
    public static readonly DependencyProperty TimeIntervalProperty =
        DependencyProperty.Register( "TimeInterval", typeof( int ), typeof( SlideShow ), new FrameworkPropertyMetadata( 1000, new PropertyChangedCallback( OnIntervalChanged ) ) );

    /// <summary>
    /// Milliseconds between automatic advances. For example, 2500 becomes a 2.5 second timer
    /// interval.
    /// </summary>
    public int TimeInterval
    {
      get
      {
        return ( int )GetValue( TimeIntervalProperty );
      }
      set
      {
        SetValue( TimeIntervalProperty, value );
      }
    }

    #endregion

    #region DisplayCaption

    /// <summary>
    /// Identifies the DisplayCaption dependency property.
    /// </summary>
    public static readonly DependencyProperty DisplayCaptionProperty =
        DependencyProperty.Register( "DisplayCaption", typeof( bool ), typeof( SlideShow ), new FrameworkPropertyMetadata( true ) );

    public bool DisplayCaption
    {
      get
      {
        return ( bool )GetValue( DisplayCaptionProperty );
      }
      set
      {
        SetValue( DisplayCaptionProperty, value );
      }
    }

    #endregion

    #region DisplaySliderNavigationBar

    /// <summary>
    /// Identifies the DisplaySliderNavigationBar dependency property.
    /// </summary>
    public static readonly DependencyProperty DisplaySliderNavigationBarProperty =
        DependencyProperty.Register( "DisplaySliderNavigationBar",
            typeof( bool ),
            typeof( SlideShow ),
            new FrameworkPropertyMetadata( false ) );

    public bool DisplaySliderNavigationBar
    {
      get
      {
        return ( bool )GetValue( DisplaySliderNavigationBarProperty );
      }
      set
      {
        SetValue( DisplaySliderNavigationBarProperty, value );
      }
    }

    #endregion

    #region DisplayNavigationBar

    /// <summary>
    /// Identifies the DisplayNavigationBar dependency property.
    /// </summary>
    public static readonly DependencyProperty DisplayNavigationBarProperty =
        DependencyProperty.Register( "DisplayNavigationBar",
            typeof( bool ),
            typeof( SlideShow ),
            new FrameworkPropertyMetadata( true ) );

    public bool DisplayNavigationBar
    {
      get
      {
        return ( bool )GetValue( DisplayNavigationBarProperty );
      }
      set
      {
        SetValue( DisplayNavigationBarProperty, value );
      }
    }

    #endregion

    #region DisplaySideNavigationButtons

    /// <summary>
    /// Identifies the DisplaySideNavigationButtons dependency property.
    /// </summary>
    public static readonly DependencyProperty DisplaySideNavigationButtonsProperty =
        DependencyProperty.Register( "DisplaySideNavigationButtons",
            typeof( bool ),
            typeof( SlideShow ),
            new FrameworkPropertyMetadata( true ) );

    public bool DisplaySideNavigationButtons
    {
      get
      {
        return ( bool )GetValue( DisplaySideNavigationButtonsProperty );
      }
      set
      {
        SetValue( DisplaySideNavigationButtonsProperty, value );
      }
    }

    #endregion

    #region DisplayPositionInfo

    /// <summary>
    /// Identifies the DisplayPositionInfo dependency property.
    /// </summary>
    public static readonly DependencyProperty DisplayPositionInfoProperty =
        DependencyProperty.Register( "DisplayCountLabel", typeof( bool ), typeof( SlideShow ), new FrameworkPropertyMetadata( true ) );

    public bool DisplayCountLabel
    {
      get
      {
        return ( bool )GetValue( DisplayPositionInfoProperty );
      }
      set
      {
        SetValue( DisplayPositionInfoProperty, value );
      }
    }

    #endregion

    #region AllowLooping

    /// <summary>
    /// Identifies the AllowLooping dependency property.
    /// </summary>
    public static readonly DependencyProperty AllowLoopingProperty =
        DependencyProperty.Register( "AllowLooping", typeof( bool ), typeof( SlideShow ), new FrameworkPropertyMetadata( false ) );

    /// <summary>
    /// When true, coercion wraps indexes that fall off either end, and the Next and Previous
    /// commands stay enabled at the ends as long as there are at least two items.
    /// </summary>
    public bool AllowLooping
    {
      get
      {
        return ( bool )GetValue( AllowLoopingProperty );
      }
      set
      {
        SetValue( AllowLoopingProperty, value );
      }
    }

    #endregion

    #region PauseSlideShowOnMouseOver

    /// <summary>
    /// Identifies the PauseSlideShowOnMouseOver dependency property.
    /// </summary>
    public static readonly DependencyProperty PauseSlideShowOnMouseOverProperty =
        DependencyProperty.Register( "PauseSlideShowOnMouseOver", typeof( bool ), typeof( SlideShow ), new FrameworkPropertyMetadata( false ) );

    /// <summary>
    /// Pauses only the timer. IsPlaying stays true while the pointer is over the presentation area.
    /// </summary>
    public bool PauseSlideShowOnMouseOver
    {
      get
      {
        return ( bool )GetValue( PauseSlideShowOnMouseOverProperty );
      }
      set
      {
        SetValue( PauseSlideShowOnMouseOverProperty, value );
      }
    }

    #endregion


    #region IsPlaying

    /// <summary>
    /// Identifies the IsPlaying dependency property.
    /// </summary>
    public static readonly DependencyProperty IsPlayingProperty =
        DependencyProperty.Register( "IsPlaying", typeof( bool ), typeof( SlideShow ), new FrameworkPropertyMetadata( false, OnIsPlayingChanged ) );

    /// <summary>
    /// Mirrors IsPlaying into the timer, so starting or stopping the show comes down to setting
    /// this property.
    /// </summary>
    private static void OnIsPlayingChanged( DependencyObject sender, DependencyPropertyChangedEventArgs e )
    {
      SlideShow sShow = sender as SlideShow;
      sShow._timer.IsEnabled = sShow.IsPlaying;
    }

    public bool IsPlaying
    {
      get
      {
        return ( bool )GetValue( IsPlayingProperty );
      }
      set
      {
        SetValue( IsPlayingProperty, value );
      }
    }

    #endregion

    #region TransitionMode

    /// <summary>
    /// Identifies the TransitionMode dependency property.
    /// </summary>
    public static readonly DependencyProperty TransitionModeProperty =
        DependencyProperty.Register( "TransitionMode", typeof( TransitionMode ), typeof( SlideShow ), new FrameworkPropertyMetadata( TransitionMode.Sliding ) );

    /// <summary>
    /// Chooses the animation in MoveAnimation. For any value other than Sliding or Fading, no
    /// animation is added to the storyboard.
    /// </summary>
    public TransitionMode TransitionMode
    {
      get
      {
        return ( TransitionMode )GetValue( TransitionModeProperty );
      }
      set
      {
        SetValue( TransitionModeProperty, value );
      }
    }
    #endregion 


    #region Play
    /// <summary>
    /// Executes when the PlaySlideShow Command is executing.
    /// </summary>
    private void CanExecutePlaySlideShow( object sender, CanExecuteRoutedEventArgs e )
    {
      // Playing is allowed only when there is at least one item to show.
      e.CanExecute = ( this.Items.Count > 0 );
    }

    /// <summary>
    /// Executes when the PlaySlideShow Command is executed.
    /// </summary>
    private void ExecutePlaySlideShow( object sender, ExecutedRoutedEventArgs e )
    {
      // Raises Play when starting and Stop when stopping. If a handler cancels, IsPlaying is left
      // as it was.
      if( !this.IsPlaying )
      {
        CancelRoutedEventArgs cancelArgs = new CancelRoutedEventArgs( SlideShow.PlayEvent );
        this.RaiseEvent( cancelArgs );
        if( cancelArgs.Cancel )
          return;
      }
      else
      {
        CancelRoutedEventArgs cancelArgs = new CancelRoutedEventArgs( SlideShow.StopEvent );
        this.RaiseEvent( cancelArgs );
        if( cancelArgs.Cancel )
          return;
      }
      this.IsPlaying = !this.IsPlaying;
    }
    #endregion

    #region ExecutePreviousItem
    /// <summary>
    /// Executes when the PreviousItem Command is executing.
    /// </summary>
    private void CanExcutePrevioustItem( object sender, System.Windows.Input.CanExecuteRoutedEventArgs e )
    {
      // Enabled when not at the first item, or when looping can wrap, which needs at least two
      // items. For example, index 0 of 3 with looping still allows Previous, and coercion turns
      // the resulting -1 into 2.
      e.CanExecute = ( ( this.CurrentIndex > 0 ) || ( this.AllowLooping && ( this.Items.Count > 1 ) ) );
    }

    /// <summary>
    /// Executes when the PreviousItem Command is executed.
    /// </summary>
    private void ExecutePreviousItem( object sender, System.Windows.Input.ExecutedRoutedEventArgs e )
    {
      // The event is raised before anything changes, so a handler can veto the move.
      CancelRoutedEventArgs cancelArgs = new CancelRoutedEventArgs( SlideShow.PreviousEvent );
      this.RaiseEvent( cancelArgs );
      if( cancelArgs.Cancel )
        return;

      ExecutePreviousItemCore();
    }

    #endregion

    #region ExecuteNextItem
    /// <summary>
    /// Executes when the NextItem Command is executing.
    /// </summary>
    private void CanExecuteNextItem( object sender, System.Windows.Input.CanExecuteRoutedEventArgs e )
    {
      // For example, with 4 items at index 3 and no looping, 3 < 3 is false, so the command is
      // disabled.
      e.CanExecute = ( ( this.CurrentIndex < ( this.Items.Count - 1 ) ) || ( this.AllowLooping && ( this.Items.Count > 1 ) ) );
    }

    /// <summary>
    /// Executes when the NextItem Command is executed.
    /// </summary>
    private void ExecuteNextItem( object sender, System.Windows.Input.ExecutedRoutedEventArgs e )
    {
      CancelRoutedEventArgs cancelArgs = new CancelRoutedEventArgs( SlideShow.NextEvent );
      this.RaiseEvent( cancelArgs );
      if( cancelArgs.Cancel )
        return;

      ExecuteNextItemCore();
    }
    #endregion

    #region ExecuteFirstItem
    /// <summary>
    /// Executes when the FirstItem Command is executing.
    /// </summary>
    private void CanExecuteFirstItem( object sender, System.Windows.Input.CanExecuteRoutedEventArgs e )
    {
      e.CanExecute = ( CurrentIndex != 0 );
    }

    /// <summary>
    /// Executes when the FirstItem Command is executed.
    /// </summary>
    private void ExecuteFirstItem( object sender, System.Windows.Input.ExecutedRoutedEventArgs e )
    {
      CancelRoutedEventArgs cancelArgs = new CancelRoutedEventArgs( SlideShow.FirstEvent );
      this.RaiseEvent( cancelArgs );
      if( cancelArgs.Cancel )
        return;

      ExecuteFirstItemCore();
    }
    #endregion

    #region ExecuteLastItem 
    /// <summary>
    /// Executes when the LastItem Command is executing.
    /// </summary>
    private void CanExecuteLastItem( object sender, System.Windows.Input.CanExecuteRoutedEventArgs e )
    {
      // Requires at least one item and that the last item is not already showing.
      e.CanExecute = this.Items.Count > 0 && CurrentIndex != this.Items.Count - 1;
    }

    /// <summary>
    /// Executes when the LastItem Command is executed.
    /// </summary>
    private void ExecuteLastItem( object sender, System.Windows.Input.ExecutedRoutedEventArgs e )
    {
      CancelRoutedEventArgs cancelArgs = new CancelRoutedEventArgs( SlideShow.LastEvent );
      this.RaiseEvent( cancelArgs );
      if( cancelArgs.Cancel )
        return;

      ExecuteLastItemCore();
    }
    #endregion

    /// <summary>
    /// First sets CurrentItem from an index that may have been set before the template existed. It
    /// then moves the mouse handlers from any earlier presentation area to the new one, so
    /// reapplying a template neither leaves handlers on the old element nor adds them twice.
    /// </summary>
    public override void OnApplyTemplate()
    {
      base.OnApplyTemplate();
      if( this.Items.Count > 0 )
        this.CurrentItem = ( SlideShowItem )this.Items[ this.CurrentIndex ];


      if( null != _presentationArea )
      {
        _presentationArea.MouseEnter -= _presentationArea_MouseEnter;
        _presentationArea.MouseLeave -= _presentationArea_MouseLeave;
      }

      _presentationArea = this.Template.FindName( PART_PresentationArea, this ) as ContentControl;

      if( null != _presentationArea )
      {
        _presentationArea.MouseEnter += _presentationArea_MouseEnter;
        _presentationArea.MouseLeave += _presentationArea_MouseLeave;
      }
    }

    protected override void OnItemsChanged( NotifyCollectionChangedEventArgs e )
    {
      // Position of the displayed item in the collection, or -1 if that item was removed. Coercion
      // then turns -1 into 0, or into the last index when looping.
      var oldIndex = this.Items.IndexOf( CurrentItem );
      base.OnItemsChanged( e );

      // The flag keeps this re-index from animating. SetItems is called afterwards because an
      // unchanged index raises no change callback.
      _preventMoveAnimation = true;
      this.CurrentIndex = oldIndex;
      _preventMoveAnimation = false;

      SetItems( this.CurrentIndex );
    }

    protected override AutomationPeer OnCreateAutomationPeer()
    {
      return new GenericAutomationPeer( this );
    }

    /// <summary>
    /// Sliding animates the presentation area's left margin from ActualWidth times direction to 0
    /// over 0.6 s. For example, with a width of 800 and direction 1 the content starts 800 px to
    /// the right, and with -1 it starts 800 px to the left. Fading animates opacity from 0 to 1
    /// over 0.5 s. Both animations ease out with power 2.
    /// </summary>
    private void MoveAnimation( int direction )
    {
      PowerEase easeFunction = new PowerEase();
      easeFunction.Power = 2;
      easeFunction.EasingMode = EasingMode.EaseOut;

      Storyboard sb = new Storyboard();

      if( this.TransitionMode == TransitionMode.Sliding )
      {
        ThicknessAnimation animation = new ThicknessAnimation();
        animation.From = new Thickness( this.ActualWidth * direction, 0, 0, 0 );
        animation.To = new Thickness( 0, 0, 0, 0 );
        animation.Duration = new Duration( TimeSpan.FromSeconds( 0.6 ) );
        animation.EasingFunction = easeFunction;


        sb.Children.Add( animation );
        Storyboard.SetTargetName( animation, PART_PresentationArea );
        Storyboard.SetTargetProperty( animation, new PropertyPath( FrameworkElement.MarginProperty ) );
      }
      else if( this.TransitionMode == TransitionMode.Fading )
      {
        DoubleAnimation animation = new DoubleAnimation();
        animation.From = 0;
        animation.To = 1;
        animation.Duration = new Duration( TimeSpan.FromSeconds( 0.5 ) );
        animation.EasingFunction = easeFunction;

        Storyboard.SetTargetName( animation, PART_PresentationArea );
        Storyboard.SetTargetProperty( animation, new PropertyPath( FrameworkElement.OpacityProperty ) );
        sb.Children.Add( animation );
      }

      // Completion restores the normal neighbour properties that OnCurrentIndexChanged replaced
      // for the transition.
      sb.Completed += ( s, e ) =>
      {
        StoryboardCompleted();
      };

      // Without a presentation area there is nothing to animate, so the completion step runs at
      // once and the item properties still end up consistent.
      if( _presentationArea == null )
      {
        StoryboardCompleted();
        return;
      }
      sb.Begin( _presentationArea );
    }

    private void StoryboardCompleted()
    {
      SetItems( this.CurrentIndex );
    }

    /// <summary>
    /// Advances through the core method directly, so no Next event is raised and the NextItem
    /// CanExecute check is never consulted. At the last item without looping the index stays put
    /// while the timer keeps ticking.
    /// </summary>
    private void Timer_Tick( object sender, EventArgs e )
    {
      ExecuteNextItemCore();
    }

    /// <summary>
    /// Fills CurrentItem and its wrapped neighbours. For example, with 3 items at index 2, next is
    /// 0 and previous is 1. An empty collection clears all three properties.
    /// </summary>
    private void SetItems( int newCurrentIndex )
    {
      if( this.Items.Count == 0 )
      {
        this.CurrentItem = null;
        this.PreviousItem = null;
        this.NextItem = null;
      }
      else
      {
        // The end checks read CurrentIndex while the offsets use the argument. In every call shown
        // the argument equals the current CurrentIndex value.
        int nextIndex = ( CurrentIndex == this.Items.Count - 1 ) ? 0 : newCurrentIndex + 1;
        int prevIndex = ( CurrentIndex == 0 ) ? this.Items.Count - 1 : newCurrentIndex - 1;

        // Setting CurrentItem feeds back through OnCurrentItemChanged into CurrentIndex. Because
        // the item sits at this index, the value stays the same, unless the same item also appears
        // earlier in Items, in which case IndexOf moves the index to that first occurrence.
        this.CurrentItem = ( SlideShowItem )this.Items[ newCurrentIndex ];
        // With one item both neighbour indexes equal the current index, so PreviousItem and
        // NextItem keep whatever they held before.
        if( prevIndex != newCurrentIndex )
          this.PreviousItem = ( SlideShowItem )this.Items[ prevIndex ];
        if( nextIndex != newCurrentIndex )
          this.NextItem = ( SlideShowItem )this.Items[ nextIndex ];
      }
    }

    private void ExecuteNextItemCore()
    {
      // With one item this returns early, so no transition plays.
      if( this.Items.Count == 1 )
        return;

      // The index goes past the end only when looping, and coercion then wraps it. For example, 3
      // items at index 2 with looping gives 3, which is coerced to 0. Since 0 < 2,
      // OnCurrentIndexChanged treats this as a backward move.
      if( ( CurrentIndex != ( Items.Count - 1 ) ) ||
          ( ( CurrentIndex == ( Items.Count - 1 ) ) && AllowLooping ) )
      {
        this.CurrentIndex++;
      }
    }

    private void ExecuteLastItemCore()
    {
      this.CurrentIndex = ( this.Items.Count - 1 );
    }

    private void ExecutePreviousItemCore()
    {
      if( this.Items.Count == 1 )
        return;

      // At index 0 with looping the index drops to -1, which coercion maps to the last index.
      if( ( CurrentIndex != 0 ) ||
          ( ( CurrentIndex == 0 ) && AllowLooping ) )
      {
        this.CurrentIndex--;
      }
    }

    private void ExecuteFirstItemCore()
    {
      this.CurrentIndex = 0;
    }

    /// <summary>
    /// Clamps without looping and wraps with looping. For 5 items with looping, 5 becomes 0 and -1
    /// becomes 4; without looping, 5 becomes 4 and -1 becomes 0. Larger overshoots land at the same
    /// ends, so 7 becomes 0 with looping. With an empty collection and no looping, a non-negative
    /// value becomes -1.
    /// </summary>
    private static object CoerceCurrentIndex( DependencyObject sender, object value )
    {
      SlideShow sShow = sender as SlideShow;
      int val = ( int )value;

      if( val >= sShow.Items.Count && sShow.AllowLooping )
        val = 0;

      if( val >= sShow.Items.Count && !sShow.AllowLooping )
        val = sShow.Items.Count - 1;
      else if( val < 0 && sShow.AllowLooping )
        val = sShow.Items.Count - 1;
      else if( val < 0 && !sShow.AllowLooping )
        val = 0;

      return val;
    }

    private static void OnCurrentIndexChanged( DependencyObject sender, DependencyPropertyChangedEventArgs e )
    {
      SlideShow slideShow = sender as SlideShow;
      if( slideShow != null )
        slideShow.OnCurrentIndexChanged( ( int )e.OldValue, ( int )e.NewValue );
    }

    /// <summary>
    /// Refreshes the items first. For a real move it then sets one neighbour to the item being left
    /// and clears the other, so the transition pairs the old and new items, and MoveAnimation's
    /// completion restores the normal neighbours. A move from or to -1 skips the animation.
    /// </summary>
    protected virtual void OnCurrentIndexChanged( int oldValue, int newValue )
    {
      this.SetItems( newValue );

      if( !_preventMoveAnimation )
      {
        if( ( oldValue >= 0 ) && ( newValue >= 0 ) )
        {
          object oldItem = this.Items[ oldValue ];

          // Direction comes only from comparing indexes: a higher index slides in from the right
          // with direction 1, and a lower one slides in from the left.
          if( newValue > oldValue )
          {
            this.PreviousItem = oldItem as SlideShowItem;
            this.NextItem = null;
            this.MoveAnimation( 1 );
          }
          else
          {
            this.NextItem = oldItem as SlideShowItem;
            this.PreviousItem = null;
            this.MoveAnimation( -1 );
          }
        }
      }
    }

    private static void OnCurrentItemChanged( DependencyObject sender, DependencyPropertyChangedEventArgs e )
    {
      SlideShow slideShow = sender as SlideShow;
      if( slideShow != null )
        slideShow.OnCurrentItemChanged( ( SlideShowItem )e.OldValue, ( SlideShowItem )e.NewValue );
    }

    /// <summary>
    /// Keeps the index in step with a directly set item. An item not in Items gives -1, which
    /// coercion turns into 0, or into the last index when looping.
    /// </summary>
    protected virtual void OnCurrentItemChanged( SlideShowItem oldValue, SlideShowItem newValue )
    {
      this.CurrentIndex = this.Items.IndexOf( newValue );
    }

    private static void OnIntervalChanged( DependencyObject sender, DependencyPropertyChangedEventArgs e )
    {
      SlideShow sShow = sender as SlideShow;
      // The new value is taken as milliseconds.
      sShow._timer.Interval = new TimeSpan( 0, 0, 0, 0, ( int )e.NewValue );
    }

    /// <summary>
    /// Pauses only the timer and leaves IsPlaying true, so MouseLeave can resume. If the show is
    /// not playing, neither handler touches the timer.
    /// </summary>
    private void _presentationArea_MouseEnter( object sender, MouseEventArgs e )
    {
      if( this.PauseSlideShowOnMouseOver && this.IsPlaying )
        _timer.IsEnabled = false;
    }

    private void _presentationArea_MouseLeave( object sender, MouseEventArgs e )
    {
      if( this.PauseSlideShowOnMouseOver && this.IsPlaying )
        _timer.IsEnabled = true;
    }

    #region Routed Events

    /// <summary>
    /// Each of these events bubbles from the control and carries CancelRoutedEventArgs. Setting
    /// Cancel in a handler stops the matching command before it changes anything.
    /// </summary>
    public static readonly RoutedEvent NextEvent = EventManager.RegisterRoutedEvent( "Next", RoutingStrategy.Bubble, typeof( NextRoutedEventHandler ), typeof( SlideShow ) );
    public event NextRoutedEventHandler Next
    {
      add
      {
        this.AddHandler( NextEvent, value );
      }
      remove
      {
        this.RemoveHandler( NextEvent, value );
      }
    }

    public static readonly RoutedEvent PreviousEvent = EventManager.RegisterRoutedEvent( "Previous", RoutingStrategy.Bubble, typeof( PreviousRoutedEventHandler ), typeof( SlideShow ) );
    public event PreviousRoutedEventHandler Previous
    {
      add
      {
        this.AddHandler( PreviousEvent, value );
      }
      remove
      {
        this.RemoveHandler( PreviousEvent, value );
      }
    }

    public static readonly RoutedEvent FirstEvent = EventManager.RegisterRoutedEvent( "First", RoutingStrategy.Bubble, typeof( FirstRoutedEventHandler ), typeof( SlideShow ) );
    public event FirstRoutedEventHandler First
    {
      add
      {
        this.AddHandler( FirstEvent, value );
      }
      remove
      {
        this.RemoveHandler( FirstEvent, value );
      }
    }

    public static readonly RoutedEvent LastEvent = EventManager.RegisterRoutedEvent( "Last", RoutingStrategy.Bubble, typeof( LastRoutedEventHandler ), typeof( SlideShow ) );
    public event LastRoutedEventHandler Last
    {
      add
      {
        this.AddHandler( LastEvent, value );
      }
      remove
      {
        this.RemoveHandler( LastEvent, value );
      }
    }

    /// <summary>
    /// Play and Stop are both raised by the PlaySlideShow command, Play when the show is stopped
    /// and Stop when it is playing.
    /// </summary>
    public static readonly RoutedEvent PlayEvent = EventManager.RegisterRoutedEvent( "Play", RoutingStrategy.Bubble, typeof( PlayRoutedEventHandler ), typeof( SlideShow ) );
    public event PlayRoutedEventHandler Play
    {
      add
      {
        this.AddHandler( PlayEvent, value );
      }
      remove
      {
        this.RemoveHandler( PlayEvent, value );
      }
    }

    public static readonly RoutedEvent StopEvent = EventManager.RegisterRoutedEvent( "Stop", RoutingStrategy.Bubble, typeof( StopRoutedEventHandler ), typeof( SlideShow ) );
    public event StopRoutedEventHandler Stop
    {
      add
      {
        this.AddHandler( StopEvent, value );
      }
      remove
      {
        this.RemoveHandler( StopEvent, value );
      }
    }


    #region Delegates
    /// <summary>
    /// All six delegates share one signature, so any handler can set Cancel on the arguments it
    /// receives.
    /// </summary>
    public delegate void FirstRoutedEventHandler( object sender, CancelRoutedEventArgs e );
    public delegate void LastRoutedEventHandler( object sender, CancelRoutedEventArgs e );
    public delegate void NextRoutedEventHandler( object sender, CancelRoutedEventArgs e );
    public delegate void PlayRoutedEventHandler( object sender, CancelRoutedEventArgs e );
    public delegate void PreviousRoutedEventHandler( object sender, CancelRoutedEventArgs e );
    public delegate void StopRoutedEventHandler( object sender, CancelRoutedEventArgs e );
    #endregion

    #endregion
  }
}
