/*
 * Marks account update messages as a WebSocket response type, though it carries no fields.
 */
using Newtonsoft.Json;
using Quasania.Core.DataProviders.Cryptocom.Models.WebSockets;

namespace Quasania.Core.DataProviders.Cryptocom.Models.WebSockets.Response
{
    public class CryptocomAccountUpdateData : IWebSocketResponse
    {
        
    }
}
