namespace Quasania.Core.DataProviders.GateIo
{
    /// <summary>The API a request goes to; passed in the receive-window slot of a request.</summary>
    public enum EApiTypes
    {
        GateIo
    }
}
