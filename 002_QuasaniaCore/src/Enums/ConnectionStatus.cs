/*
 * Connection states whose Description matches the name; Connected is 0, the default.
 */
using System.ComponentModel;

namespace Quasania.Core.Enums
{
    public enum ConnectionStatus
    {
        [Description("Connected")]
        Connected,

        [Description("Disconnected")]
        Disconnected,

        [Description("Connecting")]
        Connecting
    }
}
