/*
 * An Adorner that hosts one Bubble as its visual child and sizes itself to it. Measure passes the
 * constraint straight through, and arrange places the bubble at the origin with the full final
 * size.
 */
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace Xceed.Wpf.Toolkit
{
  public class BubbleAdorner : Adorner
  {
    private Bubble _bubble;

    public BubbleAdorner( UIElement adornedElement )
      : base( adornedElement )
    {
    }

    public Bubble Bubble
    {
      get
      {
        return _bubble;
      }
      // The old bubble is detached before the new one is attached, so no bubble stays a visual
      // child after being replaced. Assigning null just clears the child.
      set
      {
        if( null != _bubble )
          RemoveVisualChild( _bubble );

        _bubble = value;

        if( null != _bubble )
          AddVisualChild( _bubble );
      }
    }

    protected override int VisualChildrenCount
    {
      get
      {
        return 1;
      }
    }

    protected override Visual GetVisualChild( int index )
    {
      return _bubble;
    }

    /// <summary>
    /// Bubble must be set before layout runs, since both layout passes call into it directly.
    /// </summary>
    protected override Size MeasureOverride( Size constraint )
    {
      _bubble.Measure( constraint );

      return _bubble.DesiredSize;
    }

    protected override Size ArrangeOverride( Size finalSize )
    {
      _bubble.Arrange( new Rect( new Point( 0, 0 ), finalSize ) );

      return new Size( _bubble.ActualWidth, _bubble.ActualHeight );
    }
  }
}
