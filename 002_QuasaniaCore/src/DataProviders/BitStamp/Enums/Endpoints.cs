namespace Quasania.Core.DataProviders.BitStamp.Enums
{
    /// <summary>
    /// The client passes (int)Endpoints.GetInstruments as the receive window of every REST call;
    /// the BitStamp processor does not read it.
    /// </summary>
    public enum Endpoints
    {
        GetInstruments
    }
}
