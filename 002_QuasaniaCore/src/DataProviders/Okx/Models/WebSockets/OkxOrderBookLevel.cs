/*
 * Holds one order book level as its price, size, liquidity and order count, with no JSON
 * attributes of its own.
 */
using Newtonsoft.Json;

namespace Quasania.Core.DataProviders.Okx.Models.WebSockets;

using Converter;

public class OkxOrderBookLevel
{
    public double Price { get; set; }
    public double Size { get; set; }
    public int Liquidity { get; set; }
    public int OrderCount { get; set; }
}
