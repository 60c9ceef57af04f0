using System;

namespace Quasania.Core.Classes.Exporters
{
	/// <summary>
	/// Writes a DataObject to a file in one format; reports progress from 0 to 1 through the
	/// callback given to the constructor.
	/// </summary>
	public abstract class ExportMechanism
	{
		private readonly Action<double> _progress;

		protected ExportMechanism(Action<double> progress)
		{
			_progress = progress;
		}

		/// <summary>
		/// Returns true when the file was written.
		/// </summary>
		public abstract bool Export(string file, DataObject data);

		protected void ReportProgress(double value)
		{
			_progress?.Invoke(value);
		}
	}
}
