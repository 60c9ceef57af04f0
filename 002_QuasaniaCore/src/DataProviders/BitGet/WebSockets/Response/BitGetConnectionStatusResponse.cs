/*
 * Connection-status payload given to ConnectionStatusHandler: a status, a message and a symbol,
 * with no JSON mappings.
 */
using Quasania.Core.DataProviders.Common.Enums;
using Quasania.Core.DataProviders.Common.Models;

namespace Quasania.Core.DataProviders.BitGet.WebSockets.Response
{
	public class BitGetConnectionStatusResponse : IWebSocketResponse
	{
		public string Message { get; set; }
		public SymbolInfo SymbolInfo { get; set; }
		public WebsocketConnectionStatus Status { get; set; }
	}
}
