// Stand-in for the Extended WPF Toolkit type of the same name, written from its callers in this
// tree (005_XceedWpfToolkit: StyleableWindow); not the library's code.
using System.Windows.Controls.Primitives;

namespace Xceed.Wpf.Toolkit.Primitives
{
  /// <summary>
  /// The drag of a window's resize thumb: which thumb (its name: Left, TopRight, ...) and by how
  /// much.
  /// </summary>
  public class WindowResizeDragEventArgs : DragDeltaEventArgs
  {
    public WindowResizeDragEventArgs( string thumbID, double horizontalChange, double verticalChange )
      : base( horizontalChange, verticalChange )
    {
      this.ThumbID = thumbID;
    }

    public string ThumbID
    {
      get;
      private set;
    }

    /// <summary>
    /// Calls a WindowResizeDragEventHandler with these arguments; other handlers as a drag delta.
    /// </summary>
    protected override void InvokeEventHandler( System.Delegate genericHandler, object genericTarget )
    {
      var handler = genericHandler as WindowResizeDragEventHandler;
      if( handler != null )
      {
        handler( genericTarget, this );
      }
      else
      {
        base.InvokeEventHandler( genericHandler, genericTarget );
      }
    }
  }
}
