namespace Quasania.Core.DataProviders.GateIo
{
    /// <summary>The receive window (ms) the client passes with its REST requests.</summary>
    public static class HttpEnum
    {
        public const int Content = 5000;
    }
}
