namespace Quasania.Core.DataProviders.Common
{
    /// <summary>
    /// Joins an endpoint's path and its query parameters.
    /// </summary>
    public static class RequestParameters
    {
        public const string RequestStringPrefix = "?";
    }
}
