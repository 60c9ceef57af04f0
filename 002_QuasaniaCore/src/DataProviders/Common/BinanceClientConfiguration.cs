/*
 * Extends ClientConfiguration with Binance WebSocket key settings and switches for futures and
 * margin, with margin off by default.
 */
using CsvHelper;
using System.Security.Cryptography;

namespace Quasania.Core.DataProviders.Common;

public class BinanceClientConfiguration : ClientConfiguration
{
    public string WebsoketApiKey { get; set; }

    public string WebSocketPrivateKey { get; set; }

    public bool EnableFutures { get; set; }

    public bool EnableMargin { get; set; } = false;
}
