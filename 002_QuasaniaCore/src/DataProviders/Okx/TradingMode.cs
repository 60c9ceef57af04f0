namespace Quasania.Core.DataProviders.Okx;

/// <summary>
/// The trading mode of a connection, read from its ConnectionType by value: Demo, Paper (the
/// server paper account) and Real (the broker account).
/// </summary>
public enum TradingMode
{
    Demo,
    Paper,
    Real
}
