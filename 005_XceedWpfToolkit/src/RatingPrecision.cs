namespace Xceed.Wpf.Toolkit
{
  /// <summary>
  /// The steps a Rating's value takes: whole items, halves, or any value.
  /// </summary>
  public enum RatingPrecision
  {
    Full,
    Half,
    Exact
  }
}
