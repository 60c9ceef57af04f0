namespace Quasania.Core.DataProviders.Bybit.Models.Classes
{
    /// <summary>
    /// The price rules of an instrument; the tick size comes as text.
    /// </summary>
    public class PriceFilter
    {
        public string TickSize { get; set; }
    }
}
