/*
 * Compilation state; Unknown is 0, so an unset state reads as unknown.
 */
namespace Quasania.Core.Enums
{
    public enum CompileState
    {
        Unknown,
        Compiled,
        Failed,
        Compiling
    }
}
