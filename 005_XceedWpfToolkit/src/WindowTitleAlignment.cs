namespace Xceed.Wpf.Toolkit
{
  /// <summary>
  /// Where a StyleableWindow's title sits in its header.
  /// </summary>
  public enum WindowTitleAlignment
  {
    Left,
    Center,
    Right
  }
}
