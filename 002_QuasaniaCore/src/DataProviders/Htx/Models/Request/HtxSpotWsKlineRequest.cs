using Quasania.Core.DataProviders.Htx.Enums;
using Quasania.Core.DataProviders.Interfaces;
using Quasania.Model.Model;

namespace Quasania.Core.DataProviders.Htx.Models.Request;

/// <summary>
/// A spot candle request, sent over the spot websocket as a one-shot "req".
/// </summary>
public class HtxSpotWsKlineRequest : IRequest
{
    public string Symbol { get; set; }

    public KlineInterval Period { get; set; }

    public DateTime? From { get; set; }

    public DateTime? To { get; set; }

    public Instrument Instrument { get; set; }
}
