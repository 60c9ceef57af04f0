using Quasania.Core.DataProviders.Interfaces;

namespace Quasania.Core.DataProviders.Kucoin.Models.Response;

/// <summary>
/// The reply of a candle request; the client reads the candles themselves through
/// SpotKlineCandleStick and FutureKlineCandleStick.
/// </summary>
public class KlineCandleStickResponse : IResponse
{
}
