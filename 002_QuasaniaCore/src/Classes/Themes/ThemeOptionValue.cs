/*
 * A single theme option stored as a name and value pair of strings.
 */
namespace Quasania.Core.Classes.Themes
{
	public class ThemeOptionValue
	{
		public string Name { get; set; }
		public string Value { get; set; }

		public ThemeOptionValue()
		{

		}
	}
}
