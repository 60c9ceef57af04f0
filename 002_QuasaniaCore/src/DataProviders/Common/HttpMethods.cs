namespace Quasania.Core.DataProviders.Common
{
    /// <summary>
    /// The HTTP method of a terminal-server call. The server client hands it to the processor in
    /// the receive-window slot, which only signed endpoints read, so the values are int constants.
    /// </summary>
    public static class HttpMethods
    {
        public const int Get = 0;
        public const int Post = 1;
    }
}
