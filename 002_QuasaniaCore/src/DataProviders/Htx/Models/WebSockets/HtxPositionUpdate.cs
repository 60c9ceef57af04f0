using Quasania.Core.DataProviders.Htx.Models.Response;

namespace Quasania.Core.DataProviders.Htx.Models.WebSockets;

/// <summary>
/// A position of a "positions_cross" push, in the shape of the REST position.
/// </summary>
public class HtxPositionUpdate : HtxPosition
{
}
