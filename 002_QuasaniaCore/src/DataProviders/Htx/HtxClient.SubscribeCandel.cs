using Quasania.Core.DataProviders.Htx.Models.WebSockets;

namespace Quasania.Core.DataProviders.Htx;

public partial class HtxClient
{
    private sealed partial class p
    {
        internal void aos(HtxTradeUpdate a)
        {
            // Forwards the trade update unchanged together with the three fields.
            kg.ana(a, aor, aoh, aoo);
        }
    }
}
