namespace Xceed.Wpf.Toolkit
{
  /// <summary>
  /// The corner of its owner where a MaterialToast appears.
  /// </summary>
  public enum MaterialToastLocationEnum
  {
    TopLeft,
    TopRight,
    BottomLeft,
    BottomRight
  }
}
