using System.Collections.Generic;
using System.Threading.Tasks;
using Quasania.Core.DataProviders.Common.Enums;
using Quasania.Core.DataProviders.Interfaces;
using Quasania.Model.Model;

namespace Quasania.Core.DataProviders.Common.Interfaces
{
    /// <summary>
    /// The per-order options a connection offers (time in force, ...), filled for an instrument by
    /// Init.
    /// </summary>
    public interface ITradingOptions
    {
        List<TimeInForce> TimeInForces { get; set; }
        TimeInForce TimeInForce { get; set; }
        bool TimeInForceEnabled { get; set; }
        IConnection Connection { get; set; }

        Task Init(Instrument instrument);
    }
}
