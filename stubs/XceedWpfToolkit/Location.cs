// Stand-in for the Extended WPF Toolkit type of the same name, written from its callers in this
// tree (005_XceedWpfToolkit: MaterialHamburgerMenu); not the library's code.
namespace Xceed.Wpf.Toolkit
{
  /// <summary>
  /// A side of a control.
  /// </summary>
  public enum Location
  {
    Left,
    Right
  }
}
