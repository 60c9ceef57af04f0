namespace Quasania.Core.DataProviders.Interfaces
{
    /// <summary>
    /// A configured connection to a data provider and its client.
    /// </summary>
    public interface IConnection
    {
        int Id { get; set; }
        string Name { get; set; }
        string DataProvider { get; }
        IDataProviderClient Client { get; set; }
        bool IsConnected { get; set; }
    }
}
