namespace Xceed.Wpf.Toolkit
{
  /// <summary>
  /// Where a MaterialSlider's value bubble sits: over the thumb (above, or left when vertical) or
  /// under it (below, or right when vertical).
  /// </summary>
  public enum MaterialSliderBubbleLocationEnum
  {
    Over,
    Under
  }
}
