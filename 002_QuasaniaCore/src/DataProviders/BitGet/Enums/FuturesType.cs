using System.ComponentModel;

namespace Quasania.Core.DataProviders.BitGet.Enums
{
    /// <summary>
    /// Futures kind; its description is the type the terminal stores USDT futures instruments under.
    /// </summary>
    public enum FuturesType
    {
        [Description(BitGetConst.FUTURE)]
        USDTFutures
    }
}
