/*
 * Writes a DataObject as delimited UTF-8 text, overwriting the file. Values become
 * invariant-culture text, quoted only when needed.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;

namespace Quasania.Core.Classes.Exporters
{
	/// <summary>
	/// Exports to a semicolon-separated text file: the header line, then one line per row; progress
	/// is the share of rows written.
	/// </summary>
	public class CsvExportMechanism : ExportMechanism
	{
		private const string Delimiter = ";";

		public CsvExportMechanism(Action<double> progress) : base(progress)
		{
		}

		public override bool Export(string file, DataObject data)
		{
			// An empty row list still writes the header line.
			if (data == null || string.IsNullOrEmpty(file))
			{
				return false;
			}

			using (var writer = new StreamWriter(file, false, System.Text.Encoding.UTF8))
			{
				writer.WriteLine(string.Join(Delimiter, data.Columns.Select(Escape)));
				for (int i = 0; i < data.Rows.Count; i++)
				{
					writer.WriteLine(string.Join(Delimiter, data.Rows[i].Select(v => Escape(Convert.ToString(v, CultureInfo.InvariantCulture)))));
					// Row i reports (i + 1) / count, e.g. 0.5 after 2 of 4 rows; with no rows the
					// loop never divides.
					ReportProgress((double)(i + 1) / data.Rows.Count);
				}
			}
			ReportProgress(1);
			return true;
		}

		private static string Escape(string value)
		{
			if (value == null)
			{
				return string.Empty;
			}
			if (value.Contains(Delimiter) || value.Contains('"') || value.Contains('\n'))
			{
				// Inner quotes are doubled: a"b is written as "a""b".
				return "\"" + value.Replace("\"", "\"\"") + "\"";
			}
			return value;
		}
	}
}
