namespace Quasania.Core.DataProviders.Interfaces
{
    /// <summary>
    /// An answer of a data provider client; callers cast it to the response type they expect.
    /// </summary>
    public interface IResponse
    {
    }
}
