/*
 * Keeps each view code's raw layout text, filled by Load, and turns it into a
 * GridColumnCustomization the first time the indexer asks. Later requests return that same object,
 * so every view using a code shares one layout until Load runs again.
 */
using System.Collections.Generic;
using Quasania.Model.Model;

namespace Quasania.Core.Classes
{
    /// <summary>
    /// The saved column layouts by view code; a layout is made on first use, empty when none is
    /// stored.
    /// </summary>
    public class ViewOptions
    {
        private readonly Dictionary<string, string> _data = new Dictionary<string, string>();

        private readonly Dictionary<string, GridColumnCustomization> _customizations = new Dictionary<string, GridColumnCustomization>();

        public GridColumnCustomization this[string code]
        {
            get
            {
                if (!_customizations.TryGetValue(code, out var customization))
                {
                    // A code with no stored row leaves data null, which gives a layout with no
                    // columns.
                    _data.TryGetValue(code, out var data);
                    customization = new GridColumnCustomization(code, data);
                    _customizations.Add(code, customization);
                }
                return customization;
            }
        }

        public void Load(IEnumerable<ViewOption> rows)
        {
            _data.Clear();
            // Cached layouts are dropped so they are rebuilt from the new data.
            _customizations.Clear();
            foreach (var row in rows)
            {
                if (row.Code != null)
                {
                    // Rows with a null Code are skipped; a later row with the same code replaces
                    // an earlier one.
                    _data[row.Code] = row.Data;
                }
            }
        }
    }
}
