using System.Windows.Media;

namespace Xceed.Wpf.Toolkit.MaterialControls
{
  /// <summary>
  /// A Material control's accent: setting MaterialAccent sets MaterialAccentBrush, which sets a
  /// MaterialForeground that reads well on it.
  /// </summary>
  public interface IMaterialBrushes
  {
    MaterialAccentEnum MaterialAccent
    {
      get;
      set;
    }

    Brush MaterialAccentBrush
    {
      get;
      set;
    }

    Brush MaterialForeground
    {
      get;
      set;
    }
  }
}
