/*
 * A ContentControl that opens and closes by animating its own MaxWidth and MaxHeight whenever
 * IsOpen changes. On Loaded it records its natural size in FinalSize and then collapses to zero.
 * Opening grows it back toward that size, and closing shrinks it again. An owner that is a
 * horizontal MaterialSlider swaps which axis starts at 5 and which at 0. Both animations run for
 * 200 ms.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Xceed.Wpf.Toolkit
{
  public class Bubble : ContentControl
  {
    #region Members
    
    #region Private Member Variables

    /// <summary>
    /// Length of both the open and the close storyboards, in milliseconds.
    /// </summary>
    private const double BubbleAnimationInMS = 200;

    /// <summary>
    /// Extra width added when opening, so the open bubble ends 20 units wider than its first layout
    /// width. Height gets no such padding.
    /// </summary>
    private const double BufferSpace = 20;

    #endregion // Private Member Variables
    
    #endregion // Members

    #region Dependency Properties

    public static readonly DependencyProperty IsOpenProperty
        = DependencyProperty.Register( "IsOpen", typeof( bool ), typeof( Bubble ), new FrameworkPropertyMetadata( false, OnIsOpenChanged ) );

    public static readonly DependencyProperty OwnerProperty
        = DependencyProperty.Register( "Owner", typeof( object ), typeof( Bubble ), new FrameworkPropertyMetadata( null ) );

    #endregion // Dependency Properties

    #region Constructors and Destructors

    static Bubble()
    {
      FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata( typeof( Bubble ), new FrameworkPropertyMetadata( typeof( Bubble ) ) );
    }

    internal Bubble( object owner )
    {
      // Owner has a private setter, so it is fixed here and afterward only read to pick the
      // animation axis.
      Owner = owner;

      this.Loaded += Bubble_Loaded;
    }

    #endregion // Constructors and Destructors

    #region Properties

    #region IsOpen Property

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
      ( ( Bubble )d ).OnIsOpenChanged( ( bool )e.OldValue, ( bool )e.NewValue );
    }

    /// <summary>
    /// Closing starts from the current animated size because AnimateOut gives only a To value.
    /// Opening always restarts from its fixed From values.
    /// </summary>
    protected virtual void OnIsOpenChanged( bool oldValue, bool newValue )
    {
      if( newValue )
      {
        AnimateIn();
      }
      else
      {
        AnimateOut();
      }
    }
    #endregion

    public object Owner
    {
      get
      {
        return GetValue( OwnerProperty );
      }
      private set
      {
        SetValue( OwnerProperty, value );
      }
    }

    /// <summary>
    /// Set only in Bubble_Loaded and 0 by 0 until then, so opening before Loaded grows the bubble
    /// to 20 wide and 0 high.
    /// </summary>
    private Size FinalSize
    {
      get;
      set;
    }

    #endregion // Properties

    #region Private Methods

    private void AnimateIn()
    {
      var sb = new Storyboard();

      // For a horizontal MaterialSlider owner, width starts at 5 and height at 0; for any other
      // owner, width starts at 0 and height at 5. Example: FinalSize 60 by 30 with a horizontal
      // owner animates MaxWidth from 5 to 80 and MaxHeight from 0 to 30.
      var isHorizontal = ( ( Owner is MaterialSlider ) && ( ( MaterialSlider )Owner ).Orientation == Orientation.Horizontal );

      var animWidth = new DoubleAnimation( ( isHorizontal ? 5 : 0 ), FinalSize.Width + BufferSpace, TimeSpan.FromMilliseconds( BubbleAnimationInMS ) );
      Storyboard.SetTarget( animWidth, this );
      Storyboard.SetTargetProperty( animWidth, new PropertyPath( Bubble.MaxWidthProperty ) );
      sb.Children.Add( animWidth );

      var animHeight = new DoubleAnimation( ( isHorizontal ? 0 : 5 ), FinalSize.Height, TimeSpan.FromMilliseconds( BubbleAnimationInMS ) );
      Storyboard.SetTarget( animHeight, this );
      Storyboard.SetTargetProperty( animHeight, new PropertyPath( Bubble.MaxHeightProperty ) );
      sb.Children.Add( animHeight );

      sb.Begin( this );
    }

    private void AnimateOut()
    {
      var sb = new Storyboard();

      var isHorizontal = ( ( Owner is MaterialSlider ) && ( ( MaterialSlider )Owner ).Orientation == Orientation.Horizontal );

      // With no From value, the close shrinks from whatever MaxWidth and MaxHeight currently are
      // to the same 5 or 0 values the open starts from.
      var animWidth = new DoubleAnimation( ( isHorizontal ? 5 : 0 ), TimeSpan.FromMilliseconds( BubbleAnimationInMS ) );
      Storyboard.SetTarget( animWidth, this );
      Storyboard.SetTargetProperty( animWidth, new PropertyPath( Bubble.MaxWidthProperty ) );
      sb.Children.Add( animWidth );

      var animHeight = new DoubleAnimation( ( isHorizontal ? 0 : 5 ), TimeSpan.FromMilliseconds( BubbleAnimationInMS ) );
      Storyboard.SetTarget( animHeight, this );
      Storyboard.SetTargetProperty( animHeight, new PropertyPath( Bubble.MaxHeightProperty ) );
      sb.Children.Add( animHeight );

      sb.Begin( this );
    }

    /// <summary>
    /// Captures the natural size before collapsing it. MaxWidth and MaxHeight of 0 keep the bubble
    /// hidden until AnimateIn raises them.
    /// </summary>
    private void Bubble_Loaded( object sender, RoutedEventArgs e )
    {
      FinalSize = new Size( this.ActualWidth, this.ActualHeight );

      this.MaxWidth = 0;
      this.MaxHeight = 0;
    }

    #endregion
  }
}
