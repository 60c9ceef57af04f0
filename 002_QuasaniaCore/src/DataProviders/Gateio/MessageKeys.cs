namespace Quasania.Core.DataProviders.GateIo
{
    /// <summary>Messages the client shows when the API keys are refused.</summary>
    public static class MessageKeys
    {
        public const string Error_API_MISSING_PERMISSION = "The API key lacks a permission that the terminal needs.";
        public const string Error_API_KEY_INVALID = "The API key or secret is invalid.";
    }
}
