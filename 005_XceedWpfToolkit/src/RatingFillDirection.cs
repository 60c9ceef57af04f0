namespace Xceed.Wpf.Toolkit
{
  /// <summary>
  /// The direction in which a Rating's items fill.
  /// </summary>
  public enum RatingFillDirection
  {
    Left,
    Right,
    Up,
    Down
  }
}
