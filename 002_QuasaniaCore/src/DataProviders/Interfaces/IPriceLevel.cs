/*
 * A price level made of three settable doubles: price, volume and cost.
 */
namespace Quasania.Core.DataProviders.Interfaces
{
    public interface IPriceLevel
    {
        double Price { get; set; }

        double Volume { get; set; }

        double Cost { get; set; }
    }
}
