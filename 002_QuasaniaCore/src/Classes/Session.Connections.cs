using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using Quasania.Core.DataProviders.Common;
using Quasania.Core.DataProviders.Interfaces;
using Quasania.Core.Enums;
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

            var type = GetTypeByName($"Quasania.Core.DataProviders.{code}.{code}");
            if (type == null || !typeof(ConnectionBase).IsAssignableFrom(type) || type.IsAbstract)
            {
                return null;
            }

            var optionsType = GetTypeByName($"Quasania.Core.DataProviders.{code}.{code}ConnectionOptions");
            if (optionsType == null || !typeof(ConnectionOptionsBase).IsAssignableFrom(optionsType))
            {
                optionsType = typeof(ConnectionOptionsBase);
            }

            var options = (ConnectionOptionsBase)Activator.CreateInstance(optionsType);
            options.Name = row.Name;
            options.DataProvider = row.DataProvider.Name;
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
