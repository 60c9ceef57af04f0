using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Data;
using System.Xml.Serialization;
using Quasania.Core.Classes;
using Quasania.Core.Controllers;
using Quasania.Core.DataProviders.Interfaces;
using Quasania.Core.ViewModels;
using Quasania.Model.Model;

namespace Quasania.Core.DataProviders.Common
{
    /// <summary>
    /// The instrument list of one connection: the provider's instruments (TVm wraps a TInst),
    /// filtered by the selected type and the search text, and converted into stored instruments.
    /// </summary>
    public abstract class BaseInstrumentManager<TVm, TInst> : ViewModelBase, IInstrumentManager
    {
        #region Fields

        /// <summary>The search box's placeholder; as search text it filters nothing.</summary>
        protected string _findHint = "Find instrument";

        protected string _selectedType;

        private string _instrument;
        private TVm _selectedInstrument;
        private ObservableCollection<string> _typesItems = new ObservableCollection<string>();
        private bool _isBusy;
        private bool _isAddEnable;
        private bool _isAddAllEnable;
        private int _maxCount;
        private string _message;
        private GridColumnCustomization _instrumentColumnCustomization;

        #endregion

        /// <summary>Raised after the search text or the type filtered the list again.</summary>
        public event EventHandler FilterChanged;

        /// <inheritdoc />
        public event InstrumentsAdded InstrumentsAdded;

        protected BaseInstrumentManager(ConnectionBase connection)
        {
            Connection = connection;
            Instruments = new ObservableCollection<TVm>();
            InstrumentsView = CollectionViewSource.GetDefaultView(Instruments);
            InstrumentsView.Filter = FilterInstrument;
            _instrument = _findHint;
            FillTypes();
            FetchCommand = new OperationCommand(_ => Run(FetchInstruments));
            AddCommand = new OperationCommand(_ => Run(() => AddInstruments(new[] { SelectedInstrument })));
            AddAllCommand = new OperationCommand(_ => Run(() => AddInstruments(InstrumentsView.Cast<TVm>().ToList())));
        }

        #region Properties

        public ConnectionBase Connection { get; }

        public ObservableCollection<TVm> Instruments { get; }

        /// <summary>The filtered view the list shows.</summary>
        public ICollectionView InstrumentsView { get; }

        /// <summary>The search text.</summary>
        public string Instrument
        {
            get => _instrument;
            set
            {
                _instrument = value;
                OnPropertyChanged();
                OnFilterChanged();
            }
        }

        public string SelectedType
        {
            get => _selectedType;
            set
            {
                _selectedType = value;
                OnPropertyChanged();
                OnFilterChanged();
            }
        }

        public TVm SelectedInstrument
        {
            get => _selectedInstrument;
            set { _selectedInstrument = value; OnPropertyChanged(); }
        }

        public ObservableCollection<string> TypesItems
        {
            get => _typesItems;
            set { _typesItems = value; OnPropertyChanged(); }
        }

        public bool IsBusy
        {
            get => _isBusy;
            set { _isBusy = value; OnPropertyChanged(); }
        }

        public bool IsAddEnable
        {
            get => _isAddEnable;
            set { _isAddEnable = value; OnPropertyChanged(); }
        }

        public bool IsAddAllEnable
        {
            get => _isAddAllEnable;
            set { _isAddAllEnable = value; OnPropertyChanged(); }
        }

        /// <summary>How many instruments the provider listed.</summary>
        public int MaxCount
        {
            get => _maxCount;
            set { _maxCount = value; OnPropertyChanged(); }
        }

        public string Message
        {
            get => _message;
            set { _message = value; OnPropertyChanged(); }
        }

        public GridColumnCustomization InstrumentColumnCustomization
        {
            get => _instrumentColumnCustomization;
            set { _instrumentColumnCustomization = value; OnPropertyChanged(); }
        }

        /// <summary>The view's Fetch: FetchInstruments.</summary>
        public OperationCommand FetchCommand { get; }

        /// <summary>The view's Add: stores the selected instrument.</summary>
        public OperationCommand AddCommand { get; }

        /// <summary>The view's Add all: stores the instruments the filter shows.</summary>
        public OperationCommand AddAllCommand { get; }

        #endregion

        #region Methods

        public abstract Task FetchInstruments();

        /// <summary>
        /// The stored instruments for provider instruments of a type; a manager that does not
        /// convert gives none.
        /// </summary>
        public virtual Task<List<Instrument>> ConvertToInstruments(List<object> insCollection, string type, List<string> symbolList = null)
        {
            return Task.FromResult(new List<Instrument>());
        }

        public abstract List<string> GetDefaultInstruments();

        public abstract string GetDefaultInstrument();

        public abstract string GetDefaultType();

        protected abstract void FillTypes();

        protected abstract bool FilterInstrument(object item);

        protected abstract Instrument ProviderInstrumentToInstrument(TVm providerInstrumentVm);

        /// <summary>
        /// Stores the provider instruments for the connection (those it lacks) and raises
        /// InstrumentsAdded with them.
        /// </summary>
        public async Task AddInstruments(IEnumerable<TVm> providerInstruments)
        {
            var instruments = providerInstruments.Where(a => a != null).Select(ProviderInstrumentToInstrument).ToList();
            var added = await Connection.AddInstruments(instruments);
            Message = added.Count + " instruments added";
            InstrumentsAdded?.Invoke(added);
        }

        /// <summary>Applies the search text and type again and raises FilterChanged.</summary>
        protected void OnFilterChanged()
        {
            InstrumentsView?.Refresh();
            FilterChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// The provider's own data of an instrument, kept in Instrument.ProviderData as XML, the form
        /// the clients read it back in.
        /// </summary>
        protected string Serialize(object providerData)
        {
            using var writer = new StringWriter();
            new XmlSerializer(providerData.GetType()).Serialize(writer, providerData);
            return writer.ToString();
        }

        /// <summary>A command's work; a failure goes to the log.</summary>
        private async void Run(Func<Task> action)
        {
            try
            {
                await action();
            }
            catch (Exception ex)
            {
                Message = ex.Message;
                LogController.Print(ex.Message);
            }
        }

        #endregion
    }
}
