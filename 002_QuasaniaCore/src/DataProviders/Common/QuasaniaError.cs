namespace Quasania.Core.DataProviders.Common
{
    /// <summary>
    /// What went wrong in a provider call: the exchange's message and code and the request it
    /// answered.
    /// </summary>
    public class QuasaniaError
    {
        public string Message { get; set; }
        public string Code { get; set; }
        public string RequestMessage { get; set; }
    }
}
