namespace Xceed.Wpf.Toolkit.MaterialControls
{
  /// <summary>
  /// When a MaterialTextField's watermark rises above the text: on focus, once text is typed, or
  /// always (Disabled: the label stays raised).
  /// </summary>
  public enum MaterialTextFieldModeEnum
  {
    OnFocus,
    OnTyping,
    Disabled
  }
}
