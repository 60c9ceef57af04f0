namespace Quasania.Core.DataProviders.BitStamp.Models.Response
{
    /// <summary>
    /// The answer of the order_status endpoint. GetOpenOrder returns it and nothing reads its
    /// fields, so it declares none.
    /// </summary>
    public class BitStampOpenOrderResponse
    {
    }
}
