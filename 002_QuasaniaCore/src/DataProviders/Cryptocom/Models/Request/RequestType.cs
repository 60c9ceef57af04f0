namespace Quasania.Core.DataProviders.Cryptocom.Models.Request
{
    /// <summary>
    /// Request ids of the signed REST requests. The id is signed, so it is the id the request
    /// sends (1).
    /// </summary>
    public enum RequestType
    {
        CancelOrder = 1
    }
}
