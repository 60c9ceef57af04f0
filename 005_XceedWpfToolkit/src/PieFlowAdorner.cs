/*
 * Places a label over a PileFlowPanel, covering the whole panel but passing mouse input through.
 * The label is measured at its natural size. It is centred horizontally, with its top placed at
 * the panel's vertical middle plus the panel's offset.
 */
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace Xceed.Wpf.Toolkit
{
  /// <summary>
  /// Shows a PileFlowPanel's ContentLabel over the panel: centred across it, ContentLabelOffsetY
  /// below its middle.
  /// </summary>
  internal class PieFlowAdorner : Adorner
  {
    private readonly PileFlowPanel _panel;
    private FrameworkElement _child;

    internal PieFlowAdorner( PileFlowPanel panel )
      : base( panel )
    {
      _panel = panel;
      // Clicks and hover pass through the label to the panel beneath.
      this.IsHitTestVisible = false;
    }

    internal FrameworkElement Child
    {
      get
      {
        return _child;
      }
      set
      {
        if( _child != null )
        {
          this.RemoveVisualChild( _child );
        }
        _child = value;
        if( _child != null )
        {
          this.AddVisualChild( _child );
        }
        this.InvalidateMeasure();
      }
    }

    protected override int VisualChildrenCount
    {
      get
      {
        return ( _child != null ) ? 1 : 0;
      }
    }

    protected override Visual GetVisualChild( int index )
    {
      return _child;
    }

    protected override Size MeasureOverride( Size constraint )
    {
      if( _child != null )
      {
        // An unconstrained measure lets the label take its natural size, even beyond the panel's
        // bounds.
        _child.Measure( new Size( double.PositiveInfinity, double.PositiveInfinity ) );
      }
      // The adorner sizes itself to the panel, so arrange offsets are relative to the panel's top
      // left.
      return _panel.RenderSize;
    }

    protected override Size ArrangeOverride( Size finalSize )
    {
      if( _child != null )
      {
        Size size = _child.DesiredSize;
        // With a panel 400 wide and 300 high, a label 100 wide and an offset of 20, left is 150
        // and top is 170. A label wider than the panel gets a negative left and overhangs both
        // sides evenly.
        double left = ( _panel.ActualWidth - size.Width ) / 2;
        double top = _panel.ActualHeight / 2 + _panel.ContentLabelOffsetY;
        _child.Arrange( new Rect( new Point( left, top ), size ) );
      }
      return finalSize;
    }
  }
}
