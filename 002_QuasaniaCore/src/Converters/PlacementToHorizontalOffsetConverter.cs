/*
 * Maps a popup PlacementMode to a horizontal offset through a lookup table. The four listed modes
 * all map to 0, and any other mode or any non-PlacementMode value also gives 0.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace Quasania.Core.Converters
{
    public class PlacementToHorizontalOffsetConverter : IValueConverter
    {
        /// <summary>
        /// Editing an entry changes the offset for that mode only. Modes missing from the table
        /// fall back to 0.
        /// </summary>
        private static readonly Dictionary<PlacementMode, double> Offsets = new Dictionary<PlacementMode, double>
        {
            { PlacementMode.Top, 0 },
            { PlacementMode.Bottom, 0 },
            { PlacementMode.Left, 0 },
            { PlacementMode.Right, 0 }
        };

        /// <summary>
        /// For example, Top is found in the table and returns 0.0, while Mouse is not listed and
        /// returns the fallback 0.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is PlacementMode placement)
            {
                if (Offsets.TryGetValue(placement, out var offset))
                {
                    return offset;
                }
            }
            return 0;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Conversion back always throws NotSupportedException.
            throw new NotSupportedException("No way to go from offset to placement mode directly.");
        }
    }
}
