using System;
using System.Collections.Concurrent;

namespace Quasania.Core.DataProviders.Common.Caching
{
    /// <summary>
    /// An in-memory cache: an entry is returned until its lifetime has run out, then it counts as
    /// absent and is dropped.
    /// </summary>
    public class APICacheManager : IAPICacheManager
    {
        private readonly ConcurrentDictionary<string, (object Value, DateTime Expires)> _entries = new ConcurrentDictionary<string, (object, DateTime)>();
        private readonly Func<DateTime> _clock;

        public APICacheManager()
            : this(() => DateTime.UtcNow)
        {
        }

        /// <summary>The clock decides when entries run out.</summary>
        public APICacheManager(Func<DateTime> clock)
        {
            _clock = clock;
        }

        public bool Contains(string key)
        {
            if (!_entries.TryGetValue(key, out var entry))
            {
                return false;
            }
            if (entry.Expires <= _clock())
            {
                _entries.TryRemove(key, out _);
                return false;
            }
            return true;
        }

        /// <summary>Returns default when the key is absent, expired or holds another type.</summary>
        public T Get<T>(string key)
        {
            return Contains(key) && _entries.TryGetValue(key, out var entry) && entry.Value is T value ? value : default;
        }

        public void Add(object value, string key, TimeSpan lifetime)
        {
            _entries[key] = (value, _clock() + lifetime);
        }

        public void Remove(string key)
        {
            _entries.TryRemove(key, out _);
        }
    }
}
