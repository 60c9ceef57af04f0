namespace Xceed.Wpf.Toolkit
{
  /// <summary>
  /// The icon a Rating's items draw.
  /// </summary>
  public enum RatingIconType
  {
    Star
  }
}
