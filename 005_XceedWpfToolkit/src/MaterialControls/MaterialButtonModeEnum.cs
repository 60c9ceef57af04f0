namespace Xceed.Wpf.Toolkit.MaterialControls
{
  /// <summary>
  /// The shape of a MaterialButton.
  /// </summary>
  public enum MaterialButtonModeEnum
  {
    Rectangle,
    Round
  }
}
