using Quasania.Core.DataProviders.Cryptocom.Models.Response.Base;

namespace Quasania.Core.DataProviders.Cryptocom.Models.Response
{
    /// <summary>
    /// Answer of the instrument list: result.data holds the instruments.
    /// </summary>
    public class GetInstrumentsInfoResponse : GetResponse<BaseCollectionResponse<CryptocomInstrumentResponseItem>>
    {
    }
}
