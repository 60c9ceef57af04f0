/*
 * Event data for a change of connection status. It carries the old and new status and the
 * connection's numeric id and name, and each stays settable after construction.
 */
using System;
using Quasania.Core.Enums;

namespace Quasania.Core.Classes
{
    public class ConnectionStatusChangeEventArgs(ConnectionStatus oldStatus, ConnectionStatus newStatus, int connectionId, string connectionName) : EventArgs
    {
        public ConnectionStatus OldStatus { get; set; } = oldStatus;
        public ConnectionStatus NewStatus { get; set; } = newStatus;
        public int ConnectionId { get; set; } = connectionId;
        public string ConnectionName { get; set; } = connectionName;
    }
}
