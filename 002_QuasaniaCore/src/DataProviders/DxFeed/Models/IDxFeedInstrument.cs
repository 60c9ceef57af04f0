namespace Quasania.Core.DataProviders.DxFeed.Models;

/// <summary>
/// Marks the feed's instrument model; nothing is called through it.
/// </summary>
public interface IDxFeedInstrument
{
}
