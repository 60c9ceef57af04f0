/*
 * Provides fixed colour data and brush builders for the Material controls. An accent is looked up
 * in a table of colours and wrapped in a new frozen brush. The foreground is then chosen by
 * weighing that brush's colour. The two foreground brushes are created once and shared by every
 * caller.
 */
using System.Collections.Generic;
using System.Windows.Media;

namespace Xceed.Wpf.Toolkit.MaterialControls
{
  /// <summary>
  /// The default accent of the Material controls, the brush of each accent, and the foreground
  /// (white or black) that reads best on an accent brush.
  /// </summary>
  public static class DefaultMaterialBrushes
  {
    #region Members

    /// <summary>
    /// Has one entry for each of the 19 MaterialAccentEnum members, so a lookup misses only for a
    /// value cast from outside the enum.
    /// </summary>
    private static readonly Dictionary<MaterialAccentEnum, Color> _accentColors = new Dictionary<MaterialAccentEnum, Color>
    {
      { MaterialAccentEnum.Red, Color.FromRgb( 0xF4, 0x43, 0x36 ) },
      { MaterialAccentEnum.Pink, Color.FromRgb( 0xE9, 0x1E, 0x63 ) },
      { MaterialAccentEnum.Purple, Color.FromRgb( 0x9C, 0x27, 0xB0 ) },
      { MaterialAccentEnum.DeepPurple, Color.FromRgb( 0x67, 0x3A, 0xB7 ) },
      { MaterialAccentEnum.Indigo, Color.FromRgb( 0x3F, 0x51, 0xB5 ) },
      { MaterialAccentEnum.Blue, Color.FromRgb( 0x21, 0x96, 0xF3 ) },
      { MaterialAccentEnum.LightBlue, Color.FromRgb( 0x03, 0xA9, 0xF4 ) },
      { MaterialAccentEnum.Cyan, Color.FromRgb( 0x00, 0xBC, 0xD4 ) },
      { MaterialAccentEnum.Teal, Color.FromRgb( 0x00, 0x96, 0x88 ) },
      { MaterialAccentEnum.Green, Color.FromRgb( 0x4C, 0xAF, 0x50 ) },
      { MaterialAccentEnum.LightGreen, Color.FromRgb( 0x8B, 0xC3, 0x4A ) },
      { MaterialAccentEnum.Lime, Color.FromRgb( 0xCD, 0xDC, 0x39 ) },
      { MaterialAccentEnum.Yellow, Color.FromRgb( 0xFF, 0xEB, 0x3B ) },
      { MaterialAccentEnum.Amber, Color.FromRgb( 0xFF, 0xC1, 0x07 ) },
      { MaterialAccentEnum.Orange, Color.FromRgb( 0xFF, 0x98, 0x00 ) },
      { MaterialAccentEnum.DeepOrange, Color.FromRgb( 0xFF, 0x57, 0x22 ) },
      { MaterialAccentEnum.Brown, Color.FromRgb( 0x79, 0x55, 0x48 ) },
      { MaterialAccentEnum.Grey, Color.FromRgb( 0x9E, 0x9E, 0x9E ) },
      { MaterialAccentEnum.BlueGrey, Color.FromRgb( 0x60, 0x7D, 0x8B ) }
    };

    /// <summary>
    /// Created once and frozen, so every caller gets the same unmodifiable instance.
    /// </summary>
    private static readonly Brush _lightForeground = DefaultMaterialBrushes.CreateFrozenBrush( Colors.White );
    private static readonly Brush _darkForeground = DefaultMaterialBrushes.CreateFrozenBrush( Color.FromArgb( 0xDE, 0x00, 0x00, 0x00 ) );

    #endregion

    public static MaterialAccentEnum DefaultMaterialAccent
    {
      get
      {
        return MaterialAccentEnum.Blue;
      }
    }

    /// <summary>
    /// A frozen brush of the accent's colour.
    /// </summary>
    public static Brush GetMaterialAccentBrush( MaterialAccentEnum accent )
    {
      Color color;
      // An accent missing from the table gets the default accent's colour rather than an
      // exception.
      if( !_accentColors.TryGetValue( accent, out color ) )
      {
        color = _accentColors[ DefaultMaterialBrushes.DefaultMaterialAccent ];
      }
      // Each call creates a new brush, so two calls with the same accent return distinct but equal
      // brushes.
      return DefaultMaterialBrushes.CreateFrozenBrush( color );
    }

    public static Brush GetMaterialForeground( MaterialAccentEnum accent )
    {
      return DefaultMaterialBrushes.GetMaterialForeground( DefaultMaterialBrushes.GetMaterialAccentBrush( accent ) );
    }

    /// <summary>
    /// White on a dark brush, near-black on a light one (by the colour's relative luminance); a
    /// brush that is not a solid colour counts as dark.
    /// </summary>
    public static Brush GetMaterialForeground( Brush accentBrush )
    {
      var solidBrush = accentBrush as SolidColorBrush;
      if( solidBrush == null )
        return _lightForeground;

      Color color = solidBrush.Color;
      // The weights add up to 1, so the result lies between 0 and 1. White gives 1.0 and gets the
      // dark foreground. A grey of 128,128,128 gives about 0.50 and gets white. Alpha is ignored.
      double luminance = ( 0.299 * color.R + 0.587 * color.G + 0.114 * color.B ) / 255d;
      return ( luminance > 0.6 ) ? _darkForeground : _lightForeground;
    }

    private static Brush CreateFrozenBrush( Color color )
    {
      var brush = new SolidColorBrush( color );
      // A frozen brush cannot be changed by a consumer and can be used from threads other than the
      // one that created it.
      brush.Freeze();
      return brush;
    }
  }
}
