/*
 * Kinds of change to an asset: Add, Update or Remove, with Add as 0.
 */
namespace Quasania.Core.Enums
{
    public enum AssetChangeAction
    {
        Add,
        Update,
        Remove
    }
}
