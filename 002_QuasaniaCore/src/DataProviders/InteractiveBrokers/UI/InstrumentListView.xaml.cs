/*
 * WPF user control that follows its DataContext: when that becomes an InstrumentsViewModel, the
 * view subscribes to its FilterChanged event and unsubscribes from the previous model.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Quasania.Core.ViewModels.Instruments;

namespace Quasania.Core.DataProviders.InteractiveBrokers.UI
{
    public partial class InstrumentListView : UserControl
    {
        public InstrumentListView()
        {
            InitializeComponent();

            // DataContext can be set or replaced after construction, so subscriptions are moved on
            // each change instead of once here.
            this.DataContextChanged += (sender, e) =>
            {
                if (e.OldValue is InstrumentsViewModel oldViewModel)
                {
                    oldViewModel.FilterChanged -= ViewModel_OnFilterChanged;
                }

                if (e.NewValue is InstrumentsViewModel newViewModel)
                {
                    newViewModel.FilterChanged += ViewModel_OnFilterChanged;
                }
            };
        }

        private void ViewModel_OnFilterChanged(object sender, EventArgs e)
        {
        }
    }
}
