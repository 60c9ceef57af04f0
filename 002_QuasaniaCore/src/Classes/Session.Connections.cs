using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using Quasania.Core.Attributes;
using Quasania.Core.DataProviders.Common;
using Quasania.Core.DataProviders.Interfaces;
using Quasania.Core.Enums;
using Quasania.DB.DAL.Repositories.Connections;
using Quasania.Model.Model;

namespace Quasania.Core.Classes
{
    /// <summary>
    /// The session's connections: loaded once from the database's Connections, each as the
    /// ConnectionBase class of its data provider with its stored options.
    /// </summary>
    public partial class Session
    {
        #region Fields

        private List<IConnection> _configuredConnections;

        #endregion

        /// <summary>
        /// Raised by ConnectionStatusChanged when a connection starts or stops connecting.
        /// </summary>
        public event EventHandler<ConnectionStatusChangeEventArgs> ConnectionStatusChange;

        #region Properties

        public List<IConnection> ConfiguredConnections
        {
            get
            {
                if (_configuredConnections == null)
                {
                    _configuredConnections = LoadConnections();
                }
                return _configuredConnections;
            }
        }

        #endregion

        #region Methods

        /// <summary>Null when no configured connection has the id.</summary>
        public IConnection GetConnection(int connectionId)
        {
            return ConfiguredConnections.FirstOrDefault(a => a.Id == connectionId);
        }

        public void ConnectionStatusChanged(ConnectionStatus oldStatus, ConnectionStatus newStatus, int connectionId)
        {
            ConnectionStatusChange?.Invoke(this, new ConnectionStatusChangeEventArgs(oldStatus, newStatus, connectionId, GetConnection(connectionId)?.Name));
        }

        private List<IConnection> LoadConnections()
        {
            DbSemaphoreSlim.Wait();
            try
            {
                using var context = DbContextFactory.GetContext();
                var rows = context.Connections
                    .Include(a => a.DataProvider)
                    .Include(a => a.Options)
                    .OrderBy(a => a.Id)
                    .ToList();

                return rows.Select(CreateConnection).Where(a => a != null).Cast<IConnection>().ToList();
            }
            finally
            {
                DbSemaphoreSlim.Release();
            }
        }

        /// <summary>
        /// Creates Quasania.Core.DataProviders.{Code}.{Code} for the row's data provider and fills
        /// its {Code}ConnectionOptions from the stored options, by property name; null when the
        /// data provider has no connection class.
        /// </summary>
        public static ConnectionBase CreateConnection(Connection row)
        {
            var code = row.DataProvider?.Code;
            if (string.IsNullOrEmpty(code))
            {
                return null;
            }

            var type = GetConnectionType(code);
            if (type == null)
            {
                return null;
            }

            var options = CreateOptions(row.DataProvider);
            var optionsType = options.GetType();
            options.Name = row.Name;
            options.DataProviderId = row.DataProviderId;
            foreach (var option in row.Options)
            {
                var property = optionsType.GetProperty(option.Name);
                if (property == null || property.GetSetMethod(true) == null)
                {
                    continue;
                }
                property.SetValue(options, ConvertOption(option.Value, property.PropertyType));
            }

            var connection = (ConnectionBase)Activator.CreateInstance(type);
            connection.Id = row.Id;
            connection.Name = row.Name;
            connection.Options = options;
            return connection;
        }

        /// <summary>
        /// The seeded data providers that have a connection class, by name: those a new connection
        /// can be made for.
        /// </summary>
        public List<DataProvider> GetDataProviders()
        {
            using var context = DbContextFactory.GetContext();
            return context.DataProviders.OrderBy(a => a.Name).AsEnumerable()
                .Where(a => GetConnectionType(a.Code) != null)
                .ToList();
        }

        /// <summary>
        /// The data provider's {Code}ConnectionOptions (ConnectionOptionsBase where it has none),
        /// named after the provider.
        /// </summary>
        public static ConnectionOptionsBase CreateOptions(DataProvider provider)
        {
            var optionsType = GetTypeByName($"Quasania.Core.DataProviders.{provider.Code}.{provider.Code}ConnectionOptions");
            if (optionsType == null || !typeof(ConnectionOptionsBase).IsAssignableFrom(optionsType))
            {
                optionsType = typeof(ConnectionOptionsBase);
            }

            var options = (ConnectionOptionsBase)Activator.CreateInstance(optionsType);
            options.Name = provider.Name;
            options.DataProvider = provider.Name;
            options.DataProviderId = provider.Id;
            return options;
        }

        /// <summary>
        /// The check of InstrumentParamWindow: true (not to be saved) when the options have no name
        /// or the name of a configured connection.
        /// </summary>
        public bool IsInvalidConnection(object options)
        {
            var name = (options as ConnectionOptionsBase)?.Name?.Trim();
            return string.IsNullOrEmpty(name) || ConfiguredConnections.Any(a => a.Name == name);
        }

        /// <summary>
        /// Stores a new connection of the options' data provider with its options marked
        /// CustomConnectionOption (as invariant text), then makes it as ConfiguredConnections makes
        /// a stored one and adds it to them.
        /// </summary>
        public ConnectionBase AddConnection(ConnectionOptionsBase options)
        {
            // Loaded before the row is stored, so the new connection is not loaded with them.
            var configured = ConfiguredConnections;
            Connection row;
            DbSemaphoreSlim.Wait();
            try
            {
                using var context = DbContextFactory.GetContext();
                var connections = new ConnectionRepository(context);
                row = new Connection { Name = options.Name.Trim(), DataProviderId = options.DataProviderId };
                connections.Add(row);
                context.SaveChanges();

                var optionRows = new ConnectionOptionRepository(context);
                foreach (var property in options.GetType().GetProperties().Where(a => a.IsDefined(typeof(CustomConnectionOptionAttribute), true)))
                {
                    var value = Convert.ToString(property.GetValue(options), CultureInfo.InvariantCulture);
                    optionRows.Add(new ConnectionOption { ConnectionId = row.Id, Name = property.Name, Value = value });
                }
                context.SaveChanges();
                row = connections.GetById(row.Id).Result;
            }
            finally
            {
                DbSemaphoreSlim.Release();
            }

            var connection = CreateConnection(row);
            if (connection != null)
            {
                configured.Add(connection);
            }
            return connection;
        }

        private static Type GetConnectionType(string code)
        {
            var type = GetTypeByName($"Quasania.Core.DataProviders.{code}.{code}");
            return type == null || !typeof(ConnectionBase).IsAssignableFrom(type) || type.IsAbstract ? null : type;
        }

        /// <summary>
        /// Options are stored as invariant text; an empty value gives the type's default.
        /// </summary>
        private static object ConvertOption(string value, Type propertyType)
        {
            if (string.IsNullOrEmpty(value))
            {
                return propertyType.IsValueType ? Activator.CreateInstance(propertyType) : null;
            }
            return TypeDescriptor.GetConverter(propertyType).ConvertFromString(null, CultureInfo.InvariantCulture, value);
        }

        #endregion
    }
}
