// Stand-in for the Extended WPF Toolkit type of the same name, written from its callers in this
// tree (005_XceedWpfToolkit: StyleableWindow); not the library's code.
namespace Xceed.Wpf.Toolkit.Primitives
{
  public delegate void WindowResizeDragEventHandler( object sender, WindowResizeDragEventArgs e );
}
