namespace Quasania.Core.DataProviders.Okx.Models;

/// <summary>
/// One entry of an instrument's "filters" list (OkxInstrument.Filters); the instruments answer
/// sends no such list, so it stays empty.
/// </summary>
public class Filter
{
}
