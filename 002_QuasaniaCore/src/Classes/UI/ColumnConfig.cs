/*
 * Stores per-column headers and widths, keyed by column index.
 */
using System.Collections.Generic;

namespace Quasania.Core.Classes.UI
{
	public class ColumnConfig
	{
		public Dictionary<int, int> Widths { get; set; }
		public Dictionary<int, string> Headers { get; set; }

        public ColumnConfig()
        {
            Headers = new();
            Widths = new();
        }

        public void Clear()
        {
            Headers.Clear();
            Widths.Clear();
            // Clear refills both maps instead of leaving them empty. Afterwards keys 0 through 62
            // exist, each with an empty header and width 0, so indexed reads in that range
            // succeed.
            for (int i = 0; i < 63; i++)
            {
                Headers.Add(i, "");
                Widths.Add(i, 0);
            }
        }
    }
}
