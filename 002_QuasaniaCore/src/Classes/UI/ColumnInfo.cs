/*
 * Header text and pixel width for a single column.
 */
namespace Quasania.Core.Classes.UI
{
	public class ColumnInfo
	{
		public string Header { get; set; }
		public int Width { get; set; }
	}
}
