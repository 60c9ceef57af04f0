namespace Xceed.Wpf.Toolkit
{
  /// <summary>
  /// Where a Rating shows its value label, before or after the items.
  /// </summary>
  public enum RatingLabelPosition
  {
    Before,
    After
  }
}
