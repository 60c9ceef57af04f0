/*
 * Gauge portion that also holds a stroke thickness for its border.
 */
using System.Windows;

namespace Xceed.Wpf.Toolkit
{
  public class BorderGaugePortion : GaugePortion
  {
    public double StrokeThickness
    {
      get;
      set;
    }
  }
}
