/*
 * Client settings extending the shared configuration with a spot margin connection flag.
 */
using Quasania.Core.DataProviders.Common;

namespace Quasania.Core.DataProviders.Htx;

public class HtxClientConfiguration : ClientConfiguration
{

    public bool ConnectSpotMargin { get; set; }
}
