using System;

namespace Quasania.Core.DataProviders.Common.Caching
{
    /// <summary>
    /// Keeps REST answers for a while so repeated calls do not hit the exchange.
    /// </summary>
    public interface IAPICacheManager
    {
        bool Contains(string key);
        T Get<T>(string key);
        void Add(object value, string key, TimeSpan lifetime);
        void Remove(string key);
    }
}
