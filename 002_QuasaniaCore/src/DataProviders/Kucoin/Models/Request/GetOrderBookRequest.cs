namespace Quasania.Core.DataProviders.Kucoin.Models.Request;

/// <summary>
/// The symbol of a book snapshot request.
/// </summary>
public class GetOrderBookRequest
{
    public GetOrderBookRequest(string symbol)
    {
        Symbol = symbol;
    }

    public string Symbol { get; }
}
