namespace Xceed.Wpf.Toolkit
{
  /// <summary>
  /// The kind of a RadialGauge tick: major (labelled), middle or minor.
  /// </summary>
  public enum TickTypeEnum
  {
    Major,
    Middle,
    Minor
  }
}
