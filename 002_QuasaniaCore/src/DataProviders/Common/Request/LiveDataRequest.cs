using Quasania.Core.DataProviders.Interfaces;
using Quasania.Model.Model;

namespace Quasania.Core.DataProviders.Common.Request
{
    /// <summary>
    /// Live trades of one instrument.
    /// </summary>
    public class LiveDataRequest : IRequest
    {
        public Instrument Instrument { get; set; }
    }
}
