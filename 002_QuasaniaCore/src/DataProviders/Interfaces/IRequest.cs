namespace Quasania.Core.DataProviders.Interfaces
{
    /// <summary>
    /// A request handed to a data provider client; each client casts it to the request types it
    /// knows.
    /// </summary>
    public interface IRequest
    {
    }
}
