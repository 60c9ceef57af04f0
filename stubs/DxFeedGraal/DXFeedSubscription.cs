// Stand-in for the dxFeed Graal .NET API (DxFeed.Graal.Net), which no registry here serves. Written
// from its caller in Quasania.Core (DxFeedClient), not from the library. It keeps its event types,
// symbols and listeners; with no server behind the feed, no listener is ever called.
using System;
using System.Collections.Generic;
using DxFeed.Graal.Net.Events;

namespace DxFeed.Graal.Net.Api
{
    public sealed class DXFeedSubscription : IDisposable
    {
        private readonly HashSet<object> _symbols = new();
        private readonly List<Action<IEnumerable<IEventType>>> _listeners = new();

        private readonly Type[] _eventTypes;
        private bool _isClosed;

        internal DXFeedSubscription(Type[] eventTypes)
        {
            _eventTypes = eventTypes;
        }

        public void AddEventListener(Action<IEnumerable<IEventType>> listener)
        {
            if (!_isClosed)
                _listeners.Add(listener);
        }

        public void AddSymbols(params object[] symbols)
        {
            if (!_isClosed)
                _symbols.UnionWith(symbols);
        }

        /// <summary>Removes every symbol; the subscription stays open.</summary>
        public void Clear()
        {
            _symbols.Clear();
        }

        /// <summary>Removes symbols and listeners; a closed subscription takes no new ones.</summary>
        public void Close()
        {
            _isClosed = true;
            _symbols.Clear();
            _listeners.Clear();
        }

        public void Dispose()
        {
            Close();
        }
    }
}
