/*
 * Synchronous or asynchronous calculation; Sync is 0 and the default.
 */
namespace Quasania.Core.Enums
{
    public enum CalcMode
    {
        Sync,
        Async
    }
}
