using Quasania.Core.DataProviders.Common;

namespace Quasania.Core.DataProviders.Gateio
{
    /// <summary>
    /// The answer formats the API processor reads: Json for queries, Type for the answers of
    /// orders, cancels and amends, which Gate sends as JSON as well.
    /// </summary>
    public static class ContentType
    {
        public const string Json = Constants.ResponseTypes.Json;
        public const string Type = Constants.ResponseTypes.Json;
    }
}
