namespace Quasania.Core.DataProviders.GateIo.Enums
{
    /// <summary>How a private request is authorised; passed in the receive-window slot.</summary>
    public enum PrivateRequestType
    {
        Sign
    }
}
