namespace Xceed.Wpf.Toolkit
{
  /// <summary>
  /// The key of StyleableWindow's default style in Themes/Generic.xaml.
  /// </summary>
  public sealed class StyleableWindowKey
  {
  }
}
