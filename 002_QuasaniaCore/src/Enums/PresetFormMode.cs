/*
 * Save is 0, Load 1 and Export 3; no member has the value 2.
 */
namespace Quasania.Core.Enums
{
    public enum PresetFormMode
    {
        Save,
        Load,
        Export = 3
    }
}
