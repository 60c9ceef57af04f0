/*
 * Order change kinds; besides Add, Update and Remove there is Clear.
 */
namespace Quasania.Core.Enums
{
    public enum OrderChangeAction
    {
        Add,
        Update,
        Remove,
        Clear
    }
}
