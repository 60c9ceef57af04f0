/*
 * List of theme option values, created empty so callers can add to it directly.
 */
using System.Collections.Generic;

namespace Quasania.Core.Classes.Themes
{
    public class ThemeOptionValues
	{
		public List<ThemeOptionValue> Values { get; set; }

        public ThemeOptionValues()
        {
            Values = new();
        }
    }
}
