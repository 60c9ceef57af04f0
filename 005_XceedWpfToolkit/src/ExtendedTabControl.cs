/*
 * Extends TabControl so that tabs which do not fit the tab strip are hidden and can be scrolled
 * with previous/next commands. It also adds a drop-down list of tab headers, add/remove commands,
 * drag-and-drop reordering, and optional per-tab cached content shown through a Decorator.
 * OnItemsChanged records what kind of change happened and which items changed. UpdateTabItems then
 * rebuilds the header list and queues UpdateTabPanelLayout on the dispatcher. That pass uses the
 * recorded action to set each tab to Visible, Hidden or Collapsed. The visible window is held in
 * _scrollIndex and _lastVisibleTabIndex. A snapshot of containers and their first/last visible
 * indexes, taken after each layout, lets the next change restore the window before adjusting it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using Xceed.Wpf.Toolkit.Core.UIAutomation;
using Xceed.Wpf.Toolkit.Core.Utilities;

namespace Xceed.Wpf.Toolkit
{
  /// <summary>
  /// The named parts are looked up in OnApplyTemplate; a part the template lacks leaves its field
  /// null, and the layout methods that need it return without doing anything.
  /// </summary>
  [TemplatePart(Name = PART_SelectedContentHost, Type = typeof(ContentPresenter))]
  [TemplatePart(Name = PART_ScrollViewerPanel, Type = typeof(ScrollViewer))]
  [TemplatePart(Name = PART_TabPanel, Type = typeof(TabPanel))]
  [TemplatePart(Name = PART_TabList, Type = typeof(ComboBox))]
  public class ExtendedTabControl : TabControl
  {
    #region Constants

    /// <summary>
    /// Template part names passed to Template.FindName; they must match the x:Name values used in
    /// the control template.
    /// </summary>
    private const string PART_SelectedContentHost = "PART_SelectedContentHost";
    private const string PART_ScrollViewerPanel = "PART_ScrollViewerPanel";
    private const string PART_TabPanel = "PART_TabPanel";
    private const string PART_TabList = "PART_TabList";
    /// <summary>
    /// Drop-down of tab headers taken from the template; its handlers are moved to the new instance
    /// whenever the template is re-applied.
    /// </summary>
    private ComboBox _tabListComboBox;
    private ScrollViewer _scrollViewer;
    private TabPanel _tabPanel;
    /// <summary>
    /// Index in Items of the first visible tab, i.e. the left edge of the visible window; FindIndex
    /// makes it -1 when no tab is visible.
    /// </summary>
    private int _scrollIndex;
    /// <summary>
    /// Set when _tabListValues is rebuilt, so the next drop-down opening swaps in the new list.
    /// </summary>
    private bool _newTabList;
    /// <summary>
    /// Index of the last visible tab, the right edge of the window; ArrangeTabItems and the
    /// next/previous commands move it one tab at a time.
    /// </summary>
    private int _lastVisibleTabIndex;
    /// <summary>
    /// Width (or height below) of the scroll viewer captured at each arrange pass; tabs are shown
    /// until their summed size reaches it.
    /// </summary>
    private double _tabPanelAllocatedWidth;
    private double _tabPanelAllocatedHeight;
    /// <summary>
    /// One header string per item, in Items order, so a drop-down index is also an Items index.
    /// </summary>
    private ObservableCollection<string> _tabListValues;
    /// <summary>
    /// Pointer position at left-button down, relative to the window root, used as the origin for
    /// the drag threshold test.
    /// </summary>
    private Point _startPoint;
    /// <summary>
    /// True only while DoDragDrop is running; UpdateTabItems and the MoveOrReplace layout path skip
    /// their work while it is set.
    /// </summary>
    private bool _isDragging;
    /// <summary>
    /// Becomes true once the pointer is over the dragged tab or a drag scroll happened; DragOver
    /// only swaps tabs while it is true and clears it after each swap.
    /// </summary>
    private bool _isMouseOverDraggingItem;
    /// <summary>
    /// Item lists from the last Add or Remove notification, read later by the deferred layout pass.
    /// </summary>
    private IList _itemsToAdd;
    private IList _itemsToRemove;
    /// <summary>
    /// Items index of the selected item, read during a Remove notification; it is -1 when the
    /// selected item is no longer in Items.
    /// </summary>
    private int _currentSelectedTabIndex;
    /// <summary>
    /// Last recorded selected index; null means nothing is recorded, and SelectionChanged then
    /// forces SelectedIndex back to -1.
    /// </summary>
    private int? _previousSelectedTabIndex;
    /// <summary>
    /// First and last visible indexes read from the container snapshot; ResetVisibleIndexes and
    /// ResetVisibleTabItems rebuild the window from them.
    /// </summary>
    private int _previousFirstVisibleTabItemIndex;
    private int _previousLastVisibleTabItemIndex;
    /// <summary>
    /// Containers taken by index after each layout pass; during an Add pass its Count is the old
    /// item count, so indexes from Count upward are the new tabs.
    /// </summary>
    private List<TabItem> _previousTabItemsCollection;
    /// <summary>
    /// Kind of collection change waiting for the next horizontal layout pass; it is set back to
    /// None when that pass completes without returning early.
    /// </summary>
    private CollectionChangedAction _collectionChangedAction;
    /// <summary>
    /// True only for the synchronous layout call made from SizeChanged; it makes
    /// UpdateTabPanelLayout skip the vertical layout.
    /// </summary>
    private bool _isSizeChanged;
    /// <summary>
    /// Milliseconds ScrollTo blocks before scrolling one tab while a drag is at the edge of the
    /// visible window.
    /// </summary>
    private const int _scrollDelay = 300;

    #endregion //Constants

    #region CachedContentTemplate

    /// <summary>
    /// Given to each ContentControl the cache manager creates; it is read only when a tab's cached
    /// control is first built, so later changes do not reach existing ones.
    /// </summary>
    public DataTemplate CachedContentTemplate
    {
      get { return ( DataTemplate )GetValue( CachedContentTemplateProperty ); }
      set { SetValue( CachedContentTemplateProperty, value ); }
    }

    public static readonly DependencyProperty CachedContentTemplateProperty = DependencyProperty.Register( "CachedContentTemplate", typeof( DataTemplate ), typeof( ExtendedTabControl ),
      new UIPropertyMetadata( null ) );

    #endregion //CachedContentTemplate

    #region CacheTabControl

    public static ExtendedTabControl GetCacheTabControl( DependencyObject obj )
    {
      return ( ExtendedTabControl )obj.GetValue( CacheTabControlProperty );
    }

    public static void SetCacheTabControl( DependencyObject obj, ExtendedTabControl value )
    {
      obj.SetValue( CacheTabControlProperty, value );
    }

    /// <summary>
    /// Attached to a Decorator in the template to make it the host for cached tab content.
    /// </summary>
    public static readonly DependencyProperty CacheTabControlProperty = DependencyProperty.RegisterAttached( "CacheTabControl", typeof( ExtendedTabControl ), typeof( ExtendedTabControl ),
      new UIPropertyMetadata( null, OnCacheTabControlPropertyChanged ) );

    /// <summary>
    /// Acts only when the target is a Decorator and the new value is an ExtendedTabControl, so
    /// clearing the property does nothing. The first attach creates the manager and stores it on
    /// the control; later attaches move it to the new decorator. The current selection is pushed at
    /// once because the manager only reacts to later SelectionChanged events.
    /// </summary>
    private static void OnCacheTabControlPropertyChanged( DependencyObject obj, DependencyPropertyChangedEventArgs args )
    {
      var decorator = obj as Decorator;
      if( decorator == null )
        return;

      var tabControl = args.NewValue as ExtendedTabControl;
      if( tabControl == null )
        return;

      var manager = tabControl.CacheContentManager as ExtendedTabControlCacheContentManager;

      if( manager == null )
      {
        manager = new ExtendedTabControlCacheContentManager( tabControl, decorator );
        tabControl.CacheContentManager = manager;
      }
      else
        manager.ReplaceDecorator( decorator );

      manager.UpdateSelectedTabItemCacheContent( tabControl.SelectedItem );
    }

    public bool CacheTabItems
    {
      get { return ( bool )GetValue( CacheTabItemsProperty ); }
      set { SetValue( CacheTabItemsProperty, value ); }
    }

    public static readonly DependencyProperty CacheTabItemsProperty =
      DependencyProperty.Register( "CacheTabItems", typeof( bool ), typeof( ExtendedTabControl ),
                                    new PropertyMetadata( false, null ) );

    #endregion //CacheTabControl

    #region PreviousNextButtonsPosition

    /// <summary>
    /// Defaults to AfterTabItems.
    /// </summary>
    public PreviousNextButtonsPosition PreviousNextButtonsPosition
    {
      get
      {
        return ( PreviousNextButtonsPosition )GetValue( PreviousNextButtonsPositionProperty );
      }
      set
      {
        SetValue( PreviousNextButtonsPositionProperty, value );
      }
    }

    public static readonly DependencyProperty PreviousNextButtonsPositionProperty =
      DependencyProperty.Register( "PreviousNextButtonsPosition", typeof( PreviousNextButtonsPosition ), typeof( ExtendedTabControl ),
      new UIPropertyMetadata( PreviousNextButtonsPosition.AfterTabItems ) );

    #endregion //PreviousNextButtonsPosition

    #region AddButtonStyle

    public Style AddButtonStyle
    {
      get { return ( Style )GetValue( AddButtonStyleProperty ); }
      set { SetValue( AddButtonStyleProperty, value ); }
    }

    public static readonly DependencyProperty AddButtonStyleProperty =
      DependencyProperty.Register( "AddButtonStyle", typeof( Style ), typeof( ExtendedTabControl ), new PropertyMetadata( null, null ) );
    #endregion //AddButtonStyle

    #region NextButtonStyle

    public Style NextButtonStyle
    {
      get { return ( Style )GetValue( NextButtonStyleProperty ); }
      set { SetValue( NextButtonStyleProperty, value ); }
    }

    public static readonly DependencyProperty NextButtonStyleProperty =
      DependencyProperty.Register( "NextButtonStyle", typeof( Style ), typeof( ExtendedTabControl ), new PropertyMetadata( null, null ) );
    #endregion //NextButtonStyle

    #region PreviousButtonStyle

    public Style PreviousButtonStyle
    {
      get { return ( Style )GetValue( PreviousButtonStyleProperty ); }
      set { SetValue( PreviousButtonStyleProperty, value ); }
    }

    public static readonly DependencyProperty PreviousButtonStyleProperty =
      DependencyProperty.Register( "PreviousButtonStyle", typeof( Style ), typeof( ExtendedTabControl ), new PropertyMetadata( null, null ) );

    #endregion //PreviousButtonStyle

    #region RemoveButtonStyle

    public Style RemoveButtonStyle
    {
      get { return ( Style )GetValue( RemoveButtonStyleProperty ); }
      set { SetValue( RemoveButtonStyleProperty, value ); }
    }

    public static readonly DependencyProperty RemoveButtonStyleProperty =
      DependencyProperty.Register( "RemoveButtonStyle", typeof( Style ), typeof( ExtendedTabControl ), new PropertyMetadata( null, null ) );
    #endregion //RemoveButtonStyle

    #region ShowAddButton

    /// <summary>
    /// Defaults to true; the add button's command is bound in the constructor.
    /// </summary>
    public bool ShowAddButton
    {
      get { return ( bool )GetValue( ShowAddButtonProperty ); }
      set { SetValue( ShowAddButtonProperty, value ); }
    }

    public static readonly DependencyProperty ShowAddButtonProperty =
      DependencyProperty.Register( "ShowAddButton", typeof( bool ), typeof( ExtendedTabControl ),
      new UIPropertyMetadata( true ) );

    #endregion //ShowAddButton

    #region ShowDropListButton

    public bool ShowDropListButton
    {
      get { return ( bool )GetValue( ShowDropListButtonProperty ); }
      set { SetValue( ShowDropListButtonProperty, value ); }
    }

    public static readonly DependencyProperty ShowDropListButtonProperty =
      DependencyProperty.Register( "ShowDropListButton", typeof( bool ), typeof( ExtendedTabControl ), new PropertyMetadata( true, null ) );

    #endregion //ShowDropListButton

    #region ShowPrevNextButtons

    /// <summary>
    /// Defaults to true, but HideOrShowPrevNextButtons sets it after every layout pass, so it ends
    /// up reflecting whether any tab is hidden.
    /// </summary>
    public bool ShowPrevNextButtons
    {
      get { return ( bool )GetValue( ShowPrevNextButtonsProperty ); }
      set { SetValue( ShowPrevNextButtonsProperty, value ); }
    }

    public static readonly DependencyProperty ShowPrevNextButtonsProperty =
      DependencyProperty.Register( "ShowPrevNextButtons", typeof( bool ), typeof( ExtendedTabControl ), new PropertyMetadata( true, null ) );

    #endregion //ShowPrevNextButtons

    #region ShowRemoveButton

    public bool ShowRemoveButton
    {
      get { return ( bool )GetValue( ShowRemoveButtonProperty ); }
      set { SetValue( ShowRemoveButtonProperty, value ); }
    }

    public static readonly DependencyProperty ShowRemoveButtonProperty =
      DependencyProperty.Register( "ShowRemoveButton", typeof( bool ), typeof( ExtendedTabControl ),
      new UIPropertyMetadata( true ) );

    #endregion //ShowRemoveButton

    #region Tabs sizing

    /// <summary>
    /// The four tab sizing properties are registered without metadata, so each defaults to 0.0.
    /// </summary>
    public double TabsMinHeight
    {
      get { return ( double )GetValue( TabsMinHeightProperty ); }
      set { SetValue( TabsMinHeightProperty, value ); }
    }

    public static readonly DependencyProperty TabsMinHeightProperty =
      DependencyProperty.Register( "TabsMinHeight", typeof( double ), typeof( ExtendedTabControl ) );

    public double TabsMaxHeight
    {
      get { return ( double )GetValue( TabsMaxHeightProperty ); }
      set { SetValue( TabsMaxHeightProperty, value ); }
    }

    public static readonly DependencyProperty TabsMaxHeightProperty =
      DependencyProperty.Register( "TabsMaxHeight", typeof( double ), typeof( ExtendedTabControl ) );

    public double TabsMinWidth
    {
      get { return ( double )GetValue( TabsMinWidthProperty ); }
      set { SetValue( TabsMinWidthProperty, value ); }
    }

    public static readonly DependencyProperty TabsMinWidthProperty =
      DependencyProperty.Register( "TabsMinWidth", typeof( double ), typeof( ExtendedTabControl ) );

    public double TabsMaxWidth
    {
      get { return ( double )GetValue( TabsMaxWidthProperty ); }
      set { SetValue( TabsMaxWidthProperty, value ); }
    }

    public static readonly DependencyProperty TabsMaxWidthProperty =
      DependencyProperty.Register( "TabsMaxWidth", typeof( double ), typeof( ExtendedTabControl ) );

    #endregion //Tabs sizing

    #region Events

    /// <summary>
    /// Raised from ExecuteRemoveTab before the item is removed from the collection.
    /// </summary>
    public event EventHandler<TabItemEventArgs> TabItemRemoved;

    /// <summary>
    /// Raised during the horizontal Add layout pass, once for each container added beyond the
    /// previous snapshot.
    /// </summary>
    public event EventHandler<TabItemEventArgs> TabItemAdded;

    #endregion //Events

    #region Fields

    /// <summary>
    /// Holds the nested ExtendedTabControlCacheContentManager; typed as object and created lazily
    /// the first time CacheTabControl is attached.
    /// </summary>
    internal object CacheContentManager
    {
      get;
      set;
    }

    /// <summary>
    /// Attached to each TabItem container to link it to its cached ContentControl, so that control
    /// is built only once per tab.
    /// </summary>
    internal static readonly DependencyProperty TabItemCachedContentProperty =
      DependencyProperty.RegisterAttached( "TabItemCachedContent", typeof( ContentControl ), typeof( ExtendedTabControl ), new UIPropertyMetadata( null ) );

    internal static ContentControl GetTabItemCachedContent( DependencyObject obj )
    {
      return ( ContentControl )obj.GetValue( TabItemCachedContentProperty );
    }

    internal static void SetTabItemCachedContent( DependencyObject obj, ContentControl value )
    {
      obj.SetValue( TabItemCachedContentProperty, value );
    }

    #endregion //Fields

    #region Constructors

    /// <summary>
    /// Makes the control look up its default style under its own type key rather than TabControl's.
    /// </summary>
    static ExtendedTabControl()
    {
      FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata( typeof( ExtendedTabControl ), new FrameworkPropertyMetadata( typeof( ExtendedTabControl ) ) );
    }

    /// <summary>
    /// The four command bindings route the template's buttons to the handlers below, and their
    /// CanExecute handlers enable or disable those buttons.
    /// </summary>
    public ExtendedTabControl()
    {
      CommandBindings.Add( new CommandBinding( ExtendedTabControlCommands.PreviousTab, ExecutePreviousTab, CanExecutePreviousTab ) );
      CommandBindings.Add( new CommandBinding( ExtendedTabControlCommands.NextTab, ExecuteNextTab, CanExecuteNextTab ) );
      CommandBindings.Add( new CommandBinding( ExtendedTabControlCommands.RemoveTab, ExecuteRemoveTab, CanExecuteRemoveTab ) );
      CommandBindings.Add( new CommandBinding( ExtendedTabControlCommands.AddTab, ExecuteAddTab, CanExecuteAddTab ) );

      Loaded += ExtendedTabControl_Loaded;
      SelectionChanged += ExtendedTabControl_SelectionChanged;
      SizeChanged += ExtendedTabControl_SizeChanged;

      // AllowDrop lets the control receive DragOver for its own tabs, which is how drag reordering
      // works.
      AllowDrop = true;
      MouseMove += ExtendedTabControl_MouseMove;
      DragOver += ExtendedTabControl_DragOver;
      PreviewMouseLeftButtonDown += ExtendedTabControl_PreviewMouseLeftButtonDown;
    }

    #endregion //Constructors

    #region Event Handlers

    /// <summary>
    /// A drag starts only while the left button is held over the selected tab, because
    /// GetDraggedTabItem always returns the selected tab's container. The pointer must also have
    /// moved further than the system minimum drag distance from _startPoint on either axis. For
    /// example, with a 4-pixel minimum, a 5-pixel horizontal move starts it.
    /// </summary>
    private void ExtendedTabControl_MouseMove( object sender, MouseEventArgs e )
    {
      if( e.LeftButton == MouseButtonState.Pressed )
      {
        var draggedTabItem = GetDraggedTabItem();
        if( draggedTabItem == null )
          return;

        if( !draggedTabItem.IsMouseOver )
          return;

        // Get the current mouse position
        var mousePos = e.GetPosition( null );
        var diff = _startPoint - mousePos;

        if( Math.Abs( diff.X ) > SystemParameters.MinimumHorizontalDragDistance ||
            Math.Abs( diff.Y ) > SystemParameters.MinimumVerticalDragDistance )
        {
          _isDragging = true;

          // DoDragDrop blocks until the drop ends, so the feedback handler is attached only for
          // that span. The visible window is then recomputed because DragOver reordered and
          // scrolled tabs during the drag.
          GiveFeedback += ExtendedTabControl_GiveFeedback;
          // Initialize the drag & drop operation
          DragDrop.DoDragDrop( draggedTabItem, draggedTabItem, DragDropEffects.All );
          GiveFeedback -= ExtendedTabControl_GiveFeedback;

          UpdateScrollAndLastVisibleTabIndexes();

          _isDragging = false;
        }
      }
    }

    /// <summary>
    /// Reorders tabs live while the pointer moves over them. A bound ItemsSource must raise change
    /// notifications, or an exception is thrown. The target tab comes from the event source or the
    /// nearest TabItem ancestor of the element under the pointer.
    /// </summary>
    private void ExtendedTabControl_DragOver( object sender, DragEventArgs e )
    {
      if( ItemsSource != null && !( ItemsSource is INotifyCollectionChanged ) )
        throw new NotSupportedException( "ItemsSource type not supported, use an ObservableCollection instead." );

      var extendedTabControl = sender as ExtendedTabControl;
      if( extendedTabControl == null )
        return;

      var targetItem = e.Source as TabItem ?? VisualTreeHelperEx.FindAncestorByType<TabItem>( e.OriginalSource as DependencyObject );
      if( targetItem == null )
        return;

      var lv = GetDraggedTabItem();
      if( lv == null )
        return;

      // Until the pointer is over the dragged tab itself, the handler only scrolls when the target
      // is at a window edge, then checks the pointer is inside the dragged tab's bounds. Because
      // the flag is cleared after every swap, one pointer position does not trigger repeated
      // swaps.
      if( !_isMouseOverDraggingItem )
      {
        // With ItemsSource, Items holds data objects, so the target container is matched through
        // its DataContext.
        var targetIndex = extendedTabControl.Items.IndexOf( ItemsSource == null ? targetItem : targetItem.DataContext );
        ScrollTo( targetIndex );

        lv = GetDraggedTabItem();
        if( lv == null )
          return;

        var mouseOverDraggedItemPos = e.GetPosition( lv );
        if( mouseOverDraggedItemPos.X < 0 || mouseOverDraggedItemPos.X > lv.ActualWidth || mouseOverDraggedItemPos.Y < 0 || mouseOverDraggedItemPos.Y > lv.ActualHeight )
          return;

        _isMouseOverDraggingItem = true;
      }

      // Bound case: the two data items are swapped in the source list, not moved. For example,
      // dragging B (1) onto D (3) turns [A,B,C,D] into [A,D,C,B]. The moved item is then selected,
      // and the window and header list are refreshed.
      if( ItemsSource != null )
      {
        var sourceIndex = ( ItemsSource as IList ).IndexOf( lv.DataContext );
        if( sourceIndex == -1 )
          return;
        var targetIndex = ( ItemsSource as IList ).IndexOf( targetItem.DataContext );
        if( targetIndex == -1 )
          return;

        if( sourceIndex != targetIndex )
        {
          var tempTarget = ( ItemsSource as IList )[ targetIndex ];
          ( ItemsSource as IList )[ targetIndex ] = lv.DataContext;
          ( ItemsSource as IList )[ sourceIndex ] = tempTarget;
          SelectedIndex = targetIndex;
          ScrollTo( targetIndex );

          _isMouseOverDraggingItem = false;
          UpdateScrollAndLastVisibleTabIndexes();
          InitializeOrUpdateDropList();

        }
      }
      else
      {
        // Unbound case: the dragged container is removed and reinserted at the target's index,
        // which is a move. For example, dragging B onto D in [A,B,C,D]: index 3, removal gives
        // [A,C,D], insertion at 3 gives [A,C,D,B].
        if( !targetItem.Equals( lv ) )
        {
          var tempIndex = extendedTabControl.Items.IndexOf( targetItem );
          if( tempIndex > -1 )
          {
            extendedTabControl.Items.Remove( lv );
            extendedTabControl.Items.Insert( tempIndex, lv );
            extendedTabControl.SelectedIndex = tempIndex;
            ScrollTo( tempIndex );

            _isMouseOverDraggingItem = false;
            UpdateScrollAndLastVisibleTabIndexes();
            InitializeOrUpdateDropList();
          }
        }
      }
    }

    /// <summary>
    /// Returns null when nothing is selected or the selected item has no generated container.
    /// </summary>
    private TabItem GetDraggedTabItem()
    {
      if( SelectedItem == null )
        return null;

      return ItemContainerGenerator.ContainerFromItem( SelectedItem ) as TabItem;
    }

    /// <summary>
    /// If the target is the first visible tab and tabs are hidden before it, the method blocks the
    /// calling thread for _scrollDelay and scrolls back one tab; the last visible tab with tabs
    /// after it scrolls forward. For example, window 2..5 with target 2 becomes 1..4. The flag is
    /// set so the next DragOver can swap without another bounds check.
    /// </summary>
    private void ScrollTo( int targetIndex )
    {
      if( targetIndex == _scrollIndex && _scrollIndex > 0 )
      {
        Thread.Sleep( _scrollDelay );
        ExecutePreviousTab( null, null );
        _isMouseOverDraggingItem = true;
      }

      if( targetIndex == _lastVisibleTabIndex && _lastVisibleTabIndex < Items.Count - 1 )
      {
        Thread.Sleep( _scrollDelay );
        ExecuteNextTab( null, null );
        _isMouseOverDraggingItem = true;
      }
    }

    private void ExtendedTabControl_PreviewMouseLeftButtonDown( object sender, MouseButtonEventArgs e )
    {
      // Store the mouse position
      _startPoint = e.GetPosition( null );
    }

    /// <summary>
    /// Marking the event handled stops the default drag cursors from being applied after the arrow
    /// is set.
    /// </summary>
    private void ExtendedTabControl_GiveFeedback( object sender, GiveFeedbackEventArgs e )
    {
      Mouse.SetCursor( Cursors.Arrow ); // this is to solve the problem with the black arrow when dragging
      e.Handled = true;
    }

    /// <summary>
    /// Makes every generated container visible and resets the window to cover all items. It then
    /// queues a layout pass that hides what does not fit. Nothing happens during a drag, because
    /// DragOver manages visibility itself.
    /// </summary>
    private void UpdateTabItems()
    {
      if( !_isDragging )
      {
        foreach( var tabItem in Items.Cast<object>().Select( x => ItemContainerGenerator.ContainerFromItem( x ) as TabItem ).Where( x => x != null ) )
        {
          tabItem.Visibility = Visibility.Visible;
        }

        InitDropList();
        ArrangeTabPanelLayout();
      }
    }

    /// <summary>
    /// After the header list is rebuilt, the window is set to 0..Count-1, matching the all-visible
    /// state UpdateTabItems just set; with no items it becomes 0..-1.
    /// </summary>
    private void InitDropList()
    {
      InitializeOrUpdateDropList();

      _scrollIndex = 0;
      _lastVisibleTabIndex = Items.Count - 1;
    }

    /// <summary>
    /// Items that are not TabItems, such as bound data objects, are wrapped in a throwaway TabItem
    /// whose Header is the item, so their text is the item's ToString. Each header must be
    /// non-null, since ToString is called on it.
    /// </summary>
    private void InitializeOrUpdateDropList()
    {
      var tabsValues = new ObservableCollection<string>();
      foreach( var item in Items )
      {
        var res = item as TabItem;
        if( res == null )
        {
          res = new TabItem();
          res.Content = item;
          res.Header = item;
        }

        tabsValues.Add( res.Header.ToString() );
      }

      _tabListValues = tabsValues;
      _newTabList = true;
    }

    /// <summary>
    /// Deferred with BeginInvoke so containers are generated and measured before widths are read;
    /// nothing is queued for an empty control.
    /// </summary>
    private void ArrangeTabPanelLayout()
    {
      if( Items.Count > 0 )
      {
        Dispatcher.BeginInvoke( new Action( () =>
        {
          UpdateTabPanelLayout();
        } ) );
      }
    }

    /// <summary>
    /// Runs only after Loaded. Entries are taken by index and may be null for items without a
    /// generated container.
    /// </summary>
    private void SaveCurrentTabItemsLayoutState()
    {
      if( !IsLoaded )
        return;

      _previousTabItemsCollection = new List<TabItem>();

      var itemsNumber = Items.Count;
      if( itemsNumber > 0 )
      {
        for( var index = 0; index < itemsNumber; index++ )
        {
          var tabItem = ItemContainerGenerator.ContainerFromIndex( index ) as TabItem;
          _previousTabItemsCollection.Add( tabItem );
        }
      }
    }

    /// <summary>
    /// Recomputes the window from current visibility. The indexes count only items that have
    /// containers, which equals Items indexes when every container exists.
    /// </summary>
    private void UpdateScrollAndLastVisibleTabIndexes()
    {
      if( Items.Count > 0 )
      {
        var tabItems = Items.Cast<object>().Select( x => ItemContainerGenerator.ContainerFromItem( x ) as TabItem ).Where( x => x != null );

        _scrollIndex = tabItems.ToList().FindIndex( x => x.Visibility == Visibility.Visible );
        _lastVisibleTabIndex = tabItems.ToList().FindLastIndex( x => x.Visibility == Visibility.Visible );
      }
    }

    /// <summary>
    /// Top/Bottom strips use the width-based pass on every call. Left/Right strips use the
    /// height-based pass except during a SizeChanged call. In both cases the prev/next buttons are
    /// updated afterwards.
    /// </summary>
    private void UpdateTabPanelLayout()
    {
      if( TabStripPlacement == Dock.Top || TabStripPlacement == Dock.Bottom )
      {
        UpdateTabPanelHorizontalLayout();
      }
      else if( !_isSizeChanged )//no need to update these at Resize events on Top/Bottom tab strip placements
      {
        UpdateTabPanelVerticalLayout();
      }
      HideOrShowPrevNextButtons();
    }

    /// <summary>
    /// Both helpers return -1 when no tab in the list is visible.
    /// </summary>
    private int GetFirstVisibleItemIndex( List<TabItem> tabItems )
    {
      return tabItems.FindIndex( x => x.Visibility == Visibility.Visible );
    }

    private int GetLastVisibleItemIndex( List<TabItem> tabItems )
    {
      return tabItems.FindLastIndex( x => x.Visibility == Visibility.Visible );
    }

    /// <summary>
    /// Leaves the previous values untouched when there is no snapshot or it is empty.
    /// </summary>
    private void SetFirstAndLastVisibleTabItemIndexes()
    {
      if( _previousTabItemsCollection != null && _previousTabItemsCollection.Count > 0 )
      {
        _previousFirstVisibleTabItemIndex = GetFirstVisibleItemIndex( _previousTabItemsCollection );
        _previousLastVisibleTabItemIndex = GetLastVisibleItemIndex( _previousTabItemsCollection );
      }
    }

    /// <summary>
    /// Early returns in the cases below skip the reset of _collectionChangedAction at the end, so
    /// the same action is applied again on the next pass.
    /// </summary>
    private void UpdateTabPanelHorizontalLayout()
    {
      switch( _collectionChangedAction )
      {
        // Add means items were appended. The previous window is restored first, then the
        // containers beyond the old snapshot count are treated as new and each raises
        // TabItemAdded.
        case CollectionChangedAction.Add:
          {
            if( _scrollViewer == null )
              return;

            if( _itemsToAdd == null )
              return;

            var tabItems = ResetVisibleIndexes();
            var addedTabItems = new List<TabItem>();

            if( _previousTabItemsCollection != null && ( Items.Count - _previousTabItemsCollection.Count ) > 0 )
            {
              for( var i = _previousTabItemsCollection.Count; i < Items.Count; i++ )
              {
                var tabItem = ItemContainerGenerator.ContainerFromIndex( i ) as TabItem;
                addedTabItems.Add( tabItem );
                RaiseTabItemAddedEvent( new TabItemEventArgs( tabItem ) );
                InitializeOrUpdateDropList();
              }
            }

            if( addedTabItems.Count < 1 )
              return;

            // Widths of hidden new tabs come from GetTabItemActualWidth, which makes each visible
            // briefly to measure it; in design mode all widths count as 0.
            var addedTabsActualWidth = !DesignerProperties.GetIsInDesignMode( this ) ? addedTabItems.Sum( x => GetTabItemActualWidth( x ) ) : 0;
            var scrollViewerActualWidth = _scrollViewer.ViewportWidth;
            var visibleTabItems = tabItems.Where( x => x.Visibility == Visibility.Visible );
            var lastVisibleTabIndexBeforeAdd = tabItems.ToList().FindLastIndex( x => x.Visibility == Visibility.Visible );
            var visibleTabItemsActualWidth = !DesignerProperties.GetIsInDesignMode( this ) ? visibleTabItems.Sum( x => x.ActualWidth ) : 0;

            // If the new tabs fit beside the visible ones and the window already ended at the old
            // last tab, they are simply shown. For example, viewport 500, visible 300 and added
            // 150 gives 450 < 500.
            if( ( visibleTabItemsActualWidth + addedTabsActualWidth ) < scrollViewerActualWidth &&
                _previousTabItemsCollection != null &&
                lastVisibleTabIndexBeforeAdd == ( _previousTabItemsCollection.Count - 1 ) )
            {
              var addedTabItemsCount = 0;

              for( var i = _previousTabItemsCollection.Count; i < Items.Count; i++ )
              {
                tabItems.ElementAt( i ).Visibility = Visibility.Visible;
                addedTabItemsCount++;
                if( addedTabItemsCount == addedTabItems.Count )
                  break;
              }
            }
            else
            {
              // Otherwise the window is moved to end at the new last tab. The loop walks
              // backwards, adding widths and showing tabs until the total exceeds the viewport,
              // then hides that tab and all before it. For example, six 100-wide tabs in a 350
              // viewport: tabs 5, 4 and 3 are shown (300), tab 2 reaches 400, so tabs 0 to 2 are
              // hidden.
              var tabItemsWidth = 0d;
              var indexAlignedToTheLeftmostVisibleTab = -1;
              bool hasReachedViewportWidth = false;

              for( var i = tabItems.Count() - 1; i >= 0; i-- )
              {
                var tabItem = ItemContainerGenerator.ContainerFromIndex( i ) as TabItem;
                tabItemsWidth += GetTabItemActualWidth( tabItem );

                if( tabItemsWidth > scrollViewerActualWidth )
                {
                  indexAlignedToTheLeftmostVisibleTab = i;
                  hasReachedViewportWidth = true;
                  break;
                }

                tabItem.Visibility = Visibility.Visible;
                indexAlignedToTheLeftmostVisibleTab = i;
              }

              if( hasReachedViewportWidth )
              {
                for( ; indexAlignedToTheLeftmostVisibleTab >= 0; indexAlignedToTheLeftmostVisibleTab-- )
                {
                  var tabItem = ItemContainerGenerator.ContainerFromIndex( indexAlignedToTheLeftmostVisibleTab ) as TabItem;
                  tabItem.Visibility = Visibility.Hidden;
                }
              }
            }
            // The last tab, the newest added, is selected before the layout is saved.
            SelectedIndex = Items.Count - 1;
            SaveAndUpdateLayout( tabItems );
            break;
          }
        // Insert means items were added somewhere other than the end. Only the last inserted
        // item's container decides the new window.
        case CollectionChangedAction.Insert:
          {
            if( _scrollViewer == null )
              return;

            if( _itemsToAdd == null )
              return;

            var visibleTabItems = ResetVisibleIndexes();

            var insertedTabsItems = new List<TabItem>();
            foreach( var item in _itemsToAdd )
            {
              insertedTabsItems.Add( ItemContainerGenerator.ContainerFromItem( item ) as TabItem );
            }

            if( insertedTabsItems.Count < 1 )
              return;

            var isInteractive = !DesignerProperties.GetIsInDesignMode( this );
            var visibleTabItemsList = visibleTabItems.ToList();
            var firstVisibleTabIndex = visibleTabItemsList.FindIndex( x => x.Visibility == Visibility.Visible );
            var lastVisibleTabIndex = visibleTabItemsList.FindLastIndex( x => x.Visibility == Visibility.Visible );
            var visibleTabsList = visibleTabItems.Where( x => x.Visibility == Visibility.Visible ).ToList();
            var insertedTabItem = insertedTabsItems.Last();
            // Position among generated containers, compared below with the restored window's first
            // and last visible positions.
            var insertedItemIndex = visibleTabItemsList.IndexOf( insertedTabItem );

            //if the actual width of the visible tab items is more than the actual width of the scrollviewer there are chances that we might need to make one or more visible tab item collapsed
            var visibleTabItemsActualWidth = isInteractive ? visibleTabsList.Sum( x => x.ActualWidth ) : 0;
            var scrollViewerActualWidth = _scrollViewer.ViewportWidth;

            if( insertedItemIndex >= firstVisibleTabIndex && insertedItemIndex <= lastVisibleTabIndex )//if we are inserting the tabItem in the middle of the visible tabItems
            {
              if( visibleTabItemsActualWidth > scrollViewerActualWidth )//if the total width of the visible tabs is more than the actual width of the visible tabitems we need to adjust
              {
                if( GetTabItemActualWidth( insertedTabItem ) > scrollViewerActualWidth )//if the newly added tab item width is bigger than the available scrollviewer position all tab items will be collapsed except the last selected one
                {
                  for( var i = 0; i < visibleTabItems.Count(); i++ )
                    visibleTabItemsList[ i ].Visibility = i == insertedItemIndex ? Visibility.Visible : Visibility.Collapsed;
                }
                else
                {
                  // First hides visible tabs from the left until the rest fit, stopping at the
                  // inserted tab, matched by header text, so a tab with the same header stops it
                  // early. If it is still too wide, tabs are hidden from the right end of the
                  // visible list. For example, viewport 300 with visible widths
                  // 100,100,100(new),100: hiding the first leaves 300, which fits.
                  var index = 0;
                  TabItem tabItem = null;
                  while( visibleTabItemsActualWidth > scrollViewerActualWidth )
                  {
                    tabItem = visibleTabsList[ index++ ];
                    if( tabItem.Header.ToString() == insertedTabItem.Header.ToString() )
                      break;

                    tabItem.Visibility = Visibility.Hidden;
                    visibleTabItemsActualWidth -= GetTabItemActualWidth( tabItem );
                  }
                  if( visibleTabItemsActualWidth > scrollViewerActualWidth )
                  {
                    index = visibleTabsList.Count;
                    while( visibleTabItemsActualWidth > scrollViewerActualWidth )
                    {
                      tabItem = visibleTabsList[ --index ];
                      tabItem.Visibility = Visibility.Hidden;
                      visibleTabItemsActualWidth -= GetTabItemActualWidth( tabItem );
                    }
                  }
                }
              }
            }
            else if( insertedItemIndex < firstVisibleTabIndex )//collapse all elements that do not fit in view to the right, starting with the ones after the selected item
            {
              // Inserted before the window: everything left of the inserted tab is hidden, tabs
              // from it rightwards are shown while their summed width fits, and the rest are
              // hidden. For example, viewport 250 with 100-wide tabs: the inserted tab and the
              // next one are shown.
              for( var i = 0; i < insertedItemIndex; i++ )
                visibleTabItemsList[ i ].Visibility = Visibility.Hidden;

              double tabItemsWidth = 0;
              int index = insertedItemIndex;
              for( ; index < visibleTabItemsList.Count; index++ )
              {
                var tabItem = visibleTabItemsList[ index ];
                tabItemsWidth += GetTabItemActualWidth( tabItem );

                if( tabItemsWidth > scrollViewerActualWidth )
                  break;

                tabItem.Visibility = Visibility.Visible;
              }

              // Returning when every tab from the inserted one fits also skips selecting the
              // inserted tab and saving the layout.
              if( index == visibleTabItemsList.Count )
                return;

              while( index < visibleTabItemsList.Count )
              {
                visibleTabItemsList[ index ].Visibility = Visibility.Hidden;
                index++;
              }
            }
            else//if the inserted tab is at the tab items end collapse items starting with the ones on the left of the inserted tab index, until the tabItems actual width < = to the scrollviewer actual width
            {
              // Inserted after the window: tabs right of it are hidden, then tabs from it
              // leftwards are shown while they fit, so the inserted tab becomes the rightmost
              // visible one.
              for( var i = visibleTabItemsList.Count - 1; i > insertedItemIndex; i-- )
                visibleTabItemsList[ i ].Visibility = Visibility.Hidden;

              var tabItemsWidth = 0d;

              int index = insertedItemIndex;
              for( ; index >= 0; index-- )
              {
                var tabItem = visibleTabItemsList[ index ];
                tabItemsWidth += GetTabItemActualWidth( tabItem );

                if( tabItemsWidth > scrollViewerActualWidth )
                  break;

                tabItem.Visibility = Visibility.Visible;
              }

              while( index >= 0 )
              {
                visibleTabItemsList[ index ].Visibility = Visibility.Hidden;
                index--;
              }
            }

            // The inserted tab is selected and the resulting window saved as the new snapshot.
            insertedTabItem.IsSelected = true;

            SaveAndUpdateLayout( visibleTabItems );

            break;
          }
        // The previous window is shifted left by the number of removed items. For example, window
        // 3..6 with two items removed shows 1..4.
        case CollectionChangedAction.Remove:
          {
            var tabItems = Items.Cast<object>().Select( x => ItemContainerGenerator.ContainerFromItem( x ) as TabItem ).Where( x => x != null );

            if( _scrollViewer == null )
              return;

            ResetVisibleTabItems( tabItems );

            if( Items.Count < 0 )
            {
              SelectedIndex = -1;
              return;
            }

            // Chooses a replacement selection if the selected tab was removed, before the window
            // is saved.
            UpdateSelectedTabItem();
            SaveAndUpdateLayout( tabItems );
            break;
          }

        // Skipped during a drag, since DragOver already reorders and relays out; otherwise the
        // previous window is reapplied to the new order.
        case CollectionChangedAction.MoveOrReplace:
          {
            if( !_isDragging )
            {
              if( _scrollViewer == null )
                return;

              var tabItems = Items.Cast<object>().Select( x => ItemContainerGenerator.ContainerFromItem( x ) as TabItem ).Where( x => x != null );
              tabItems = ResetVisibleIndexes();

              SaveAndUpdateLayout( tabItems );
            }

            break;
          }
        // Reset and unrecorded changes keep current visibility and only let ArrangeTabItems fill
        // or trim the window.
        case CollectionChangedAction.None:
        case CollectionChangedAction.Reset:
        default:
          {
            var tabItems = Items.Cast<object>().Select( x => ItemContainerGenerator.ContainerFromItem( x ) as TabItem ).Where( x => x != null );
            SaveAndUpdateLayout( tabItems );
            break;
          }
      }
      _collectionChangedAction = CollectionChangedAction.None;
    }

    /// <summary>
    /// Order matters: the window is read from visibility, ArrangeTabItems fills or trims it, and
    /// only then is the snapshot taken. This way the next collection change restores the final
    /// window, not an intermediate one.
    /// </summary>
    private void SaveAndUpdateLayout( IEnumerable<TabItem> items )
    {
      _scrollIndex = items.ToList().FindIndex( x => x.Visibility == Visibility.Visible );
      _lastVisibleTabIndex = items.ToList().FindLastIndex( x => x.Visibility == Visibility.Visible );

      ArrangeTabItems( items );
      SaveCurrentTabItemsLayoutState();
      SetFirstAndLastVisibleTabItemIndexes();
      UpdateLayout();
    }

    /// <summary>
    /// The buttons are shown when at least one generated tab is Hidden or Collapsed, and hidden
    /// otherwise.
    /// </summary>
    private void HideOrShowPrevNextButtons()
    {
      var allTabItems = Items.Cast<object>().Select( x => ItemContainerGenerator.ContainerFromItem( x ) as TabItem ).Where( x => x != null );

      if( allTabItems.Any( x => x.Visibility == Visibility.Hidden || x.Visibility == Visibility.Collapsed ) )
      {
        ShowPrevNextButtons = true;
        return;
      }

      ShowPrevNextButtons = false;
    }

    /// <summary>
    /// If the selected tab was removed and an earlier index is known, the item now at that index is
    /// selected, or the last item when the index is past the end. For example, with 5 tabs and
    /// index 4 removed, Items[3] is chosen; with index 2 removed, the tab that followed it is
    /// chosen. Otherwise the current index is recorded.
    /// </summary>
    private void UpdateSelectedTabItem()
    {
      if( _currentSelectedTabIndex == -1 && _previousSelectedTabIndex.HasValue )
      {
        if( Items.Count == 0 )
          return;

        var previousIndex = _previousSelectedTabIndex.Value;
        var lastIndex = Items.Count - 1;

        var nextValidItem = previousIndex < Items.Count
                                ? Items[ previousIndex ]
                                : Items[ lastIndex ];
        SelectedItem = nextValidItem;

        return;
      }

      if( _currentSelectedTabIndex > -1 )
        _previousSelectedTabIndex = _currentSelectedTabIndex;
    }

    /// <summary>
    /// Visible range is the previous window minus the removal count at both ends; everything else
    /// is collapsed. Nothing happens if no removed items were recorded.
    /// </summary>
    private void ResetVisibleTabItems( IEnumerable<TabItem> tabItems )
    {
      if( _itemsToRemove == null || _itemsToRemove.Count <= 0 )
        return;

      for( var i = 0; i < tabItems.Count(); i++ )
      {
        tabItems.ElementAt( i ).Visibility = i >= ( _previousFirstVisibleTabItemIndex - _itemsToRemove.Count ) &&
                                             i <= ( _previousLastVisibleTabItemIndex - _itemsToRemove.Count )
                                               ? Visibility.Visible
                                               : Visibility.Collapsed;
      }
    }

    /// <summary>
    /// Reapplies the snapshot's window by absolute index to the current containers, collapsing the
    /// rest. After an insert, the same positions stay visible even though items shifted. Only
    /// generated containers are returned.
    /// </summary>
    private IEnumerable<TabItem> ResetVisibleIndexes()
    {
      var itemsCount = Items.Count;
      var tabItems = new List<TabItem>();
      for( var i = 0; i < itemsCount; i++ )
      {
        var viewItem = ItemContainerGenerator.ContainerFromIndex( i ) as TabItem;
        if( viewItem != null )
        {
          if( i >= _previousFirstVisibleTabItemIndex && i <= _previousLastVisibleTabItemIndex )
          {
            viewItem.Visibility = Visibility.Visible;
          }
          else
          {
            viewItem.Visibility = Visibility.Collapsed;
          }
          tabItems.Add( viewItem );
        }
      }

      return tabItems;
    }

    /// <summary>
    /// Grows the window rightwards, making the next item visible and adding its width, until the
    /// allocated width is reached or the last item is shown. It then collapses from the right while
    /// too wide, never past _scrollIndex. For example, allocated 400 with visible width 250:
    /// showing a 120 tab gives 370, showing a 100 tab gives 470, and collapsing that one returns to
    /// 370.
    /// </summary>
    private void ArrangeTabItems( IEnumerable<TabItem> tabItems )
    {
      if( Items.Count < 1 )
        return;

      if( _scrollViewer == null )
        return;

      _tabPanelAllocatedWidth = _scrollViewer.ActualWidth;
      var panelWidth = tabItems.Where( x => x.Visibility == Visibility.Visible );
      var actualWidth = !DesignerProperties.GetIsInDesignMode( this ) ? panelWidth.Sum( x => x.ActualWidth ) : 0;

      while( actualWidth < _tabPanelAllocatedWidth )
      {
        if( _lastVisibleTabIndex == Items.Count - 1 )
          break;

        _lastVisibleTabIndex++;
        var container = ItemContainerGenerator.ContainerFromItem( Items[ _lastVisibleTabIndex ] ) as TabItem;
        container.Visibility = Visibility.Visible;
        actualWidth += container.ActualWidth;
      }

      while( actualWidth > _tabPanelAllocatedWidth )
      {
        if( _lastVisibleTabIndex == _scrollIndex )
          break;

        var container = ItemContainerGenerator.ContainerFromItem( Items[ _lastVisibleTabIndex ] ) as TabItem;
        actualWidth -= container.ActualWidth;
        container.Visibility = Visibility.Collapsed;

        _lastVisibleTabIndex--;
      }

      // Final indexes are re-read from visibility so the stored window matches what was actually
      // shown.
      _scrollIndex = tabItems.ToList().FindIndex( x => x.Visibility == Visibility.Visible );
      _lastVisibleTabIndex = tabItems.ToList().FindLastIndex( x => x.Visibility == Visibility.Visible );
    }

    /// <summary>
    /// A Hidden or Collapsed tab is made Visible and laid out so its real width can be read, then
    /// its original visibility is restored. Each call forces a layout pass on the item.
    /// </summary>
    private double GetTabItemActualWidth( TabItem item )
    {
      var currentVisibility = item.Visibility;

      if( currentVisibility != Visibility.Visible )
        item.Visibility = Visibility.Visible;

      item.UpdateLayout();
      var actualWidth = item.ActualWidth;

      item.Visibility = currentVisibility;

      return actualWidth;
    }

    /// <summary>
    /// Same fill-then-trim approach as ArrangeTabItems, but it measures the panel's ActualHeight
    /// after an UpdateLayout for each change instead of summing item sizes.
    /// </summary>
    private void UpdateTabPanelVerticalLayout()
    {
      if( Items.Count < 1 )
        return;

      if( _scrollViewer == null || _tabPanel == null )
        return;

      UpdateLayout();
      _tabPanelAllocatedHeight = _scrollViewer.ActualHeight;

      while( _tabPanel.ActualHeight < _tabPanelAllocatedHeight )
      {
        if( _lastVisibleTabIndex == Items.Count - 1 )
          break;

        _lastVisibleTabIndex++;
        var container = ItemContainerGenerator.ContainerFromItem( Items[ _lastVisibleTabIndex ] ) as TabItem;
        container.Visibility = Visibility.Visible;
        UpdateLayout();
      }

      while( _tabPanel.ActualHeight > _tabPanelAllocatedHeight )
      {
        if( _lastVisibleTabIndex == _scrollIndex )
          break;

        var container = ItemContainerGenerator.ContainerFromItem( Items[ _lastVisibleTabIndex ] ) as TabItem;
        container.Visibility = Visibility.Collapsed;
        _lastVisibleTabIndex--;
        UpdateLayout();
      }

    }

    /// <summary>
    /// The combo box gets the header list on first open or when the list was rebuilt since the last
    /// open.
    /// </summary>
    private void TabList_DropDownOpened( object sender, EventArgs e )
    {
      if( _tabListComboBox.ItemsSource == null || _newTabList )
      {
        _tabListComboBox.ItemsSource = _tabListValues;
        _newTabList = false;
      }
    }

    /// <summary>
    /// Picking an entry scrolls the window until that tab is visible, then selects it. The combo's
    /// own selection is reset to -1 so choosing the same entry again registers. If the entry is
    /// left of the window, the left edge steps back one tab at a time. If it is right, the first
    /// visible tab is collapsed and the window shifted, with each relayout extending the right
    /// edge, until the tab is reached.
    /// </summary>
    private void TabList_DropDownClosed( object sender, EventArgs e )
    {
      if( _tabListComboBox.SelectedIndex != -1 )
      {
        var selectedTabIndex = _tabListComboBox.SelectedIndex;
        _tabListComboBox.SelectedIndex = -1;

        if( selectedTabIndex < 0 || _scrollIndex < 0 )
          return;

        ItemContainerGenerator.ContainerFromItem( Items[ selectedTabIndex ] );

        if( _scrollIndex > selectedTabIndex )
        {
          while( _scrollIndex > selectedTabIndex )
          {
            _scrollIndex--;
            ( ItemContainerGenerator.ContainerFromItem( Items[ _scrollIndex ] ) as TabItem ).Visibility = Visibility.Visible;
            UpdateTabPanelLayout();

          }
        }
        else if( _lastVisibleTabIndex < selectedTabIndex )
        {
          while( _lastVisibleTabIndex < selectedTabIndex )
          {
            ( ItemContainerGenerator.ContainerFromItem( Items[ _scrollIndex ] ) as TabItem ).Visibility = Visibility.Collapsed;
            _scrollIndex++;
            UpdateTabPanelLayout();
          }
        }

        SelectedIndex = selectedTabIndex;
      }
    }

    /// <summary>
    /// Builds the header list and queues the first layout pass. A bound source with items but no
    /// selection gets its first item selected.
    /// </summary>
    private void ExtendedTabControl_Loaded( object sender, RoutedEventArgs e )
    {
      InitDropList();
      ArrangeTabPanelLayout();
      if( ItemsSource != null && Items.Count > 0 && SelectedIndex == -1 )
      {
        SelectedIndex = 0;
      }
    }

    /// <summary>
    /// Outside a remove pass, the index of the newly selected item is recorded for
    /// UpdateSelectedTabItem. If no index has ever been recorded, any selection is cleared.
    /// </summary>
    private void ExtendedTabControl_SelectionChanged( object sender, SelectionChangedEventArgs e )
    {
      var extendedTabControl = sender as ExtendedTabControl;
      if( extendedTabControl == null )
        return;

      if( _collectionChangedAction != CollectionChangedAction.Remove )
      {
        var addedItems = e.AddedItems;
        if( ( addedItems == null ) || ( addedItems.Count <= 0 ) )
          return;

        var currentIndex = extendedTabControl.Items.IndexOf( e.AddedItems[ 0 ] );

        if( currentIndex > -1 )
          _previousSelectedTabIndex = currentIndex;
      }

      if( !_previousSelectedTabIndex.HasValue && ( SelectedIndex > -1 ) )
        SelectedIndex = -1;
    }

    /// <summary>
    /// The flag is set only around this synchronous call, so the vertical pass is skipped during
    /// resizes.
    /// </summary>
    private void ExtendedTabControl_SizeChanged( object sender, SizeChangedEventArgs e )
    {
      _isSizeChanged = true;
      UpdateTabPanelLayout();
      _isSizeChanged = false;
    }

    #endregion //Event Handlers

    #region methods

    /// <summary>
    /// Fetches the parts, moves the drop-down handlers from the old combo box to the new one, and
    /// clears its ItemsSource so the next opening loads the current list. The first layout is
    /// queued at Input priority, which runs after pending Loaded and Render work.
    /// </summary>
    public override void OnApplyTemplate()
    {
      base.OnApplyTemplate();

      _tabPanel = ( Template.FindName( PART_TabPanel, this ) as TabPanel );
      _scrollViewer = ( Template.FindName( PART_ScrollViewerPanel, this ) as ScrollViewer );

      if( _tabListComboBox != null )
      {
        _tabListComboBox.DropDownOpened -= TabList_DropDownOpened;
        _tabListComboBox.DropDownClosed -= TabList_DropDownClosed;
      }

      _tabListComboBox = ( Template.FindName( PART_TabList, this ) as ComboBox );
      if( _tabListComboBox != null )
      {
        _tabListComboBox.ItemsSource = null;
        _tabListComboBox.DropDownOpened += TabList_DropDownOpened;
        _tabListComboBox.DropDownClosed += TabList_DropDownClosed;
      }

      Dispatcher.BeginInvoke( DispatcherPriority.Input, new Action( () =>
      {
        UpdateTabPanelLayout();
      } ) );
    }

    /// <summary>
    /// A new source shows all tabs again and rebuilds the window and header list.
    /// </summary>
    protected override void OnItemsSourceChanged( IEnumerable oldValue, IEnumerable newValue )
    {
      base.OnItemsSourceChanged( oldValue, newValue );
      UpdateTabItems();
    }

    /// <summary>
    /// Records the change and the changed items for the deferred layout pass, then calls the base.
    /// Notifications whose changed items include null or an empty string return early and skip the
    /// base call too.
    /// </summary>
    protected override void OnItemsChanged( NotifyCollectionChangedEventArgs e )
    {
      switch( e.Action )
      {
        case NotifyCollectionChangedAction.Add:
          {
            _itemsToAdd = e.NewItems;

            if( _itemsToAdd == null )
              return;

            if( _itemsToAdd.Contains( null ) || _itemsToAdd.Contains( string.Empty ) )
              return;

            // An add whose starting index is the new last index is an append. For example, a
            // single item added to 3 giving 4 starts at 3, so it is an Add. Adding two items at
            // the end starts at Count-2, so it counts as Insert.
            _collectionChangedAction = e.NewStartingIndex == Items.Count - 1
                                         ? CollectionChangedAction.Add
                                         : CollectionChangedAction.Insert;
            // The window is read from the snapshot taken before this change, so the layout pass
            // can restore it.
            SetFirstAndLastVisibleTabItemIndexes();
            UpdateTabItems();
            break;
          }

        case NotifyCollectionChangedAction.Remove:
          {
            _itemsToRemove = e.OldItems;
            // Read before the base processes the change, while SelectedItem may still refer to the
            // removed item.
            _currentSelectedTabIndex = Items.IndexOf( SelectedItem );

            if( _itemsToRemove == null )
              return;

            if( _itemsToRemove.Contains( null ) || _itemsToRemove.Contains( string.Empty ) )
              return;

            _collectionChangedAction = CollectionChangedAction.Remove;
            UpdateTabItems();
            // When the last tab is gone, the selection and the recorded index are both cleared.
            if( ( Items.Count == 0 ) && _previousSelectedTabIndex.HasValue )
            {
              SelectedItem = null;
              _previousSelectedTabIndex = null;
            }

            break;
          }

        case NotifyCollectionChangedAction.Replace:
        case NotifyCollectionChangedAction.Move:
          {
            var newItems = e.NewItems;
            if( newItems == null )
              return;

            if( newItems.Contains( null ) || newItems.Contains( string.Empty ) )
              return;

            _collectionChangedAction = CollectionChangedAction.MoveOrReplace;

            SetFirstAndLastVisibleTabItemIndexes();
            UpdateTabItems();

            break;
          }

        case NotifyCollectionChangedAction.Reset:
          {
            _collectionChangedAction = CollectionChangedAction.Reset;

            // Once the collection is empty, the snapshot is dropped, so a later Add pass finds no
            // previous count to compare with.
            if( Items.Count < 1 )
              _previousTabItemsCollection = null;

            break;
          }
      }

      // The base runs after this control's state is updated, so the selection changes it causes
      // see the recorded action.
      base.OnItemsChanged( e );
    }

    protected override AutomationPeer OnCreateAutomationPeer()
    {
      return new TabControlAutomationPeer( this );
    }

    /// <summary>
    /// Enabled only while tabs are hidden before the visible window.
    /// </summary>
    private void CanExecutePreviousTab( object sender, CanExecuteRoutedEventArgs e )
    {
      e.CanExecute = _scrollIndex > 0;
    }

    /// <summary>
    /// Shifts the window one tab left: shows the tab before it and collapses the current last one.
    /// For example, 2..5 becomes 1..4. ScrollTo calls it with null arguments.
    /// </summary>
    private void ExecutePreviousTab( object sender, ExecutedRoutedEventArgs e )
    {
      _scrollIndex--;
      ( ItemContainerGenerator.ContainerFromItem( Items[ _scrollIndex ] ) as TabItem ).Visibility = Visibility.Visible;
      ( ItemContainerGenerator.ContainerFromItem( Items[ _lastVisibleTabIndex ] ) as TabItem ).Visibility = Visibility.Collapsed;
      _lastVisibleTabIndex--;
      UpdateTabPanelLayout();
      SaveCurrentTabItemsLayoutState();
      SetFirstAndLastVisibleTabItemIndexes();
    }

    private void CanExecuteNextTab( object sender, CanExecuteRoutedEventArgs e )
    {

      // Enabled only while tabs exist beyond the right edge of the window.
      e.CanExecute = _scrollIndex < Items.Count - 1 && _lastVisibleTabIndex != Items.Count - 1;
    }

    /// <summary>
    /// oldIndex is one past the current last tab, or the last tab itself at the end. Each pass
    /// collapses the first tab and, if possible, shows the next one on the right, until the last
    /// visible index reaches oldIndex. For example, window 0..3 of 8 gives oldIndex 4, and one pass
    /// gives window 1..4.
    /// </summary>
    private void ExecuteNextTab( object sender, ExecutedRoutedEventArgs e )
    {
      var oldIndex = _lastVisibleTabIndex;
      if( _lastVisibleTabIndex < Items.Count - 1 )
        oldIndex = _lastVisibleTabIndex + 1;

      do
      {
        ( ItemContainerGenerator.ContainerFromItem( Items[ _scrollIndex ] ) as TabItem ).Visibility = Visibility.Collapsed;
        _scrollIndex++;
        if( _lastVisibleTabIndex < Items.Count - 1 )
        {
          _lastVisibleTabIndex++;
          ( ItemContainerGenerator.ContainerFromItem( Items[ _lastVisibleTabIndex ] ) as TabItem ).Visibility = Visibility.Visible;
        }
      }
      while( oldIndex > _lastVisibleTabIndex );
      SaveCurrentTabItemsLayoutState();
      SetFirstAndLastVisibleTabItemIndexes();
    }

    private void CanExecuteAddTab( object sender, CanExecuteRoutedEventArgs e )
    {
      var extendedTabControl = sender as ExtendedTabControl;

      e.CanExecute = extendedTabControl != null && extendedTabControl.Items != null;
    }

    /// <summary>
    /// A bound source gets "New Tab" when its element type is string, otherwise a new instance made
    /// with the type's parameterless constructor. Unbound controls get a new TabItem. Top/Bottom
    /// strips select the new tab in the Add layout pass; side strips select it here.
    /// </summary>
    private void ExecuteAddTab( object sender, ExecutedRoutedEventArgs e )
    {
      if( !( sender is ExtendedTabControl ) )
        return;

      if( ItemsSource != null )
      {
        if( !( ItemsSource is INotifyCollectionChanged ) )
          throw new NotSupportedException( "ItemsSource type not supported, use an ObservableCollection instead." );

        var type = ItemsSource.AsQueryable().ElementType;

        if( type == typeof( string ) )
        {
          ( ItemsSource as IList ).Add( "New Tab" );
        }
        else
        {
          var instance = Activator.CreateInstance( type );
          if( instance != null )
            ( ItemsSource as IList ).Add( instance );
        }
      }
      else
      {
        var newTabItem = new TabItem() { Header = "New Tab" };
        Items.Add( newTabItem );
        UpdateScrollAndLastVisibleTabIndexes();
      }

      if( ( TabStripPlacement != Dock.Top ) && ( TabStripPlacement != Dock.Bottom ) )
        SelectedIndex = Items.Count - 1;
    }

    private void CanExecuteRemoveTab( object sender, CanExecuteRoutedEventArgs e )
    {
      e.CanExecute = Items.Count > 0;
    }

    /// <summary>
    /// The tab comes from the command source or its nearest TabItem ancestor. TabItemRemoved is
    /// raised first, and the Remove action is recorded before the collection changes so
    /// OnItemsChanged and SelectionChanged see it. Bound controls remove the tab's DataContext from
    /// the source.
    /// </summary>
    private void ExecuteRemoveTab( object sender, ExecutedRoutedEventArgs e )
    {
      var extendedTabControl = sender as ExtendedTabControl;
      if( extendedTabControl != null )
      {
        var tabItem = e.Source as TabItem ?? VisualTreeHelperEx.FindAncestorByType<TabItem>( e.OriginalSource as DependencyObject );
        if( tabItem != null )
        {
          RaiseTabItemRemovedEvent( new TabItemEventArgs( tabItem ) );

          if( ItemsSource != null )
          {
            if( !( ItemsSource is INotifyCollectionChanged ) )
              throw new NotSupportedException( "ItemsSource type not supported, use an ObservableCollection instead." );
            _collectionChangedAction = CollectionChangedAction.Remove;
            ( ItemsSource as IList ).Remove( tabItem.DataContext );
          }
          else
          {
            var index = extendedTabControl.Items.IndexOf( tabItem );
            if( index == -1 )
              return;

            _collectionChangedAction = CollectionChangedAction.Remove;
            extendedTabControl.Items.RemoveAt( index );

            UpdateScrollAndLastVisibleTabIndexes();
          }
        }
      }
    }

    /// <summary>
    /// Both raisers do nothing when the event args carry no tab or nothing is subscribed.
    /// </summary>
    protected virtual void RaiseTabItemRemovedEvent( TabItemEventArgs e )
    {
      if( ( e.TabItem != null ) && ( TabItemRemoved != null ) )
        TabItemRemoved( this, e );
    }

    protected virtual void RaiseTabItemAddedEvent( TabItemEventArgs e )
    {
      if( ( e.TabItem != null ) && ( TabItemAdded != null ) )
        TabItemAdded( this, e );
    }

    #endregion //methods

    #region Nested Classes

    /// <summary>
    /// Keeps one ContentControl per visited tab in _itemsHolder so their content stays alive
    /// between selections. The decorator shows the one belonging to the selected tab.
    /// </summary>
    private class ExtendedTabControlCacheContentManager
    {
      private ExtendedTabControl _extendedTabControl;
      private Decorator _decorator;
      private HashSet<ContentControl> _itemsHolder = new HashSet<ContentControl>();

      internal ExtendedTabControlCacheContentManager( ExtendedTabControl extendedTabControl, Decorator decorator )
      {
        _extendedTabControl = extendedTabControl;
        _decorator = decorator;
        _extendedTabControl.SelectionChanged += ExtendedTabControl_SelectionChanged;
      }

      /// <summary>
      /// The old decorator's child is cleared so the cached control can be placed in the new
      /// decorator; an element can have only one visual parent.
      /// </summary>
      internal void ReplaceDecorator( Decorator newDecorator )
      {
        if( _decorator == newDecorator )
          return;

        _decorator.Child = null;
        _decorator = newDecorator;
      }

      /// <summary>
      /// Clears the decorator when there is no selection or no container. A tab's cached control is
      /// created once, with the tab as DataContext and its Content bound to the tab's Content. The
      /// decorator then shows the held control whose tab IsSelected; if none is selected, the child
      /// is left unchanged.
      /// </summary>
      internal void UpdateSelectedTabItemCacheContent( object selectedItem )
      {
        var tabItem = _extendedTabControl.ItemContainerGenerator.ContainerFromItem( selectedItem );

        if( ( selectedItem == null ) || ( tabItem == null ) )
        {
          _decorator.Child = null;
          return;
        }

        var contentControl = ExtendedTabControl.GetTabItemCachedContent( tabItem );

        if( contentControl == null )
        {
          contentControl = new ContentControl()
          {
            DataContext = tabItem,
            ContentTemplate = _extendedTabControl.CachedContentTemplate
          };

          contentControl.SetBinding( ContentControl.ContentProperty, new Binding( "Content" )
          {
            Source = tabItem
          } );

          ExtendedTabControl.SetTabItemCachedContent( tabItem, contentControl );
          _itemsHolder.Add( contentControl );
        }

        var untypedItemContentControl = _itemsHolder.FirstOrDefault( contentControl1 =>
          ( contentControl1.DataContext is TabItem ) &&
          ( ( TabItem )contentControl1.DataContext ).IsSelected
        );

        if( untypedItemContentControl != null )
          _decorator.Child = untypedItemContentControl;
      }

      /// <summary>
      /// Uses the first added item as the new selection, or null when the event carries none, which
      /// empties the decorator.
      /// </summary>
      private void ExtendedTabControl_SelectionChanged( object sender, SelectionChangedEventArgs e )
      {
        var selectedItem = ( ( e.AddedItems != null ) && ( e.AddedItems.Count > 0 ) ) ? e.AddedItems[ 0 ] : null;
        UpdateSelectedTabItemCacheContent( selectedItem );
      }
    }

    /// <summary>
    /// Change kinds recorded by OnItemsChanged and ExecuteRemoveTab and read by
    /// UpdateTabPanelHorizontalLayout; Replace and Move share one value.
    /// </summary>
    private enum CollectionChangedAction
    {
      None = 0,
      Add,
      Insert,
      Remove,
      MoveOrReplace,
      Reset
    }

    #endregion //Nested Classes
  }
}
