/*
 * Arranges child elements as a pile flow: one selected item centered at full size, up to
 * FlowItemsCount scaled-down items stacked on each side, and any further children kept in hidden
 * lists beyond them. Each child is wrapped in a PileFlowItem held in ordered collections, left
 * items carrying negative indexes and right items positive ones; every add, remove or move shifts
 * wrappers between the hidden lists, the visible lists and the selected slot, after which
 * FillItems rebalances the sides. Move requests add up in a signed pending-step counter, and each
 * finished item animation reports back through OnAnimationFinished, which starts the next step
 * until the counter reaches zero and then raises the activation event. The IScrollInfo members
 * report the target child index as the horizontal offset, so a ScrollViewer can both drive and
 * show the moves. No wrapper is built before the Loaded event, which also attaches the
 * ContentLabel adorner.
 */
using System;
using System.Collections;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Collections.ObjectModel;
using System.Windows.Controls.Primitives;
using System.Windows.Automation.Peers;
using Xceed.Wpf.Toolkit.Core.UIAutomation;
using System.Windows.Documents;

namespace Xceed.Wpf.Toolkit
{
    /// <summary>
    /// The wrapper sequence mirrors the order of Children: left hidden and left lists read outward
    /// from the center, then the selected item, then the right and right hidden lists, so lower
    /// child indexes lie to the left; AddChild, DoMove and SetHorizontalOffset rely on this.
    /// </summary>
    public class PileFlowPanel : Panel, IScrollInfo
    {
        public PileFlowPanel()
            : base()
        {
            // The item lists are built in the Loaded handler; OnVisualChildrenChanged ignores
            // child changes until the panel is loaded.
            this.Loaded += new RoutedEventHandler( PileFlowPanel_Loaded );
        }

        #region public properties

        /// <summary>
        /// Element hosted by the adorner created on Loaded; a later change replaces the adorner's
        /// child through OnContentLabelChanged.
        /// </summary>
        public FrameworkElement ContentLabel
        {
            get{ return (FrameworkElement)this.GetValue( ContentLabelProperty ); }
            set{ this.SetValue( ContentLabelProperty, value ); }
        }
        public static readonly DependencyProperty ContentLabelProperty =
            DependencyProperty.Register( "ContentLabel", typeof( FrameworkElement ), typeof( PileFlowPanel ), new PropertyMetadata( null, OnContentLabelChanged ) );

        /// <summary>
        /// A change only invalidates arrange through ContentLabelPropertiesChanged, and
        /// ArrangeOverride then refreshes the adorner layer.
        /// </summary>
        public double ContentLabelOffsetY
        {
            get{ return (double)this.GetValue( ContentLabelOffsetYProperty ); }
            set{ this.SetValue( ContentLabelOffsetYProperty, value ); }
        }
        public static readonly DependencyProperty ContentLabelOffsetYProperty =
            DependencyProperty.Register( "ContentLabelOffsetY", typeof( double ), typeof( PileFlowPanel ), new PropertyMetadata( (double)100, ContentLabelPropertiesChanged ) );

        public Size ContentLabelSize
        {
            get{ return (Size)this.GetValue( ContentLabelSizeProperty ); }
            set{ this.SetValue( ContentLabelSizeProperty, value ); }
        }
        public static readonly DependencyProperty ContentLabelSizeProperty =
            DependencyProperty.Register( "ContentLabelSize", typeof( Size ), typeof( PileFlowPanel ), new PropertyMetadata( new Size( 200, 40 ), ContentLabelPropertiesChanged ) );

        /// <summary>
        /// Duration given to each item animation for one move step; negative values throw, zero is
        /// accepted. It applies to steps started afterwards.
        /// </summary>
        public double AnimationDuration
        {
            get
            {
                return m_animationDuration;
            }

            set
            {
                if( value != m_animationDuration )
                {
                    if( value < 0 )
                        throw new ArgumentException( "value" );

                    m_animationDuration = value;
                }
            }
        }

        /// <summary>
        /// Used only on the final step of a sequence: StartAnimation divides the speed ratio by 1
        /// plus this value and MoveItem passes it as the deceleration ratio. With the default 0.6,
        /// a speed ratio of 1 becomes 0.625.
        /// </summary>
        public double LastMoveDecelerationRatio
        {
            get
            {
                return m_lastMoveDecelerationRatio;
            }

            set
            {
                if( value != m_lastMoveDecelerationRatio )
                {
                    if( value < 0 )
                        throw new ArgumentException( "value" );

                    m_lastMoveDecelerationRatio = value;
                }
            }
        }

        /// <summary>
        /// Maximum visible items per side, default 6. Values below 1 throw; a change rebalances
        /// both sides with FillItems(true, ...), which repositions the hidden piles and refreshes
        /// z-order.
        /// </summary>
        public int FlowItemsCount
        {
            get
            {
                return m_flowItemsCount;
            }

            set
            {
                if( value != m_flowItemsCount )
                {
                    if( value < 1 )
                        throw new ArgumentOutOfRangeException( "FlowCount" );

                    m_flowItemsCount = value;

                    FillItems( true, AnimationDuration );
                }
            }
        }

        /// <summary>
        /// Width of a side item after scaling: with the defaults 200 × 70 / 100 = 140. It feeds the
        /// gap between the center and the first side item.
        /// </summary>
        public double FlowItemWidth
        {
            get
            {
                return ItemWidth * m_flowItemRatio / 100;
            }
        }

        public double FlowItemHeight
        {
            get
            {
                return ItemHeight * m_flowItemRatio / 100;
            }
        }

        /// <summary>
        /// Scale of side items in percent, default 70. Negative values throw; a change retargets
        /// every side item through UpdateUnselectedItems.
        /// </summary>
        public double FlowItemRatio
        {
            get
            {
                return m_flowItemRatio;
            }

            set
            {
                if( value != m_flowItemRatio )
                {
                    if( value < 0 )
                        throw new ArgumentException( "value" );

                    m_flowItemRatio = value;
                    UpdateUnselectedItems();
                }
            }
        }

        public Size ItemSize
        {
            get
            {
                return new Size( ItemWidth, ItemHeight );
            }
        }

        /// <summary>
        /// Width of the slot every item is arranged in; a change retargets the side items and
        /// remeasures.
        /// </summary>
        public double ItemWidth
        {
            get
            {
                return m_itemWidth;
            }

            set
            {
                if( value != m_itemWidth )
                {
                    m_itemWidth = value;
                    UpdateUnselectedItems();
                    this.InvalidateMeasure();
                }
            }
        }

        public double ItemHeight
        {
            get
            {
                return m_itemHeight;
            }

            set
            {
                if( value != m_itemHeight )
                {
                    m_itemHeight = value;
                    UpdateUnselectedItems();
                    this.InvalidateMeasure();
                }
            }
        }

        /// <summary>
        /// Horizontal step between neighbouring side items, added outward from the previous item in
        /// GetItemOffset and MoveItem.
        /// </summary>
        public double FlowOffsetX
        {
            get
            {
                return m_flowOffsetX;
            }

            set
            {
                if( value != m_flowOffsetX )
                {
                    m_flowOffsetX = value;
                    UpdateUnselectedItems();
                }
            }
        }

        /// <summary>
        /// Vertical step between neighbouring side items: each item further out sits this much
        /// higher (smaller Y) than the one before it.
        /// </summary>
        public double FlowOffsetY
        {
            get
            {
                return m_flowOffsetY;
            }

            set
            {
                if( value != m_flowOffsetY )
                {
                    m_flowOffsetY = value;
                    UpdateUnselectedItems();
                }
            }
        }

        /// <summary>
        /// Extra gap between the selected item and the first side item, divided by
        /// FlowItemRatio/100, so 30 at 70 percent adds about 42.9 to that gap.
        /// </summary>
        public double CenterOffsetX
        {
            get
            {
                return m_centerOffsetX;
            }

            set
            {
                if( value != m_centerOffsetX )
                {
                    m_centerOffsetX = value;
                    UpdateUnselectedItems();
                }
            }
        }

        /// <summary>
        /// Counts every wrapped child, all four side lists plus the selected item; it serves as the
        /// scroll extent width.
        /// </summary>
        public double ItemsCount
        {
            get
            {
                return m_leftHiddenItems.Count + m_leftItems.Count + m_rightItems.Count + m_rightHiddenItems.Count
                    + ( m_selectedItem != null ? 1 : 0 );
            }
        }
        #endregion // public properties

        #region protected properties

        /// <summary>
        /// Steps taken by one page scroll: ItemsCount divided by FlowItemsCount, rounded with
        /// Math.Round's default to-even rule. With 20 items and 6 per side, 3.33 gives 3; with 15
        /// items, 2.5 gives 2.
        /// </summary>
        protected int PageScrollItemsCount
        {
            get
            {
                return (int)Math.Round( ItemsCount / FlowItemsCount, 0 );
            }

        }

        #endregion // protected properties

        #region public events
        /// <summary>
        /// Carries the item that became selected; it does not derive from EventArgs.
        /// </summary>
        public class PileFlowActivationEventArgs
        {
            private PileFlowItem m_item;
            public PileFlowItem Item
            {
                get
                {
                    return m_item;
                }
            }

            public PileFlowActivationEventArgs( PileFlowItem item )
            {
                m_item = item;
            }
        }

        public delegate void PileFlowItemActivatedHandler( object sender, PileFlowActivationEventArgs e );
        /// <summary>
        /// Raised with the selected item as sender once a move sequence comes to rest, and on load
        /// when an item is selected.
        /// </summary>
        public event PileFlowItemActivatedHandler PileFlowItemActivated;

        public delegate void PileFlowItemDeactivatedHandler( object sender, EventArgs e );
        /// <summary>
        /// Raised with the previously centered item as sender when a step moves away from an item
        /// whose activation was raised.
        /// </summary>
        public event PileFlowItemDeactivatedHandler PileFlowItemDeactivated;

        /// <summary>
        /// Refreshes the adorner and raises activation at most once until the next deactivation.
        /// bActivated is set only when a handler is attached, so with no subscriber a later
        /// deactivation raises nothing.
        /// </summary>
        private void RaisePileFlowItemActivated()
        {
            if( m_adornerLayer != null )
                m_adornerLayer.Update( this );

            if( PileFlowItemActivated != null && !bActivated )
            {
                bActivated = true;
                PileFlowItemActivated( m_selectedItem, new PileFlowActivationEventArgs( m_selectedItem ) );
            }

        }

        /// <summary>
        /// Raised only after an activation, so a chain of steps produces a single
        /// deactivated/activated pair around each rest period.
        /// </summary>
        private void RaisePileFlowItemDeactivated( PileFlowItem oldSelectedItem )
        {
            if( m_adornerLayer != null )
                m_adornerLayer.Update( this );

            if( bActivated )
            {
                bActivated = false;
                if( PileFlowItemDeactivated != null )
                    PileFlowItemDeactivated( oldSelectedItem, EventArgs.Empty );
            }
        }

        #endregion // public events

        #region public methods

        /// <summary>
        /// Turns the item's signed index into a step count: index -3 (third item on the left) gives
        /// MoveRight(3), index 2 gives MoveLeft(2), and the selected item (index 0) does nothing. A
        /// null item throws ArgumentException.
        /// </summary>
        public void SelectItem( PileFlowItem item )
        {
            if( item == null )
                throw new ArgumentException( "item" );

            if( item.Index < 0 )
                MoveRight( Math.Abs( item.Index ) );
            else if( item.Index > 0 )
                MoveLeft( Math.Abs( item.Index ) );
        }

        /// <summary>
        /// Acts only when a selection exists and the child is not already centered. Hashtable's
        /// indexer yields null for an unknown key, so a child without a wrapper is skipped, but the
        /// scroll position is still refreshed.
        /// </summary>
        public void SelectChild( FrameworkElement child )
        {
            if( child == null )
                throw new ArgumentNullException( "child" );

            if( m_selectedItem != null && m_selectedItem.Element != child )
            {
                PileFlowItem item = m_htItemByChild[child] as PileFlowItem;

                if( item != null )
                    SelectItem( item );

                InvalidateScroll();
            }
        }

        /// <summary>
        /// One step left brings the first right item to the center; MoveRight does the same with
        /// the first left item.
        /// </summary>
        public virtual bool MoveLeft()
        {
            return MoveLeft( 1 );
        }

        public virtual bool MoveRight()
        {
            return MoveRight( 1 );
        }

        /// <summary>
        /// A left request counts as a reversal when right steps are still pending (m_iMoves
        /// positive).
        /// </summary>
        public virtual bool MoveLeft( int itemsCount )
        {
            return MoveLeft( itemsCount, m_iMoves > 0 );
        }

        public virtual bool MoveRight( int itemsCount )
        {
            return MoveRight( itemsCount, m_iMoves < 0 );
        }

        #endregion // public methods

        #region protected methods

        /// <summary>
        /// Measures the selected and visible side items against the size of the centered slot;
        /// hidden items are not measured here, and only the slot's size matters.
        /// </summary>
        protected override System.Windows.Size MeasureOverride( Size availableSize )
        {
            Rect itemArrageRect = GetItemArrangeRect( availableSize.Width, availableSize.Height );

            foreach( PileFlowItem item in m_leftItems )
            {
                item.Element.Measure( new Size( itemArrageRect.Width, itemArrageRect.Height ) );
            }

            foreach( PileFlowItem item in m_rightItems )
            {
                item.Element.Measure( new Size( itemArrageRect.Width, itemArrageRect.Height ) );
            }

            if( m_selectedItem != null )
            {
                m_selectedItem.Element.Measure( new Size( itemArrageRect.Width, itemArrageRect.Height ) );
            }

            return base.MeasureOverride( availableSize );
        }

        /// <summary>
        /// Before load the lists are empty, so only the adorner is refreshed. Every visible and
        /// selected item is arranged into the same centered slot, so their spread on screen comes
        /// from their animations.
        /// </summary>
        protected override Size ArrangeOverride( Size finalSize )
        {
            if( IsLoaded )
            {
                Rect itemArrageRect = GetItemArrangeRect( finalSize.Width, finalSize.Height );

                ArrangeList( m_leftItems, itemArrageRect );
                ArrangeList( m_rightItems, itemArrageRect );

                if( m_selectedItem != null )
                {
                    ArrangeItem( m_selectedItem, itemArrageRect );
                }
            }

            if( m_adornerLayer != null )
                m_adornerLayer.Update( this );

            return base.ArrangeOverride( finalSize );
        }
     
        /// <summary>
        /// After load this keeps the wrappers in step with Children; when both arguments are set,
        /// the removal is processed first. With a scroll owner, the extent and target index are
        /// refreshed from the current selection.
        /// </summary>
        protected override void OnVisualChildrenChanged( DependencyObject visualAdded, DependencyObject visualRemoved )
        {
            if( IsLoaded )
            {
                bool bChanged = false;

                if( visualRemoved != null )
                {
                    bChanged = true;
                    RemoveChild( visualRemoved as FrameworkElement );
                }

                if( visualAdded != null )
                {
                    bChanged = true;
                    AddChild( visualAdded as FrameworkElement );
                }

                if( bChanged && m_scrollViewer != null )
                {
                    m_extentWidth = ItemsCount;
                    if( m_selectedItem != null )
                        m_iDesiredIndex = this.InternalChildren.IndexOf( m_selectedItem.Element );
                    InvalidateScroll();
                }
            }

            base.OnVisualChildrenChanged( visualAdded, visualRemoved );
        }

        /// <summary>
        /// Exposes the panel to UI automation through PanelAutomationPeer.
        /// </summary>
        protected override AutomationPeer OnCreateAutomationPeer()
        {
            return new PanelAutomationPeer( this );
        }

        #endregion // protected methods
     
        #region private methods

        /// <summary>
        /// Removes the wrapper of child and shifts every item after it one step in iDirection with
        /// zero duration, closing the gap; e.g. removing left[1] moves left[2] onward one step
        /// right (iDirection 1). Returns false when the child is not in the list.
        /// </summary>
        private bool RemoveChild( Collection<PileFlowItem> itemsArray, UIElement child, int iDirection )
        {
            bool bRemoved = false;
          
            for( int i = 0; i < itemsArray.Count; ++i )
            {
                if( itemsArray[ i ].Element == child )
                {
                    itemsArray.RemoveAt( i );

                    for( ; i < itemsArray.Count; ++i )
                        MoveItem( itemsArray[ i ], 0, iDirection );

                    bRemoved = true;

                    break;
                }
            }

            return bRemoved;
        }

        /// <summary>
        /// Searches the hidden list first and the visible list only when that fails. It returns
        /// true only for a hit in the visible list; a hit in the hidden list returns false, and the
        /// caller then tests the other side and the selected item, which do not match.
        /// </summary>
        private bool RemoveChildFromSide( Collection<PileFlowItem> itemsArray, Collection<PileFlowItem> hiddenItemsArray, UIElement child, int iDirection )
        {
            bool bRemoved = false;

            if( !RemoveChild( hiddenItemsArray, child, iDirection ) && RemoveChild( itemsArray, child, iDirection ) )
                bRemoved = true;

            return bRemoved;
        }

        /// <summary>
        /// Steps every item of the list once in iDirection with the given duration.
        /// </summary>
        private void MoveItemList( Collection<PileFlowItem> itemsArray, int animationDuration, int iDirection )
        {
            for( int i = 0; i < itemsArray.Count; ++i )
            {
                MoveItem( itemsArray[ i ], animationDuration, iDirection );
            }
        }

        /// <summary>
        /// Drops the mapping and the click handler, then removes the wrapper from whichever list
        /// holds it. If the removed element was centered, the nearest left item is promoted, else
        /// the nearest right item, else the selection becomes null. FillItems then refills the
        /// visible sides from the hidden lists.
        /// </summary>
        private void RemoveChild( UIElement childRemoved )
        {
            if( childRemoved != null )
            {
                m_htItemByChild.Remove( childRemoved );
                childRemoved.PreviewMouseDown -= new MouseButtonEventHandler( child_PreviewMouseDown );

                if( !RemoveChildFromSide( m_leftItems, m_leftHiddenItems, childRemoved, 1 )
                    && !RemoveChildFromSide( m_rightItems, m_rightHiddenItems, childRemoved, -1 )
                    && ( m_selectedItem != null && m_selectedItem.Element == childRemoved ) )
                {
                    if( m_leftItems.Count > 0 )
                    {
                        m_selectedItem = m_leftItems[ 0 ];

                        // The list is shifted before RemoveAt, so the promoted item is also
                        // stepped into the center slot along with the rest.
                        MoveItemList( m_leftItems, 0, 1 );

                        m_leftItems.RemoveAt( 0 );
                    }
                    else if( m_rightItems.Count > 0 )
                    {
                        m_selectedItem = m_rightItems[ 0 ];
                        
                        MoveItemList( m_rightItems, 0, -1 );

                        m_rightItems.RemoveAt( 0 );
                    }
                    else
                    {
                        m_selectedItem = null;
                    }
                }

                FillItems( false, 0 );
            }
        }

        /// <summary>
        /// Wraps the child, places it one step beyond prevItem, pushes the items from iIndex onward
        /// one step further out, then inserts it at iIndex. Returns false without changes when
        /// InitChild yields null because the child already has a wrapper.
        /// </summary>
        private bool InsertChildToList( Collection<PileFlowItem> itemsArray, int iIndex, PileFlowItem prevItem, FrameworkElement childAdded, int iDirection )
        {
            bool bAdded = false;
            PileFlowItem initItem = InitChild( childAdded );

            if( initItem != null )
            {
                AddItemInternal( initItem, prevItem, 0, iDirection );

                for( int i = iIndex; i < itemsArray.Count; ++i )
                {
                    MoveItem( itemsArray[ i ], 0, iDirection );
                }

                itemsArray.Insert( iIndex, initItem );

                bAdded = true;
            }

            return bAdded;
        }

        /// <summary>
        /// Maps the child's index in Children onto the sequence left hidden, left, selected, right,
        /// right hidden; the left lists run outward from the center, so their positions are counted
        /// backwards from iLast, which grows by each segment's length as the checks proceed.
        /// </summary>
        private void AddChild( FrameworkElement childAdded )
        {
            if( childAdded != null )
            {
                int iIndex = this.Children.IndexOf( childAdded );
                
                if( iIndex >= 0 )
                {
                    // Example: with 2 left hidden, 6 left (full), a selected item and 3 right, a
                    // new child at index 9 fails 9 <= 2 and 9 <= 8, iLast becomes 9, and it lands
                    // at right[0] with the selected item as predecessor.
                    int iLast = m_leftHiddenItems.Count;

                    // The left hidden list takes the child only when the left side is full;
                    // otherwise a low index goes to the visible left list.
                    if( iIndex <= iLast && m_leftItems.Count >= FlowItemsCount )
                        InsertChildToList( m_leftHiddenItems, iLast - iIndex, m_leftItems.Count > 0 ? m_leftItems[ m_leftItems.Count - 1 ] : m_selectedItem, childAdded, -1 );
                    else
                    {
                        iLast += m_leftItems.Count;
                        if( iIndex <= iLast && m_selectedItem != null )
                        {
                            int iMoveIndex = iLast - iIndex;
                            InsertChildToList( m_leftItems, iMoveIndex , iMoveIndex > 0 ? m_leftItems[ iMoveIndex - 1 ] : m_selectedItem, childAdded, -1 );
                        }
                        else
                        {
                            // On the first load the child at index 0 finds no selection and
                            // becomes selected; each later child lies past iLast and joins the
                            // right list.
                            ++iLast;

                            //add selected
                            if( iIndex < iLast && m_selectedItem == null )
                            {
                                PileFlowItem initItem = InitChild( childAdded );

                                if( initItem != null )
                                {
                                    m_selectedItem = initItem;                                   
                                    // A z-index of FlowItemsCount + 1 puts the centered item above
                                    // the side items.
                                    m_selectedItem.OnZIndexChanged( this.FlowItemsCount + 1 );
                                }
                            }
                            else
                            {
                                if( iIndex <= iLast + m_rightItems.Count )
                                {
                                    int iMoveIndex = iIndex - iLast;
                                    InsertChildToList( m_rightItems, iMoveIndex, iMoveIndex > 0 ? m_rightItems[ iMoveIndex - 1 ] : m_selectedItem, childAdded, 1 );
                                }
                                else
                                {
                                    iLast += m_rightItems.Count;
                                    int iMoveIndex = iIndex - iLast;
                                    // Indexes past the end of the right hidden list are clamped,
                                    // so the item is appended.
                                    if( iMoveIndex > m_rightHiddenItems.Count )
                                        iMoveIndex = m_rightHiddenItems.Count;

                                    InsertChildToList( m_rightHiddenItems, iMoveIndex, m_rightItems.Count > 0 ? m_rightItems[ m_rightItems.Count - 1 ] : m_selectedItem, childAdded, 1 );
                                }
                            }
                        }
                    }
                }

                // Moves overflow from the visible lists into the hidden ones, or pulls hidden
                // items forward where a side is short.
                FillItems( false, 0 );
            }
        }

        /// <summary>
        /// Centers an ItemWidth × ItemHeight rect in the given size: 800 × 600 with 200 × 200 items
        /// gives (300, 200, 200, 200). The offsets turn negative when the panel is smaller than an
        /// item.
        /// </summary>
        private Rect GetItemArrangeRect( double finalSizeWidth, double finalSizeHeight )
        {
            double offsetX = ( finalSizeWidth - m_itemWidth ) / 2;
            double offsetY = ( finalSizeHeight - m_itemHeight ) / 2;

            return new Rect( offsetX, offsetY, m_itemWidth, m_itemHeight );
        }

        /// <summary>
        /// PileFlowCard elements get twice the slot height with the same top, so they extend
        /// downward. Rect is a struct, so the doubling changes only this call's copy.
        /// </summary>
        private void ArrangeItem( PileFlowItem item, Rect initialRect )
        {
            if( item.Element is PileFlowCard )
                initialRect.Height *= 2;

            item.Element.Arrange( initialRect );
        }

        private void ArrangeList( Collection<PileFlowItem> itemsArray,  Rect initialRect )
        {
            foreach( PileFlowItem item in itemsArray )
            {
                ArrangeItem( item, initialRect );
            }
        }

        /// <summary>
        /// Recomputes every side item's target from the selected item outward. Visible items
        /// animate with duration 300 and hidden ones jump with 0; hidden items all take the last
        /// visible item as predecessor, so they share one stacked spot one step beyond it.
        /// </summary>
        private void UpdateUnselectedItems()
        {
            PileFlowItem previousItem = null;

            foreach( PileFlowItem item in m_leftItems )
            {
                double? offsetX, offsetY;
                GetItemOffset( previousItem != null ? previousItem : m_selectedItem, -1, out offsetX, out offsetY );
                AnimateItem( item, 300, item.Index, offsetX, offsetY );
                previousItem = item;
            }

            foreach( PileFlowItem item in m_leftHiddenItems )
            {
                double? offsetX, offsetY;
                GetItemOffset( previousItem, -1, out offsetX, out offsetY );
                AnimateItem( item, 0, item.Index, offsetX, offsetY );
            }

            // Cleared so the right side again starts from the selected item.
            previousItem = null;
            foreach( PileFlowItem item in m_rightItems )
            {
                double? offsetX, offsetY;
                GetItemOffset( previousItem != null ? previousItem : m_selectedItem, +1, out offsetX, out offsetY );
                AnimateItem( item, 300, item.Index, offsetX, offsetY );
                previousItem = item;
            }

            foreach( PileFlowItem item in m_rightHiddenItems )
            {
                double? offsetX, offsetY;
                GetItemOffset( previousItem, +1, out offsetX, out offsetY );
                AnimateItem( item, 0, item.Index, offsetX, offsetY );
            }
        }

        /// <summary>
        /// Computes the absolute target of the item after prevItem in direction, from prevItem's
        /// animation targets. From the selected item the step is ItemWidth +
        /// CenterOffsetX·100/FlowItemRatio + (ItemWidth − FlowItemWidth)·100/(2·FlowItemRatio) at
        /// the same Y, i.e. 200 + 42.86 + 42.86 ≈ 285.7 with the defaults; from any other item it
        /// is FlowOffsetX further out and FlowOffsetY higher.
        /// </summary>
        private void GetItemOffset( PileFlowItem prevItem, int direction, out double? offsetX, out double? offsetY)
        {
            if( prevItem == m_selectedItem )
            {
                offsetX = m_selectedItem.XAnimation.To + direction * ( ItemWidth + ( CenterOffsetX * 100 / FlowItemRatio ) + ( ( ItemWidth - FlowItemWidth ) * 100 / ( 2 * FlowItemRatio ) ) );
                
                offsetY = m_selectedItem.YAnimation.To;
            }
            else
            {
                offsetX = prevItem.XAnimation.To + ( direction * FlowOffsetX );
             
                offsetY = prevItem.YAnimation.To - FlowOffsetY;
            }
        }

        /// <summary>
        /// Writes the absolute targets into the item's X and Y animations, then starts it with zero
        /// offsets, side-item scale, the current speed ratio and no deceleration.
        /// </summary>
        private void AnimateItem( PileFlowItem item, double duration, int index,  double? offsetX, double? offsetY )
        {
            double ratioDestX = FlowItemRatio / 100, ratioDestY = FlowItemRatio / 100;

            item.XAnimation.To = offsetX;
            item.YAnimation.To = offsetY;
            item.StartItemAnimation( 0, 0, ratioDestX, ratioDestY, duration, index, m_CurrentSpeedRatio, 0 );
        }

        /// <summary>
        /// Creates a wrapper only for a child that has none yet and returns null otherwise. The
        /// scale transform is centered on the item slot, the child is made visible and hooked for
        /// click selection; a null child throws.
        /// </summary>
        protected virtual PileFlowItem InitChild( FrameworkElement child )
        {
            if( child == null )
                throw new ArgumentNullException( "child" );

            PileFlowItem item = null;
            if( m_htItemByChild[ child ] == null )
            {
                item = new PileFlowItem( this, child, 0 );

                item.ScaleTransform.CenterY = ItemHeight / 2 ;
                item.ScaleTransform.CenterX = ItemWidth / 2;
                m_htItemByChild[ child ] = item;
                child.Visibility = Visibility.Visible;
                child.PreviewMouseDown += new MouseButtonEventHandler( child_PreviewMouseDown );
            }

            return item;
        }

        private void SetRatio( double ratio )
        {
            // Set a ratio, thus a speed, to all element that are in animation.
            // Here we change only elements in motion.
            foreach( PileFlowItem item in m_rightItems )
            {
                // The first hidden item on each side is included below because it is the one just
                // pushed out of, or about to enter, the visible list while it is still moving.
                item.SetSpeedRatio( ratio );
            }

            foreach( PileFlowItem item in m_leftItems )
            {
                item.SetSpeedRatio( ratio );
            }

            m_selectedItem.SetSpeedRatio( ratio );

            if( m_leftHiddenItems.Count > 0 )
                m_leftHiddenItems[ 0 ].SetSpeedRatio( ratio );

            if( m_rightHiddenItems.Count > 0 )
                m_rightHiddenItems[ 0 ].SetSpeedRatio( ratio );

        }

        private void RestartAnimations()
        {
            // Restart all animations that are in motion.
            double decelerationRatio = ( m_animationState == AnimationState.Decelerating ) ? LastMoveDecelerationRatio : 0;
            // Remaining share of the current step: with AnimationDuration 1000 and the selected
            // item 40% through, 600. DoMove sets the state to Started before calling, so the
            // deceleration ratio there is 0.
            double newDuration = AnimationDuration * ( 1 - m_selectedItem.GetAnimationProgress() );
            double newSpeedRatio = m_CurrentSpeedRatio;

            foreach( PileFlowItem item in m_rightItems )
            {
                item.RestartItemAnimation( newDuration, newSpeedRatio, decelerationRatio );
            }

            foreach( PileFlowItem item in m_leftItems )
            {
                item.RestartItemAnimation( newDuration, newSpeedRatio, decelerationRatio );
            }

            m_selectedItem.RestartItemAnimation( newDuration, newSpeedRatio, decelerationRatio );

            if( m_leftHiddenItems.Count > 0 )
                m_leftHiddenItems[ 0 ].RestartItemAnimation( newDuration, newSpeedRatio, decelerationRatio );

            if( m_rightHiddenItems.Count > 0 )
                m_rightHiddenItems[ 0 ].RestartItemAnimation( newDuration, newSpeedRatio, decelerationRatio );

        }

        /// <summary>
        /// Refreshes z-order of the visible and selected items; hidden items keep theirs.
        /// </summary>
        private void UpdateItemsZIndexes()
        {
            foreach( PileFlowItem item in m_rightItems )
            {
                item.UpdateZIndex();
            }

            foreach( PileFlowItem item in m_leftItems )
            {
                item.UpdateZIndex();
            }

            if( m_selectedItem != null )
                m_selectedItem.UpdateZIndex();
        }

        /// <summary>
        /// Performs one step to the right, possible only when a left item exists; otherwise returns
        /// false and moves nothing. Right items are stepped from the farthest inward, then the
        /// selected item, then the left items, all with their old indexes.
        /// </summary>
        private bool MoveRightImpl()
        {
            // Move to the right, then update the m_selectedItem and used Items arrays.
            bool bMoveStarted = false;

            if( m_leftItems.Count > 0 )
            {
                for( int i = m_rightItems.Count - 1; i >= 0; --i )
                {
                    PileFlowItem itemToMove = m_rightItems[ i ];
                    if( itemToMove != null )
                        MoveItemRight( itemToMove, AnimationDuration );
                }

                MoveItemRight( m_selectedItem, AnimationDuration );

                if( m_leftItems.Count > 0 )
                {
                    for( int i = 0; i < m_leftItems.Count; ++i )
                    {
                        PileFlowItem itemToMove = m_leftItems[ i ];
                        if( itemToMove != null )
                            MoveItemRight( itemToMove, AnimationDuration );
                    }

                    // The nearest left item takes the center and the old selected item becomes
                    // right[0].
                    PileFlowItem newSelectedItem = m_leftItems[ 0 ];

                    if( newSelectedItem != null )
                    {
                        m_leftItems.RemoveAt( 0 );
                        m_rightItems.Insert( 0, m_selectedItem );
                        m_selectedItem = newSelectedItem;
                    }
                }

                // The left side now has one item fewer and the right side one more; FillItems
                // pulls and trims accordingly.
                FillItems( false, AnimationDuration );
                bMoveStarted = true;
            }

            return bMoveStarted;
        }

        /// <summary>
        /// Mirror of MoveRightImpl: needs a right item, steps all items left, and makes right[0]
        /// the new selection while the old one becomes left[0].
        /// </summary>
        private bool MoveLeftImpl()
        {
            // Move to the left, then update the m_selectedItem and used Items arrays.
            bool bMoveStarted = false;

            if( m_rightItems.Count > 0 )
            {
                for( int i = m_leftItems.Count - 1; i >= 0; --i )
                {
                    PileFlowItem itemToMove = m_leftItems[ i ];
                    if( itemToMove != null )
                        MoveItemLeft( itemToMove, AnimationDuration );
                }

                MoveItemLeft( m_selectedItem, AnimationDuration );

                for( int i = 0; i < m_rightItems.Count; ++i )
                {
                    PileFlowItem itemToMove = m_rightItems[ i ];
                    if( itemToMove != null )
                        MoveItemLeft( itemToMove, AnimationDuration );
                }

                PileFlowItem newSelectedItem = m_rightItems[ 0 ];

                if( newSelectedItem != null )
                {   
                    m_rightItems.RemoveAt( 0 );
                    m_leftItems.Insert( 0, m_selectedItem );
                    m_selectedItem = newSelectedItem;
                }

                FillItems( false, AnimationDuration );
                bMoveStarted = true;
            }

            return bMoveStarted;
        }

        /// <summary>
        /// Rebalances both sides; z-indexes are refreshed only after a flow count change, which
        /// alters how many items each side shows.
        /// </summary>
        private void FillItems( bool bFlowCountChanged, double duration )
        {
            FillItems( ref m_leftItems, ref m_leftHiddenItems, -1, bFlowCountChanged, duration );
            FillItems( ref m_rightItems, ref m_rightHiddenItems, 1, bFlowCountChanged, duration );

            if( bFlowCountChanged )
                UpdateItemsZIndexes();
        }

        /// <summary>
        /// Pulls items from the near end of the hidden list while the visible list is short, then
        /// pushes the outermost visible items onto the near end of the hidden list while it is too
        /// long.
        /// </summary>
        private void FillItems( ref Collection<PileFlowItem> itemsList, ref Collection<PileFlowItem> hiddenItemsList, int iDirection, bool bFlowCountChanged, double duration )
        {         
            // Evaluated before the lists change: a flow count change that alters this side's
            // visible count needs all hidden items repositioned at the end.
            bool bCompleteHiddenList = ( itemsList.Count != this.FlowItemsCount ) && bFlowCountChanged;

            // Example with FlowItemsCount 6: after a right step the left side has 5 items, so left
            // hidden[0] is pulled in; after a left step it has 7, so left[6] becomes left
            // hidden[0].
            while( itemsList.Count < this.FlowItemsCount && hiddenItemsList.Count > 0 )
            {
                // A null entry stops the refill.
                if( hiddenItemsList[ 0 ] == null )
                    break;

                PileFlowItem item = hiddenItemsList[ 0 ];
                hiddenItemsList.RemoveAt( 0 );

                // ArrangeOverride skips hidden items, so the item is arranged here before it
                // becomes visible.
                ArrangeItem(item, GetItemArrangeRect(this.ActualWidth, this.ActualHeight));

                // After a flow count change the item is placed one step beyond the last visible
                // item; otherwise it takes one step toward the center, matching the step the
                // visible items just made.
                if( bFlowCountChanged )
                    AddItemInternal( item, itemsList.Count > 0 ? itemsList[ itemsList.Count - 1 ] : m_selectedItem, duration, iDirection );
                else
                    MoveItem( item, duration, -iDirection );

                itemsList.Add( item );
            }

            while( itemsList.Count > this.FlowItemsCount )
            {
                hiddenItemsList.Insert( 0, itemsList[ itemsList.Count - 1 ] );
                itemsList.RemoveAt( itemsList.Count - 1 );
            }

            if( bCompleteHiddenList )
            {
                // Every hidden item gets the same predecessor, so they pile at one spot one step
                // beyond the last visible item.
                PileFlowItem prevItem = ( itemsList.Count > 0 ) ? itemsList[ itemsList.Count - 1 ] : m_selectedItem;

                for( int i = 0; i < hiddenItemsList.Count; ++i )
                    AddItemInternal( hiddenItemsList[ i ], prevItem, duration, iDirection );
            }
        }

        /// <summary>
        /// Starts one step of the pending sequence. The final step (|m_iMoves| == 1) is marked
        /// Decelerating and slowed, e.g. a speed ratio of 1 with ratio 0.6 becomes 0.625. A
        /// negative counter steps left, a positive one right.
        /// </summary>
        private void StartAnimation()
        {
            bool bMoveStarted = false;
            PileFlowItem prevSelected = m_selectedItem;
     
            if( m_iMoves != 0 )
            {
                if( Math.Abs( m_iMoves ) == 1 )
                {
                    m_animationState = AnimationState.Decelerating;
                    m_CurrentSpeedRatio /= ( 1 + m_lastMoveDecelerationRatio );
                }
                else
                    m_animationState = AnimationState.Started;

                if( m_iMoves < 0 )
                    bMoveStarted = MoveLeftImpl();
                else
                    bMoveStarted = MoveRightImpl();

                // Deactivation refers to the item centered before this step.
                if( bMoveStarted )
                    RaisePileFlowItemDeactivated( prevSelected );
            }

            // When no step could start, for instance because the needed side is empty, the state
            // returns to Idle.
            if( !bMoveStarted )
            {
                m_animationState = AnimationState.Idle;
            }
        }

        /// <summary>
        /// Called when an item animation ends; ignored while idle. Hides the hidden item nearest
        /// each side, moves the counter one step toward zero and starts the next step. With a
        /// counter of 3, steps run at 3, 2 and 1, and reaching 0 leaves the state idle.
        /// </summary>
        internal void OnAnimationFinished()
        {
            if( m_animationState != AnimationState.Idle )
            {
                if( m_leftHiddenItems.Count > 0 )
                    m_leftHiddenItems[ 0 ].HideElement();

                if( m_rightHiddenItems.Count > 0 )
                    m_rightHiddenItems[ 0 ].HideElement();

                m_animationState = AnimationState.Idle;

                if( m_iMoves != 0 )
                {
                    if( m_iMoves < 0 )
                        ++m_iMoves;
                    else
                        --m_iMoves;

                    StartAnimation();
                }

                // Activation follows once the sequence is finished or could not continue.
                if(  ( m_animationState == AnimationState.Idle )
                    || ( m_iMoves == 0 ) )
                    RaisePileFlowItemActivated();
            }
        }

        /// <summary>
        /// Wraps the current children except ContentLabel in child order, sets the scroll extents
        /// and raises activation for the initial selection. On a first load the first child becomes
        /// selected and the rest go right; children already wrapped get no new wrapper.
        /// </summary>
        private void PileFlowPanel_Loaded( object sender, RoutedEventArgs e )
        {
            foreach( FrameworkElement child in this.InternalChildren )
            {
                if( child != ContentLabel )
                    AddChild( child );
            }

            // Height is NaN when no explicit height is set.
            m_extentHeight = this.Height;
            m_extentWidth = ItemsCount;
            this.InvalidateArrange();

            if( m_selectedItem != null )
                RaisePileFlowItemActivated();

            // Loaded can be raised more than once; the old adorner is removed and releases the
            // label, because an element can have only one visual parent.
            if( m_adornerLayer != null && m_adorner != null )
            {
                m_adornerLayer.Remove( m_adorner );
                m_adorner.Child = null;
            }

            // GetAdornerLayer returns null when no adorner layer is found above the panel; the
            // label is then not shown.
            m_adornerLayer = AdornerLayer.GetAdornerLayer( this );

            if( m_adornerLayer != null )
            {
                m_adorner = new PieFlowAdorner( this );
                m_adorner.Child = ContentLabel;
                m_adornerLayer.Add( m_adorner );
            }
        }

        /// <summary>
        /// Pressing on a child selects it; the event is not marked handled, so the child still
        /// receives it.
        /// </summary>
        private void child_PreviewMouseDown( object sender, MouseButtonEventArgs e )
        {
            FrameworkElement item = sender as FrameworkElement;
            
            if( item != null )
                this.SelectChild( item );
        }

        /// <summary>
        /// Before load no adorner exists, so the new label is only stored and picked up by the
        /// Loaded handler.
        /// </summary>
        private static void OnContentLabelChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
        {
            PileFlowPanel slider = d as PileFlowPanel;

            if( slider != null && slider.m_adorner != null )
            {
                slider.m_adorner.Child = e.NewValue as FrameworkElement;
            }
        }

        private static void ContentLabelPropertiesChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
        {
            PileFlowPanel slider = d as PileFlowPanel;

            if( slider != null )
                slider.InvalidateArrange();
        }

        /// <summary>
        /// Returns false when there is no right item to bring to the center; MoveRight does the
        /// same for the left side.
        /// </summary>
        private bool MoveLeft( int itemsCount, bool bReversed )
        {
            bool bMoveStarted = false;

            if( m_rightItems.Count > 0 )
                bMoveStarted = DoMove( itemsCount, bReversed, -1 );

            return bMoveStarted;
        }

        private bool MoveRight( int itemsCount, bool bReversed )
        {
            bool bMoveStarted = false;

            if( m_leftItems.Count > 0 )
                bMoveStarted = DoMove( itemsCount, bReversed, 1 );

            return bMoveStarted;
        }

        /// <summary>
        /// Adds itemsCount steps in iDirection to the signed counter and adjusts running
        /// animations; counts of 0 or less are ignored. A reversal first drops all pending steps
        /// and marks the state idle. The speed ratio is the remaining distance: 3 steps with the
        /// selected item 25% done gives 2.75, and a reversal to 2 steps adds the unfinished 75%,
        /// also 2.75.
        /// </summary>
        private bool DoMove( int itemsCount, bool bReversed, int iDirection )
        {
            bool bMoveStarted = false;

            if( itemsCount > 0 )
            {
                if( bReversed )
                {
                    m_iMoves = 0;
                    m_animationState = AnimationState.Idle;
                }

                m_iMoves += ( iDirection * itemsCount );

                // If the animation is reversed
                if( !bReversed )
                    m_CurrentSpeedRatio = Math.Abs( m_iMoves ) - m_selectedItem.GetAnimationProgress();
                else
                    m_CurrentSpeedRatio = Math.Abs( m_iMoves ) + ( 1 - m_selectedItem.GetAnimationProgress() );

                if( m_iMoves != 0 )
                {
                    // A new sequence starts only from rest and in the counter's direction; a
                    // decelerating final step returns to full pace when steps are added; otherwise
                    // running animations are only re-timed.
                    if( m_animationState == AnimationState.Idle && iDirection * m_iMoves > 0 )
                    {
                        StartAnimation();
                    }
                    else if( m_animationState == AnimationState.Decelerating )
                    {
                        m_animationState = AnimationState.Started;
                        this.RestartAnimations();
                    }
                    else
                    {
                        this.SetRatio( m_CurrentSpeedRatio );
                    }

                    // Target child index once all steps have run. The selection has already
                    // advanced for the step in flight, which the counter still includes, hence the
                    // ±1: selected child 4 after the first of 2 right steps gives 4 − 2 + 1 = 3.
                    m_iDesiredIndex = this.InternalChildren.IndexOf( m_selectedItem.Element ) - m_iMoves 
                                      + ( m_iMoves > 0 ? 1 : -1 );

                    // A request made from rest that cannot start leaves the state Idle and returns
                    // false.
                    bMoveStarted = ( m_animationState != AnimationState.Idle );
                }
            }

            return bMoveStarted;
        }

        private void MoveItemRight( PileFlowItem item, double duration )
        {
            MoveItem( item, duration, +1 );
        }

        private void MoveItemLeft( PileFlowItem item, double duration )
        {
            MoveItem( item, duration, -1 );
        }

        /// <summary>
        /// Starts one step of an item in iDirection and moves its index by iDirection. The item
        /// next to the center on the opposite side (index == −iDirection) enters the center at full
        /// scale; others on that side step one FlowOffsetX inward and drop FlowOffsetY; the
        /// selected item leaves by the center gap at side scale; items on the destination side step
        /// outward and rise FlowOffsetY.
        /// </summary>
        private void MoveItem( PileFlowItem item, double duration, int iDirection )
        {
            if( item == null )
                throw new ArgumentNullException( "item" );

            if( duration < 0 )
                throw new ArgumentNullException( "duration" );

            int index = item.Index;

            double offsetX = 0;
            double offsetY = 0;
            double ratioDestX = FlowItemRatio / 100, ratioDestY = FlowItemRatio / 100;

            // Get the new default coordinates
            if( item.Index == -iDirection )
            {
                // Same center gap as in GetItemOffset, about 285.7 with the defaults.
                offsetX = iDirection * ( ItemWidth + ( CenterOffsetX * 100 / FlowItemRatio ) + ( ( ItemWidth - FlowItemWidth ) * 100 / ( 2 * FlowItemRatio ) ) );
                offsetY = 0;
                ratioDestX = 1;
                ratioDestY = 1;
            }
            else if( item.Index * iDirection < 0 )
            {
                offsetX = iDirection * FlowOffsetX;
                offsetY = FlowOffsetY;
                ratioDestX = FlowItemRatio / 100;
                ratioDestY = FlowItemRatio / 100;
            }
            else if( item.Index == 0 )
            {
                offsetX = iDirection * ( ItemWidth + ( CenterOffsetX * 100 / FlowItemRatio ) + ( ( ItemWidth - FlowItemWidth ) * 100 / ( 2 * FlowItemRatio ) ) );
                offsetY = 0;
                ratioDestX = FlowItemRatio / 100;
                ratioDestY = FlowItemRatio / 100;
            }
            else if( item.Index * iDirection > 0 )
            {
                offsetX = iDirection * FlowOffsetX;
                offsetY = -FlowOffsetY;
                ratioDestX = FlowItemRatio / 100;
                ratioDestY = FlowItemRatio / 100;
            }

            // Indexes shift by one per step: moving right, -1 becomes 0 (the center) and 0 becomes
            // 1.
            index += iDirection;

            // Restrict the decelerationEffet to only the last move when m_lastMoveDecelerationRatio >0

            double decelerationRatio = ( m_animationState == AnimationState.Decelerating ) ? LastMoveDecelerationRatio : 0;

            item.StartItemAnimation( offsetX, offsetY, ratioDestX, ratioDestY, duration, index, m_CurrentSpeedRatio, decelerationRatio );
               
        }

        /// <summary>
        /// Places a newly shown or inserted item one step beyond prevItem with index prevItem.Index
        /// + iDirection, e.g. 4 after right item 3. It also refreshes the scroll extent and target
        /// from the current selection, which must exist.
        /// </summary>
        private void AddItemInternal( PileFlowItem item, PileFlowItem prevItem, double duration, int iDirection )
        {
            int nIndex = prevItem.Index + iDirection;
            double? offsetX;
            double? offsetY;
            GetItemOffset( prevItem, iDirection, out offsetX, out offsetY );
            AnimateItem( item, duration, nIndex, offsetX, offsetY );

            m_extentWidth = ItemsCount;
            m_iDesiredIndex = this.InternalChildren.IndexOf( m_selectedItem.Element );
            InvalidateScroll();
        }

        /// <summary>
        /// Sets the scroll offset to the target child index and asks the scroll owner, if any, to
        /// re-read the IScrollInfo values.
        /// </summary>
        private void InvalidateScroll()
        {
            m_horizontalOffset = m_iDesiredIndex;

            if( m_scrollViewer != null )
            {
                m_scrollViewer.InvalidateScrollInfo();
            }
        }

        #endregion // private methods   

        #region private fields

        /// <summary>
        /// Offset reported to the ScrollViewer: the target child index, or the raw value last given
        /// to SetHorizontalOffset.
        /// </summary>
        private double m_horizontalOffset;
        private ScrollViewer m_scrollViewer;
        /// <summary>
        /// Centered item; null before any child is wrapped and after the last wrapped child is
        /// removed.
        /// </summary>
        internal PileFlowItem m_selectedItem;
        /// <summary>
        /// Signed count of pending steps including the one in flight: positive means right steps
        /// that bring left items in, negative means left steps.
        /// </summary>
        private int m_iMoves;
        /// <summary>
        /// Child index the selection reaches once every pending step has run.
        /// </summary>
        private int m_iDesiredIndex;
        /// <summary>
        /// Scroll extent in items; with a viewport width of 1 the thumb stands for one item.
        /// </summary>
        private double m_extentWidth;
        private double m_extentHeight;
        private double m_vertOffset;

        /// <summary>
        /// Items beyond the visible side lists; index 0 is the one nearest the visible items.
        /// </summary>
        private Collection<PileFlowItem> m_leftHiddenItems = new Collection<PileFlowItem>();
        private Collection<PileFlowItem> m_rightHiddenItems = new Collection<PileFlowItem>();
        /// <summary>
        /// Visible side items, index 0 nearest the center; FillItems keeps each list at most
        /// FlowItemsCount long.
        /// </summary>
        internal Collection<PileFlowItem> m_leftItems = new Collection<PileFlowItem>();
        internal Collection<PileFlowItem> m_rightItems = new Collection<PileFlowItem>();
        /// <summary>
        /// Maps each child element to its PileFlowItem, preventing double wrapping and resolving
        /// clicked children.
        /// </summary>
        private Hashtable m_htItemByChild = new Hashtable();

        private AnimationState m_animationState = AnimationState.Idle;
        /// <summary>
        /// Speed multiplier given to item animations; it grows with the number of pending steps
        /// (see DoMove).
        /// </summary>
        private double m_CurrentSpeedRatio = 1;

        private PieFlowAdorner m_adorner;
        private AdornerLayer m_adornerLayer;

        #endregion // private fields
    
        #region private consts
        /// <summary>
        /// Default number of visible items per side.
        /// </summary>
        private const int m_cFlowItemsCount = 6;
        #endregion // private consts

        #region private enum
        /// <summary>
        /// Idle: no step running. Started: a step runs and more follow. Decelerating: the final
        /// step runs, slowed by LastMoveDecelerationRatio.
        /// </summary>
        private enum AnimationState
        {
            Idle,
            Started,
            Decelerating
        }
        #endregion //private enum

        #region properties (private fields)

        private int m_flowItemsCount = m_cFlowItemsCount;
        private double m_animationDuration = 1000;
        private double m_lastMoveDecelerationRatio = 0.6;

        /// <summary>
        /// Side item scale in percent.
        /// </summary>
        private double m_flowItemRatio = 70;
        private double m_itemHeight = 200, m_itemWidth = 200;
        private double m_flowOffsetY = 20, m_centerOffsetX = 30, m_flowOffsetX = 20;

        #endregion // properties (private fields)

        #region IScrollInfo Members

        /// <summary>
        /// Horizontal scrolling is reported as available; assigned values are ignored.
        /// </summary>
        bool IScrollInfo.CanHorizontallyScroll
        {
            get
            {
                return true;
            }
            set
            {
            }
        }

        /// <summary>
        /// Vertical scrolling is never offered; assigned values are ignored.
        /// </summary>
        bool IScrollInfo.CanVerticallyScroll
        {
            get
            {
                return false;
            }
            set
            {
            }
        }

        double IScrollInfo.ExtentHeight
        {
            get
            {
                return m_extentHeight;
            }
        }

        double IScrollInfo.ExtentWidth
        {
            get
            {
                return m_extentWidth;
            }
        }

        double IScrollInfo.HorizontalOffset
        {
            get
            {
                return m_horizontalOffset;
            }
        }

        void IScrollInfo.LineDown()
        {
        }

        /// <summary>
        /// Scrolling left reveals the item left of the center, which is a right step of the items;
        /// LineRight does the reverse.
        /// </summary>
        void IScrollInfo.LineLeft()
        {
            MoveRight();
            InvalidateScroll();
        }

        void IScrollInfo.LineRight()
        {
            MoveLeft();
            InvalidateScroll();
        }

        void IScrollInfo.LineUp()
        {
        }

        Rect IScrollInfo.MakeVisible( Visual visual, Rect rectangle )
        {
            return Rect.Empty;
        }

        /// <summary>
        /// Wheel down advances to the next item on the right; wheel up goes back to the left.
        /// </summary>
        void IScrollInfo.MouseWheelDown()
        {
            MoveLeft();
            InvalidateScroll();
        }

        void IScrollInfo.MouseWheelLeft()
        {
        }

        void IScrollInfo.MouseWheelRight()
        {
        }

        void IScrollInfo.MouseWheelUp()
        {
            MoveRight();
            InvalidateScroll();
        }

        /// <summary>
        /// Steps PageScrollItemsCount items at once.
        /// </summary>
        void IScrollInfo.PageLeft()
        {
            MoveRight( PageScrollItemsCount );
            InvalidateScroll();
        }

        void IScrollInfo.PageRight()
        {
            MoveLeft( PageScrollItemsCount );
            InvalidateScroll();
        }

        void IScrollInfo.PageUp()
        {
        }

        void IScrollInfo.PageDown()
        {
        }

        /// <summary>
        /// ScrollViewer that InvalidateScroll notifies.
        /// </summary>
        ScrollViewer IScrollInfo.ScrollOwner
        {
            get
            {
                return m_scrollViewer;
            }
            set
            {   
                if( value != m_scrollViewer )
                {
                    m_scrollViewer = value;
                }
            }
        }

        /// <summary>
        /// Turns a requested offset, a child index, into steps from the current target. Infinite
        /// values clamp to the first or last child index, the value is rounded (4.6 gives 5), and
        /// dist = target − requested picks the side. Reversal is flagged only when the request
        /// overshoots the pending opposite steps: with 3 pending right steps, 5 steps the other way
        /// reverse, 2 do not.
        /// </summary>
        void IScrollInfo.SetHorizontalOffset( double offset )
        {
            offset = offset == double.NegativeInfinity ? 0 : offset;
            offset = offset == double.PositiveInfinity ? this.InternalChildren.Count - 1 : offset;

            int offsetAsInt = (int)Math.Round( offset, 0 );
            // The unrounded value is kept until InvalidateScroll replaces it with the target
            // index.
            m_horizontalOffset = offset;
            int dist = m_iDesiredIndex - offsetAsInt;

            if( dist < 0 )
            {
                MoveLeft( Math.Abs( dist ), m_iMoves > 0 && !( m_iMoves + dist > 0 ) );
            }
            else if( dist > 0 )
            {
                MoveRight( dist, m_iMoves < 0 && !( m_iMoves + dist < 0 ) );
            }
        }

        /// <summary>
        /// The vertical offset is only stored and reported; it moves nothing.
        /// </summary>
        void IScrollInfo.SetVerticalOffset( double offset )
        {
            m_vertOffset = offset;
        }

        double IScrollInfo.VerticalOffset
        {
            get
            {
                return m_vertOffset;
            }
        }

        double IScrollInfo.ViewportHeight
        {
            get
            {
                return this.ActualHeight;
            }
        }

        /// <summary>
        /// One item wide, matching an extent counted in items.
        /// </summary>
        double IScrollInfo.ViewportWidth
        {
            get
            {
                return 1;
            }
        } 
        #endregion

        #region fields
        // Set to true once the activation event has been raised, back to false on deactivation.
        private bool bActivated = false;
        #endregion fields
    }
}
