namespace Xceed.Wpf.Toolkit
{
  /// <summary>
  /// How a SlideShow moves from one item to the next.
  /// </summary>
  public enum TransitionMode
  {
    Sliding,
    Fading
  }
}
