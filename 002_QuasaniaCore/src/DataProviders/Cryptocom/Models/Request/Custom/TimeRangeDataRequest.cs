using Quasania.Core.DataProviders.Interfaces;

namespace Quasania.Core.DataProviders.Cryptocom.Models.Request.Custom
{
    /// <summary>
    /// A request limited to a time range.
    /// </summary>
    public class TimeRangeDataRequest : IRequest
    {
    }
}
