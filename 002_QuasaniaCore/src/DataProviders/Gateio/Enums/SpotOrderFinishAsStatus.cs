namespace Quasania.Core.DataProviders.GateIo.Enums
{
    /// <summary>How a spot order ended, as the client maps it to an order state.</summary>
    public enum SpotOrderFinishAsStatus
    {
        Open,
        Filled,
        Finished,
        Cancelled
    }
}
