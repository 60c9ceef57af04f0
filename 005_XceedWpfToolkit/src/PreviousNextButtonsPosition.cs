namespace Xceed.Wpf.Toolkit
{
  /// <summary>
  /// Where an ExtendedTabControl puts its previous/next scroll buttons: after or before the tab headers.
  /// </summary>
  public enum PreviousNextButtonsPosition
  {
    AfterTabItems,
    BeforeTabItems
  }
}
