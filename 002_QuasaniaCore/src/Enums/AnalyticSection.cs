/*
 * Three sections, All, Long and Short, with All as 0 and the default.
 */
namespace Quasania.Core.Enums
{
    public enum AnalyticSection
    {
        All,
        Long,
        Short
    }
}
