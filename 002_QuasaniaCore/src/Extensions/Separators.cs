namespace Quasania.Core.Extensions
{
    /// <summary>
    /// Separators of texts, as strings.
    /// </summary>
    public static class Separators
    {
        public const string Dot = ".";
    }
}
