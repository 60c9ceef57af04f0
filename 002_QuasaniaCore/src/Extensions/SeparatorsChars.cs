namespace Quasania.Core.Extensions
{
    /// <summary>
    /// Separators of texts, as characters (for Split).
    /// </summary>
    public static class SeparatorsChars
    {
        public const char Dot = '.';
    }
}
