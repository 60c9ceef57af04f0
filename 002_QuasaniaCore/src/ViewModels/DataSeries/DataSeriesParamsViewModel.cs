using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using Quasania.Core.Classes;
using Quasania.Core.DataProviders.Common;
using Quasania.Core.DataProviders.Interfaces;
using Quasania.Core.Enums;
using Quasania.Core.Interfaces;
using Quasania.Model.Model;

namespace Quasania.Core.ViewModels.DataSeries
{
    /// <summary>
    /// The data series editors' choice (DataSeriesParamWindow): a configured connection, one of its
    /// stored instruments (narrowed by instrument type), the bar type and size and one of the
    /// connection's data formats. It is the DataSeriesParams the strategy gets.
    /// </summary>
    public class DataSeriesParamsViewModel : DataSeriesParams, INotifyPropertyChanged
    {
        #region Fields

        private IConnection _selectedConnection;
        private List<Instrument> _connectionInstruments = new List<Instrument>();
        private List<DataSeriesValue> _dataSeriesFormats = new List<DataSeriesValue>();

        #endregion

        public DataSeriesParamsViewModel()
        {
            Connections = Session.Instance.ConfiguredConnections;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        #region Properties

        public List<IConnection> Connections { get; }

        /// <summary>
        /// Choosing a connection lists its stored instruments and data formats; an instrument of
        /// another connection is dropped.
        /// </summary>
        public IConnection SelectedConnection
        {
            get => _selectedConnection;
            set
            {
                _selectedConnection = value;
                _connectionInstruments = LoadInstruments(value);
                _dataSeriesFormats = (value as ConnectionBase)?.GetDataFormats() ?? new List<DataSeriesValue>();
                OnPropertyChanged();
                OnPropertyChanged(nameof(Types));
                OnPropertyChanged(nameof(Instruments));
                OnPropertyChanged(nameof(DataSeriesFormats));
                Instrument = Instrument != null && Instrument.ConnectionId == value?.Id ? Instrument : null;
            }
        }

        /// <summary>The instrument types among the connection's stored instruments.</summary>
        public List<string> Types => _connectionInstruments.Select(a => a.Type).Distinct().OrderBy(a => a).ToList();

        /// <summary>The connection's stored instruments of the selected type (all without one).</summary>
        public List<Instrument> Instruments => _connectionInstruments.Where(a => string.IsNullOrEmpty(SelectedType) || a.Type == SelectedType).ToList();

        public List<DataSeriesValue> DataSeriesFormats => _dataSeriesFormats;

        /// <summary>The bar types a series is built of.</summary>
        public List<DataSeriesType> DataSeriesTypes { get; } = new List<DataSeriesType>
        {
            DataSeriesType.Tick, DataSeriesType.Second, DataSeriesType.Minute, DataSeriesType.Hour,
            DataSeriesType.Day, DataSeriesType.Week, DataSeriesType.Month
        };

        public override string SelectedType
        {
            get => base.SelectedType;
            set
            {
                base.SelectedType = value;
                OnPropertyChanged();
                OnPropertyChanged(nameof(Instruments));
            }
        }

        /// <summary>
        /// An instrument stored for the selected connection is replaced by the listed copy, so the
        /// list shows it chosen.
        /// </summary>
        public override Instrument Instrument
        {
            get => base.Instrument;
            set
            {
                base.Instrument = _connectionInstruments.FirstOrDefault(a => a.Id == value?.Id) ?? value;
                OnPropertyChanged();
                OnPropertyChanged(nameof(DisplayName));
            }
        }

        public override DataSeriesType DataSeriesType
        {
            get => base.DataSeriesType;
            set
            {
                base.DataSeriesType = value;
                OnPropertyChanged();
                OnPropertyChanged(nameof(DisplayName));
            }
        }

        public override int DataSeriesValue
        {
            get => base.DataSeriesValue;
            set
            {
                base.DataSeriesValue = value;
                OnPropertyChanged();
                OnPropertyChanged(nameof(DisplayName));
            }
        }

        public string DisplayName => DataSeriesName;

        #endregion

        #region Methods

        private static List<Instrument> LoadInstruments(IConnection connection)
        {
            if (connection == null)
            {
                return new List<Instrument>();
            }

            Session.DbSemaphoreSlim.Wait();
            try
            {
                using var context = Session.Instance.DbContextFactory.GetContext();
                return context.Instruments.Where(a => a.ConnectionId == connection.Id).OrderBy(a => a.Symbol).ToList();
            }
            finally
            {
                Session.DbSemaphoreSlim.Release();
            }
        }

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion
    }
}
