using Quasania.Core.DataProviders.Interfaces;
using Quasania.Core.Market;

namespace Quasania.Core.DataProviders.Common.Response
{
    /// <summary>
    /// A balance of an asset changed.
    /// </summary>
    public class AssetChangedResponse : IResponse
    {
        public Asset Asset { get; set; }
    }
}
