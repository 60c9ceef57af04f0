/*
 * Holds the time-in-force choices for orders on one instrument and raises PropertyChanged when the
 * selected value or its enabled flag actually change. Init must run first: it stores the
 * instrument, looks up the connection through Session by the instrument's ConnectionId, and sets
 * the defaults. BeginEdit takes a snapshot, and CancelEdit restores the selected value from it.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Quasania.Core.Classes;
using Quasania.Core.DataProviders.Common.Enums;
using Quasania.Core.DataProviders.Common.Interfaces;
using Quasania.Core.DataProviders.Interfaces;

namespace Quasania.Core.DataProviders.InteractiveBrokers
{
    public class IBTradingOptions : ITradingOptions, INotifyPropertyChanged, IEditableObject
    {
        /// <summary>
        /// Starts with Day and GoodTillCancel; the setter swaps the whole list and raises no
        /// PropertyChanged.
        /// </summary>
        private List<TimeInForce> _timeInForces = new()
        {
            TimeInForce.Day, TimeInForce.GoodTillCancel
        };

        public List<TimeInForce> TimeInForces
        {
            get => _timeInForces;
            set => _timeInForces = value;
        }

        private TimeInForce _timeInForce;

        public TimeInForce TimeInForce
        {
            get => _timeInForce;
            set
            {
                // Assigning the current value again raises no event.
                if (value != _timeInForce)
                {
                    _timeInForce = value;
                    OnPropertyChanged(nameof(TimeInForce));
                }
            }
        }

        private bool _timeInForceEnabled;

        public bool TimeInForceEnabled
        {
            get => _timeInForceEnabled;
            set
            {
                if (value != _timeInForceEnabled)
                {
                    _timeInForceEnabled = value;
                    OnPropertyChanged(nameof(TimeInForceEnabled));
                }
            }
        }

        public IConnection Connection { get; set; }

        private Model.Model.Instrument _instrument;

        private object _temp;

        public async Task Init(Model.Model.Instrument instrument)
        {
            _instrument = instrument;

            Connection = Session.Instance.GetConnection(instrument.ConnectionId);
            TimeInForceEnabled = true;
            TimeInForce = TimeInForce.Day;
        }

        public async void BeginEdit()
        {
            // MemberwiseClone is a shallow copy, so the snapshot shares the same TimeInForces list
            // but keeps its own copies of the value fields.
            _temp = MemberwiseClone();
        }

        public void EndEdit() { }

        public void CancelEdit()
        {
            // BeginEdit must have run, since the snapshot is cast here; only TimeInForce is rolled
            // back, and TimeInForceEnabled keeps any edited value.
            TimeInForce = ((IBTradingOptions)_temp).TimeInForce;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
