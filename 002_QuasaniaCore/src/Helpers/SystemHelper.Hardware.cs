namespace Quasania.Core.Helpers;

using System;
using System.Linq;
using System.Management;

public partial class SystemHelper
{
	#region Private methods

	/// <summary>
	/// Reads one hardware identifier through WMI: a physical drive's property by its device tag
	/// (e.g. "PHYSICALDRIVE0"), "CpuSource" the processor id, "BoardSource" the base board serial.
	/// Returns an empty string when the value cannot be read (no WMI, no such device).
	/// </summary>
	private static string GetHardwareValue(string source, string property)
	{
		string query;
		switch (source)
		{
			case "CpuSource":
				query = "SELECT ProcessorId FROM Win32_Processor";
				property = "ProcessorId";
				break;
			case "BoardSource":
				query = "SELECT SerialNumber FROM Win32_BaseBoard";
				property = "SerialNumber";
				break;
			default:
				query = $"SELECT {property}, Tag FROM Win32_PhysicalMedia";
				break;
		}

		try
		{
			using (var searcher = new ManagementObjectSearcher(query))
			using (var results = searcher.Get())
			{
				foreach (var item in results.Cast<ManagementBaseObject>())
				{
					if (query.Contains("Win32_PhysicalMedia")
						&& !(item["Tag"]?.ToString() ?? string.Empty).EndsWith(source, StringComparison.OrdinalIgnoreCase))
					{
						continue;
					}
					return item[property]?.ToString()?.Trim() ?? string.Empty;
				}
			}
		}
		catch (Exception e) when (e is ManagementException || e is PlatformNotSupportedException || e is TypeInitializationException || e is UnauthorizedAccessException)
		{
		}
		return string.Empty;
	}

	#endregion Private methods
}
