namespace Quasania.Core.DataProviders.Htx.Models.Response;

/// <summary>
/// The "data" of an order reply: the exchange's order id and the client order id. Spot replies
/// send the bare order id, futures and conditional orders an object (HtxOrderDataConverter).
/// </summary>
public class HtxOrderData
{
    public string OrderId { get; set; }

    public string ClientOrderId { get; set; }
}
