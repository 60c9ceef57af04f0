namespace Xceed.Wpf.Toolkit
{
  /// <summary>
  /// The side of its owner where a MaterialHamburger's menu opens.
  /// </summary>
  public enum HamburgerLocation
  {
    Left,
    Right,
    Top,
    Bottom
  }
}
