/*
 * Builds the DropShadowEffect for a framed element from seven bound values: an elevation, a
 * margin, and an explicit direction, depth, blur, opacity and colour. A positive elevation ignores
 * the explicit values and derives a shadow pointing straight down (Direction 270) from the
 * elevation and the margin; otherwise the explicit values are copied as they are. A null array or
 * any other count gives null.
 */
using System.Linq;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System;
using System.Globalization;

namespace Xceed.Wpf.Toolkit.Converters
{
  public class FrameShadowConverter : System.Windows.Data.IMultiValueConverter
  {
    private static double[] defaultBlurPercent = new double[] { 0, 0.0170, 0.0330, 0.0430, 0.0830, 0.1670, 0.2500, 0.3300 };
    private static double[] defaultDepthPercent = new double[] { 0, 0.0070, 0.0230, 0.0430, 0.0570, 0.0670, 0.0830, 0.1000 };

    public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
    {
      if (values != null && values.Count() == 7)
      {
        int elevation = (int)values[0];
        double margin = (double)values[1];
        double dropShadowDirection = (double)values[2];
        double dropShadowShadowDepth = (double)values[3];
        double dropShadowBlurRadius = (double)values[4];
        double dropShadowOpacity = (double)values[5];
        Color dropShadowColor = (Color)values[6];

        if (elevation > 0)
        {
          // Depth and blur each take the larger of a floor (the elevation, or twice it) and the
          // table entry for that elevation times margin, with the last entry serving from
          // elevation 8 up; for elevation 3 and margin 100, depth is max(3, 4.3) = 4.3, blur is
          // max(6, 4.3) = 6 and opacity 0.4.
          double depth = Math.Max(elevation, elevation < defaultDepthPercent.Count() ? defaultDepthPercent[elevation] * margin : defaultDepthPercent.Last() * margin);
          double opacity = (0.1 + 0.1 * elevation);
          double blurRadius = Math.Max(2 * elevation, elevation < defaultBlurPercent.Count() ? defaultBlurPercent[elevation] * margin : defaultBlurPercent.Last() * margin);
          // No Color is set on this path, so the effect keeps its default colour rather than
          // dropShadowColor.
          return new DropShadowEffect()
          {
            Direction = 270,
            ShadowDepth = depth,
            Opacity = opacity,
            BlurRadius = blurRadius
          };
        }
        else
        {
          return new DropShadowEffect()
          {
            Direction = dropShadowDirection,
            ShadowDepth = dropShadowShadowDepth,
            Opacity = dropShadowOpacity,
            BlurRadius = dropShadowBlurRadius,
            Color = dropShadowColor
          };
        }
      }
      return null;
    }

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
    {
      throw new NotImplementedException();
    }
  }
}
