/*
 * LocalHistorical is 0 and the default; Unknown is 99 and hidden by Browsable(false).
 */
using System.ComponentModel;

namespace Quasania.Core.Enums
{
    public enum OrderEnvironment
    {
        LocalHistorical,
        Realtime,
        [Browsable(false)]
        Unknown = 99
    }
}
