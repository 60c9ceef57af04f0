/*
 * Turns a toast into one the user can resize by dragging four edge thumbs taken from its template,
 * but only if resizing was enabled when it was constructed. OnApplyTemplate finds each thumb by
 * name and moves its DragDelta handler from the previous thumb instance to the new one. Each
 * handler clamps the new width or height between a minimum set by the thumb's size and the owner's
 * size minus the frame correction from GetOwnerOffset. The left and top handlers also shift the
 * toast with a RenderTransform so that its opposite edge stays in place. Open-state changes reach
 * the base class later, through the dispatcher.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Automation.Peers;
using System.Windows.Media;
using Xceed.Wpf.Toolkit.Core.UIAutomation;

namespace Xceed.Wpf.Toolkit
{
  [TemplatePart( Name = PART_LeftThumb, Type = typeof( Thumb ) )]
  [TemplatePart( Name = PART_RightThumb, Type = typeof( Thumb ) )]
  [TemplatePart( Name = PART_TopThumb, Type = typeof( Thumb ) )]
  [TemplatePart( Name = PART_BottomThumb, Type = typeof( Thumb ) )]
  internal class MaterialHamburgerToast : MaterialToast
  {
    private const string PART_LeftThumb = "PART_LeftThumb";
    private const string PART_RightThumb = "PART_RightThumb";
    private const string PART_TopThumb = "PART_TopThumb";
    private const string PART_BottomThumb = "PART_BottomThumb";

    private Thumb _leftThumb;
    private Thumb _rightThumb;
    private Thumb _topThumb;
    private Thumb _bottomThumb;

    /// <summary>
    /// Registered with a default of false; the setter is private, so only the constructor assigns
    /// it. While it is false, every drag handler returns at once.
    /// </summary>
    internal static readonly DependencyProperty CanResizeProperty = DependencyProperty.Register( "CanResize",
                                                                                                 typeof(bool),
                                                                                                 typeof(MaterialHamburgerToast),
                                                                                                 new UIPropertyMetadata( false ));

    static MaterialHamburgerToast()
    {
      DefaultStyleKeyProperty.OverrideMetadata( typeof(MaterialHamburgerToast), new FrameworkPropertyMetadata( typeof(MaterialHamburgerToast) ) );
    }

    #region Constructor

    internal MaterialHamburgerToast( FrameworkElement owner, bool canResize )
      : base( owner )
    {
      // Clears the inherited opacity-animation flag before the resize flag is stored.
      this.IsAnimatingOpacity = false;
      this.CanResize = canResize;
    }

    #endregion

    #region Dependency Properties

    internal bool CanResize
    {
      get
      {
        return ( bool )GetValue( CanResizeProperty );
      }
      private set
      {
        SetValue( CanResizeProperty, value );
      }
    }

    #endregion

    #region Override of MaterialToast methods

    public override void OnApplyTemplate()
    {
      base.OnApplyTemplate();

      // The handler is detached before the field is reassigned, so a reapplied template neither
      // leaves it on the old thumb nor adds it twice. If the part is missing the field becomes
      // null and that edge cannot resize.
      if( _leftThumb != null )
        _leftThumb.DragDelta -= LeftThumb_DragDelta;

      _leftThumb = Template.FindName( PART_LeftThumb, this ) as Thumb;

      if( _leftThumb != null )
        _leftThumb.DragDelta += LeftThumb_DragDelta;

      if( _rightThumb != null )
        _rightThumb.DragDelta -= RightThumb_DragDelta;

      _rightThumb = Template.FindName( PART_RightThumb, this ) as Thumb;

      if( _rightThumb != null )
        _rightThumb.DragDelta += RightThumb_DragDelta;

      if( _topThumb != null )
        _topThumb.DragDelta -= TopThumb_DragDelta;

      _topThumb = Template.FindName( PART_TopThumb, this ) as Thumb;

      if( _topThumb != null )
        _topThumb.DragDelta += TopThumb_DragDelta;

      if( _bottomThumb != null )
        _bottomThumb.DragDelta -= BottomThumb_DragDelta;

      _bottomThumb = Template.FindName( PART_BottomThumb, this ) as Thumb;

      if( _bottomThumb != null )
        _bottomThumb.DragDelta += BottomThumb_DragDelta;
    }

    protected override void OnIsOpenChanged( bool oldValue, bool newValue )
    {
      // The base handler runs later, at Normal priority, instead of inside the property change.
      // The lambda captures oldValue and newValue for that deferred call.
      this.Dispatcher.BeginInvoke( System.Windows.Threading.DispatcherPriority.Normal, ( Action )( () => base.OnIsOpenChanged( oldValue, newValue ) ) );
    }

    protected override AutomationPeer OnCreateAutomationPeer()
    {
      return new GenericAutomationPeer( this );
    }

    #endregion

    // This method calculates the offset due to drawn window frame in sizing calculation
    private double GetOwnerOffset()
    {
      // Only a Window owner gets a correction for its drawn frame; any other owner gets 0.
      if( this.GetOwner() is Window )
      {
        if( this.Location == MaterialToastLocationEnum.TopLeft && this.SlidingDirection == Orientation.Vertical ||
            this.Location == MaterialToastLocationEnum.TopRight )
        {
          // When Toast is at top of parent window, it's height correction is sum of border width and
          // border height.
          return SystemParameters.ResizeFrameHorizontalBorderHeight + SystemParameters.ResizeFrameVerticalBorderWidth * 2;
        }
        else
        {
          // When Toast is not at top of parent window, it's height correction is sum of caption height, border width and
          // border height.
          return SystemParameters.WindowCaptionHeight + SystemParameters.ResizeFrameHorizontalBorderHeight + SystemParameters.ResizeFrameVerticalBorderWidth;
        }
      }

      return 0;
    }

    private void LeftThumb_DragDelta( object sender, DragDeltaEventArgs e )
    {
      if( !this.CanResize )
        return;

      double offset = GetOwnerOffset();
      // The left edge grows when dragged left, because HorizontalChange is negative. Example with
      // a non-window owner: owner 400 wide, thumb 5, toast 200, change -30 gives 230, clamped to
      // [15, 400], so 230.
      this.Width = Math.Min( Math.Max( 10.0 + _leftThumb.ActualWidth + offset, ( this.ActualWidth - e.HorizontalChange ) ), GetOwner().ActualWidth - offset );
      // The shift equals owner width minus offset minus the new width, so the right edge stays at
      // the owner's right side; in the example above it is 400 - 0 - 230 = 170.
      this.RenderTransform = new TranslateTransform( GetOwner().ActualWidth - offset - this.Width, 0 );
    }

    private void RightThumb_DragDelta( object sender, DragDeltaEventArgs e )
    {
      if( !this.CanResize )
        return;

      double offset = GetOwnerOffset();
      // The right edge grows with a positive change, and the minimum here has no offset term.
      // There is no transform, so the left edge stays where the current RenderTransform put it.
      this.Width = Math.Min( Math.Max( 10.0 + _rightThumb.ActualWidth, ( this.ActualWidth + e.HorizontalChange ) ), GetOwner().ActualWidth - offset );
    }

    private void TopThumb_DragDelta( object sender, DragDeltaEventArgs e )
    {
      if( !this.CanResize )
        return;

      double offset = GetOwnerOffset();
      // Same as the left edge, but vertical: dragging up makes VerticalChange negative and
      // increases the height, with the offset in both bounds.
      this.Height = Math.Min( Math.Max( 10.0 + _topThumb.ActualHeight + offset, ( this.ActualHeight - e.VerticalChange ) ), GetOwner().ActualHeight - offset );
      // Moves the toast down by owner height minus offset minus the new height, so its bottom edge
      // stays fixed while the top moves.
      this.RenderTransform = new TranslateTransform( 0, GetOwner().ActualHeight - offset - this.Height );
    }

    private void BottomThumb_DragDelta( object sender, DragDeltaEventArgs e )
    {
      if( !this.CanResize )
        return;

      double offset = GetOwnerOffset();
      // Positive VerticalChange adds height. The top stays where it is, so no transform is set.
      this.Height = Math.Min( Math.Max( 10.0 + _bottomThumb.ActualHeight, ( this.ActualHeight + e.VerticalChange ) ), GetOwner().ActualHeight - offset );
    }
  }
}
