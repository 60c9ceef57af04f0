/*
 * Two visual styles, with Dark as 0 and so the default.
 */
namespace Quasania.Core.Enums
{
    public enum VisualStyles
    {
        Dark,
        Light
    }
}
