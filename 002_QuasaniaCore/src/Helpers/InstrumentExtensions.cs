namespace Quasania.Core.Helpers;

using System.Globalization;
using Quasania.Model.Model;

/// <summary>
/// Values derived from an instrument's stored fields.
/// </summary>
public static class InstrumentExtensions
{
	/// <summary>
	/// The decimal places of the price increment, e.g. 2 for "0.01" and 0 for "1" or none.
	/// </summary>
	public static int GetTickMinSizeDecimalPlaces(this Instrument instrument)
	{
		if (!decimal.TryParse(instrument.PriceIncrements, NumberStyles.Float, CultureInfo.InvariantCulture, out var tick))
		{
			return 0;
		}

		var text = tick.ToString(CultureInfo.InvariantCulture);
		var dot = text.IndexOf('.');
		return dot < 0 ? 0 : text.TrimEnd('0').Length - dot - 1;
	}
}
