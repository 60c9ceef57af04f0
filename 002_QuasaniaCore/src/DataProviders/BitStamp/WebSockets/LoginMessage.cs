namespace Quasania.Core.DataProviders.BitStamp.WebSockets
{
    /// <summary>
    /// The arguments of AuthRequestMessage: the API key and the message (the time) it signs in
    /// with.
    /// </summary>
    public class LoginMessage
    {
        public string ApiKeyId { get; set; }

        public string Message { get; set; }
    }
}
