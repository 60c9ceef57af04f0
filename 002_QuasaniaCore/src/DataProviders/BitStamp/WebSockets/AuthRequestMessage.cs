namespace Quasania.Core.DataProviders.BitStamp.WebSockets
{
    /// <summary>
    /// The login message that WebSocketInstance sends as JSON before its subscribe body.
    /// </summary>
    public class AuthRequestMessage
    {
        public string Op { get; set; }

        public LoginMessage Args { get; set; }
    }
}
