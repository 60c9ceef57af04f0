using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace Xceed.Wpf.Toolkit
{
  /// <summary>
  /// Hosts one MaterialToast over the adorned element. The toast is arranged at the element's top
  /// left corner; its RenderTransform places it (see MaterialToast).
  /// </summary>
  internal class MaterialToastAdorner : Adorner
  {
    private MaterialToast _toast;

    internal MaterialToastAdorner( UIElement adornedElement )
      : base( adornedElement )
    {
    }

    internal MaterialToast Toast
    {
      get
      {
        return _toast;
      }
      set
      {
        if( _toast != null )
        {
          this.RemoveVisualChild( _toast );
        }
        _toast = value;
        if( _toast != null )
        {
          this.AddVisualChild( _toast );
        }
        this.InvalidateMeasure();
      }
    }

    /// <summary>
    /// Takes the toast out of the visual tree; the adorner shows nothing afterwards.
    /// </summary>
    internal void RemoveToast()
    {
      this.Toast = null;
    }

    protected override int VisualChildrenCount
    {
      get
      {
        return ( _toast != null ) ? 1 : 0;
      }
    }

    protected override Visual GetVisualChild( int index )
    {
      return _toast;
    }

    protected override Size MeasureOverride( Size constraint )
    {
      Size size = this.AdornedElement.RenderSize;
      if( _toast != null )
      {
        _toast.Measure( size );
      }
      return size;
    }

    protected override Size ArrangeOverride( Size finalSize )
    {
      if( _toast != null )
      {
        _toast.Arrange( new Rect( _toast.DesiredSize ) );
      }
      return finalSize;
    }
  }
}
