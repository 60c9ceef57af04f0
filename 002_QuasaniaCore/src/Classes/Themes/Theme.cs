/*
 * Named theme holding base system options, custom and changed option values, and selected and dark
 * flags.
 */
using System.Collections.Generic;
using Quasania.Core.Managers;
using Quasania.Model.Model;

namespace Quasania.Core.Classes.Themes
{
	public class Theme
	{
		public string Name { get; set; }
		public List<SystemOption> Options { get; set; }
		public List<ThemeOptionValue> CustomOptions { get; set; } = [];
		public List<ThemeOptionValue> ChangedOptions { get; set; } = [];
		public bool IsSelected { get; set; }
		public bool IsDark { get; set; }

		public override string ToString()
		{
			// The display text is the localized resource whose key is LNG_THEME_ followed by the
			// theme name.
			return ResourceManager.Instance.GetString("LNG_THEME_" + Name);
		}
	}
}
