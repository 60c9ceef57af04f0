/*
 * Runs an export by creating a T with the progress callback and calling its Export with the file
 * and data, either inline or on the thread pool.
 */
using System;
using System.Threading.Tasks;
using System.Threading;

namespace Quasania.Core.Classes.Exporters
{
	public class Exporter<T> where T : ExportMechanism
	{
		public static bool BeginExport(DataObject data, string file, Action<double> progress)
		{
			// Activator needs T to have a public constructor taking a single Action<double>;
			// otherwise CreateInstance throws.
			return (Activator.CreateInstance(typeof(T), [progress]) as T).Export(file, data);
		}

		public static Task<bool> BeginExportAsync(DataObject data, string file, Action<double> progress, CancellationTokenSource cts)
		{
			// An already-cancelled source returns a task that yields false without exporting.
			if (!cts.IsCancellationRequested)
				return Task.Run(() => BeginExport(data, file, progress), cts.Token);
			else
				return Task.Run(() => false);
		}
	}
}
