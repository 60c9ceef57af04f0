using Quasania.Core.DataProviders.Interfaces;
using Quasania.Core.Enums;
using Quasania.Core.ViewModels;

namespace Quasania
{
    /// <summary>
    /// A row of the Connections tab: a configured connection and the status it last reported.
    /// </summary>
    public class ConnectionItem : ViewModelBase
    {
        private ConnectionStatus? _status;

        public ConnectionItem(IConnection connection)
        {
            Connection = connection;
        }

        public IConnection Connection { get; }

        /// <summary>The NewStatus of the connection's last ConnectionStatusChange; empty before one.</summary>
        public ConnectionStatus? Status
        {
            get => _status;
            set
            {
                _status = value;
                OnPropertyChanged();
            }
        }
    }
}
