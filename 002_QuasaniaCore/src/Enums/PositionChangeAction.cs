/*
 * Kinds of change to a position: Add, Update or Remove, with Add as 0.
 */
namespace Quasania.Core.Enums
{
    public enum PositionChangeAction
    {
        Add,
        Update,
        Remove
    }
}
