namespace Xceed.Wpf.Toolkit
{
  /// <summary>
  /// Whether a Rating's value counts items or is a percentage of all items.
  /// </summary>
  public enum RatingValueType
  {
    Exact,
    Percent
  }
}
