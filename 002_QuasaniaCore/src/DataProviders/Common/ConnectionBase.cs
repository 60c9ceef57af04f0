/*
 * Holds a provider connection's identity, options and client, and raises PropertyChanged from each
 * settable property so bound views follow. The instrument methods share one flow. First they look
 * in the database under Session.DbSemaphoreSlim and release it. Then they ask the provider for its
 * instruments and have the instrument manager convert them. Last they take the semaphore again to
 * save. The semaphore is held only around database work, and each database step opens and disposes
 * its own context.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Quasania.Core.Classes;
using Quasania.Core.DataProviders.Interfaces;
using Quasania.Core.Enums;
using Quasania.Model.Model;

namespace Quasania.Core.DataProviders.Common
{
    /// <summary>
    /// A configured connection of one data provider: its stored options, its client and what it
    /// supports. The provider's instrument manager converts the provider's instruments into the
    /// stored ones that CreateInstrument and CheckDefaultInstruments add to the database.
    /// </summary>
    public abstract class ConnectionBase : IConnection, INotifyPropertyChanged
    {
        #region Fields

        private int _id;
        private string _name;
        private bool _isConnected;
        private ConnectionOptionsBase _options;

        #endregion

        #region Properties

        public int Id
        {
            get => _id;
            set { _id = value; OnPropertyChanged(); }
        }

        public string Name
        {
            get => _name;
            set { _name = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// Null while no options have been set.
        /// </summary>
        public string DataProvider => Options?.DataProvider;

        public ConnectionOptionsBase Options
        {
            get => _options;
            set { _options = value; OnPropertyChanged(); }
        }

        public bool IsConnected
        {
            get => _isConnected;
            set { _isConnected = value; OnPropertyChanged(); }
        }

        /// <summary>The provider's own instrument class.</summary>
        public Type InstrumentType { get; protected set; }

        public virtual IDataProviderClient Client { get; set; }

        /// <summary>
        /// Each capability is false unless a derived connection overrides it.
        /// </summary>
        public virtual bool IsLocalPaperSupported => false;
        public virtual bool IsServerPaperSupported => false;
        public virtual bool IsBrokerSupported => false;
        public virtual bool IsFullSearchSupported => false;

        /// <summary>Depth levels the provider streams.</summary>
        public virtual int Levels { get; set; }

        #endregion

        public event PropertyChangedEventHandler PropertyChanged;

        #region Methods

        public abstract Task<bool> Connect();

        public abstract IInstrumentManager CreateInstrumentManager();

        public virtual List<Quasania.Core.Classes.DataSeriesValue> GetDataFormats()
        {
            return new List<Quasania.Core.Classes.DataSeriesValue>();
        }

        /// <summary>Closes the client; true once the connection is closed.</summary>
        public virtual Task<bool> Disconnect()
        {
            // The client may be null. IsConnected and the status change follow either way,
            // reported as Connected to Disconnected whatever the earlier state was.
            Client?.Disconnect();
            IsConnected = false;
            Session.Instance.ConnectionStatusChanged(ConnectionStatus.Connected, ConnectionStatus.Disconnected, Id);
            // Returns true whenever no exception was thrown.
            return Task.FromResult(true);
        }

        /// <summary>
        /// Stores the provider's instrument of the symbol and type under this connection (or
        /// returns the one already stored); null when the provider has no such instrument.
        /// </summary>
        public async Task<Instrument> CreateInstrument(string symbol, string type)
        {
            // Released before the provider is asked, so no other database caller waits on the
            // network call.
            await Session.DbSemaphoreSlim.WaitAsync();
            try
            {
                using var context = Session.Instance.DbContextFactory.GetContext();
                // Matches connection, symbol and type together, so the same symbol under another
                // type counts as a different instrument.
                var stored = context.Instruments.FirstOrDefault(a => a.ConnectionId == Id && a.Symbol == symbol && a.Type == type);
                if (stored != null)
                {
                    return stored;
                }
            }
            finally
            {
                Session.DbSemaphoreSlim.Release();
            }

            // The single symbol is the whole list given to the manager. A manager keeping the base
            // ConvertToInstruments returns an empty list, and the method then returns null.
            var instruments = await ConvertProviderInstruments(type, new List<string> { symbol });
            var instrument = instruments.FirstOrDefault(a => a.Symbol == symbol);
            if (instrument == null)
            {
                return null;
            }
            // The instance returned is the one just saved, so it carries the connection id set
            // during conversion.
            await Store(new List<Instrument> { instrument });
            return instrument;
        }

        /// <summary>
        /// A connection without stored instruments gets the provider's default instruments.
        /// </summary>
        public async Task CheckDefaultInstruments()
        {
            await Session.DbSemaphoreSlim.WaitAsync();
            try
            {
                using var context = Session.Instance.DbContextFactory.GetContext();
                // A stored instrument of any type counts, so defaults are added only to a
                // connection with none at all.
                if (context.Instruments.Any(a => a.ConnectionId == Id))
                {
                    return;
                }
            }
            finally
            {
                Session.DbSemaphoreSlim.Release();
            }

            var manager = CreateInstrumentManager();
            // The same manager supplies the default type, the default symbols and the conversion.
            var instruments = await ConvertProviderInstruments(manager.GetDefaultType(), manager.GetDefaultInstruments(), manager);
            await Store(instruments);
        }

        /// <summary>
        /// Stores the instruments under this connection, leaving out those it holds already (by
        /// symbol and type); gives the ones stored.
        /// </summary>
        public async Task<List<Instrument>> AddInstruments(List<Instrument> instruments)
        {
            List<Instrument> added;
            await Session.DbSemaphoreSlim.WaitAsync();
            try
            {
                using var context = Session.Instance.DbContextFactory.GetContext();
                // Only symbol and type are loaded, because that is all the comparison uses.
                var stored = context.Instruments.Where(a => a.ConnectionId == Id).Select(a => new { a.Symbol, a.Type }).ToList();
                // Drops instruments already stored and keeps the first of each repeated symbol and
                // type. Example: input BTCUSD/SPOT twice plus ETHUSD/SPOT, with ETHUSD/SPOT
                // already stored, gives one BTCUSD/SPOT.
                added = instruments.Where(a => !stored.Any(b => b.Symbol == a.Symbol && b.Type == a.Type))
                    .GroupBy(a => new { a.Symbol, a.Type })
                    .Select(a => a.First())
                    .ToList();
            }
            finally
            {
                Session.DbSemaphoreSlim.Release();
            }

            foreach (var instrument in added)
            {
                // Set after the check, so the incoming ConnectionId plays no part in deciding what
                // counts as stored.
                instrument.ConnectionId = Id;
            }
            await Store(added);
            return added;
        }

        /// <summary>
        /// Setters call it with no argument, and CallerMemberName fills in the property's name.
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private async Task<List<Instrument>> ConvertProviderInstruments(string type, List<string> symbols, IInstrumentManager manager = null)
        {
            // A connection that is not also an IDataProvider has nothing to convert and yields an
            // empty list.
            if (this is not IDataProvider provider)
            {
                return new List<Instrument>();
            }
            // Reuses the caller's manager when one is given, otherwise creates a new one.
            manager ??= CreateInstrumentManager();
            // The provider's full list goes to the manager together with the symbols; the manager
            // decides which of them it converts.
            var providerInstruments = (await provider.GetInstruments()).ToList();
            var instruments = await manager.ConvertToInstruments(providerInstruments, type, symbols);
            foreach (var instrument in instruments)
            {
                instrument.ConnectionId = Id;
            }
            return instruments;
        }

        private async Task Store(List<Instrument> instruments)
        {
            // An empty list returns before the semaphore is taken, so nothing waits and nothing is
            // saved.
            if (instruments.Count == 0)
            {
                return;
            }
            await Session.DbSemaphoreSlim.WaitAsync();
            try
            {
                using var context = Session.Instance.DbContextFactory.GetContext();
                context.Instruments.AddRange(instruments);
                // One SaveChangesAsync writes the whole batch.
                await context.SaveChangesAsync();
            }
            finally
            {
                Session.DbSemaphoreSlim.Release();
            }
        }

        #endregion
    }
}
