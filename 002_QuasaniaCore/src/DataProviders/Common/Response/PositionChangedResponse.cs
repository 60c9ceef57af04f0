using Quasania.Core.DataProviders.Interfaces;
using Quasania.Core.Market;

namespace Quasania.Core.DataProviders.Common.Response
{
    /// <summary>
    /// A position changed (size, price or unrealized profit).
    /// </summary>
    public class PositionChangedResponse : IResponse
    {
        public Position Position { get; set; }
    }
}
