namespace Xceed.Wpf.Toolkit.MaterialControls
{
  /// <summary>
  /// The accent colours of the Material controls (the Material Design palette).
  /// </summary>
  public enum MaterialAccentEnum
  {
    Red,
    Pink,
    Purple,
    DeepPurple,
    Indigo,
    Blue,
    LightBlue,
    Cyan,
    Teal,
    Green,
    LightGreen,
    Lime,
    Yellow,
    Amber,
    Orange,
    DeepOrange,
    Brown,
    Grey,
    BlueGrey
  }
}
