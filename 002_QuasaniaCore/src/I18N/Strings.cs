namespace Quasania.Core.I18N
{
    /// <summary>
    /// Texts shown to the user (English).
    /// </summary>
    public static class Strings
    {
        public const string CreateOrderErroMsg = "The order could not be created.";
    }
}
