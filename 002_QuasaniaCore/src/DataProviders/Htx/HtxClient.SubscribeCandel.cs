/*
 * Forwards each trade update of one subscription to the client's shared handler, along with its
 * subscribers, channel key and instrument.
 */
using Quasania.Core.DataProviders.Htx.Models.WebSockets;

namespace Quasania.Core.DataProviders.Htx;

public partial class HtxClient
{
    private sealed partial class TradeSubscription
    {
        internal void OnTradeUpdate(HtxTradeUpdate update)
        {
            client.HandleTradeUpdate(update, subscribers, channelKey, instrument);
        }
    }
}
