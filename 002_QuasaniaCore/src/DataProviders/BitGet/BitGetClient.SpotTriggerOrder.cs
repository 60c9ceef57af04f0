/*
 * Places a spot price-triggered order on BitGet. It maps the platform Order to the exchange
 * request, fills in the order's QuoteQuantity, signs the compact JSON body with a millisecond
 * timestamp and posts it through the shared API processor, expecting HTTP 200. The order object is
 * changed as a side effect, so callers see the computed quote amount once the call returns.
 */
using Newtonsoft.Json;
using System;
using System.Drawing;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Quasania.Core.DataProviders.BitGet.Enums;
using Quasania.Core.DataProviders.BitGet.Models;
using Quasania.Core.DataProviders.BitGet.Models.Request;
using Quasania.Core.DataProviders.BitGet.Models.Response;
using Quasania.Core.DataProviders.Common;
using Quasania.Core.DataProviders.Common.Models;
using Quasania.Core.DataProviders.Enums;
using Quasania.Core.DataProviders.Extensions;
using Quasania.Core.DataProviders.Interfaces;
using Quasania.Core.Enums;
using Quasania.Core.Market;
using QuantityType = Quasania.Core.Market.QntType;

namespace Quasania.Core.DataProviders.BitGet
{
    public partial class BitGetClient : CommonClient
    {
        private async Task SubmitSpotPriceTriggeredOrder(Order order)
        {
            var endpoint = BitGetEndpoints.CreateSpotPriceTriggeredOrder(null);

            // A base-currency quantity gets its quote amount before sizing. For example, Quantity
            // 2 at an order price of 100 gives QuoteQuantity 200.
            if (order.QntType == QuantityType.BaseCurrency)
            {
                order.QuoteQuantity = order.Quantity * GetOrderPrice(order);
            }

            var request = new SubmitSpotPriceTriggeredOrderRequest
            {
                Symbol = order.Instrument.Symbol,
                Side = order.OrderAction == OrderAction.Buy ? BitGetOrderSide.buy : BitGetOrderSide.sell,
                TriggerPrice = order.StopPrice,
                OrderType = order.OrderType == OrderType.StopLimit ? BitGetOrderType.limit : BitGetOrderType.market,
                ExecutePrice = order.OrderType == OrderType.StopLimit ? order.LimitPrice : null,
                Size = Convert.ToDouble(Convert.ToDecimal(CalculateSize(order))),
                ClientOid = order.Guid
            };

            // A quote-currency quantity is priced from the size actually sent, so this step must
            // run after the request is built.
            if (order.QntType == QuantityType.QuoteCurrency)
            {
                order.QuoteQuantity = request.Size * GetOrderPrice(order);
            }

            var json = JsonConvert.SerializeObject(request, Formatting.None);

            // The timestamp string that is signed is the same one passed with the request, so both
            // must come from this single ts value.
            var time = DateTimeOffset.UtcNow;
            var ts = time.ToUnixTimeMilliseconds();
            var signature = GetSignature(ts, endpoint.HttpMethod.Method, endpoint.Uri.AbsolutePath, endpoint.Uri.Query, json);

            await _apiProcessor.ProcessPostRequest<BitGetResponseWrapper<OrderIdsResponse>>(
                endpoint,
                (int)HttpStatusCode.OK,
                new StringContent(json, Encoding.UTF8, "application/json"),
                ts.ToString(), signature).ConfigureAwait(false);
        }
    }
}
