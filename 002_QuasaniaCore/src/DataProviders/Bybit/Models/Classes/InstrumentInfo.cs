namespace Quasania.Core.DataProviders.Bybit.Models.Classes
{
    /// <summary>
    /// An instrument's trading rules as Bybit lists them.
    /// </summary>
    public class InstrumentInfo
    {
        public PriceFilter PriceFilter { get; set; }
    }
}
