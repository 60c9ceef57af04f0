namespace Xceed.Wpf.Toolkit
{
  /// <summary>
  /// How a Rating lays out its items.
  /// </summary>
  public enum RatingOrientation
  {
    Horizontal,
    Vertical
  }
}
