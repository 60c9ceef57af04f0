using System;
using System.Collections.Generic;

namespace Quasania.Core.DataProviders.GateIo.Websockets
{
    /// <summary>The socket client of the Gate client: opens, subscribes and closes its sockets by id.</summary>
    public interface IGateIoWebSocketClient
    {
        void Subscribe(Guid websocketId, string channelName, List<string> @params, bool isLegacy = false, bool isAuthenticated = false);

        void UnSubscribe(Guid websocketId, string channelName, List<string> @params);

        void CloseWebSocketInstance(Guid id, bool fromError = false);
    }
}
