using System.Collections.Generic;

namespace Quasania.Core.Classes.Exporters
{
	/// <summary>
	/// Data handed to an export: column headers and the rows of values under them.
	/// </summary>
	public class DataObject
	{
		public List<string> Columns { get; set; } = new List<string>();

		public List<object[]> Rows { get; set; } = new List<object[]>();
	}
}
