/*
 * WPF code-behind that subscribes to FilterChanged on any KucoinInstrumentManager assigned as its
 * DataContext.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Quasania.Core.DataProviders.Common.Models;

namespace Quasania.Core.DataProviders.Kucoin.UI
{

    public partial class KucoinInstrumentListView : UserControl
    {
        public KucoinInstrumentListView()
        {

            InitializeComponent();
            DataContextChanged += KucoinInstrumentsView_DataContextChanged;
        }

        private void KucoinInstrumentsView_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue is KucoinInstrumentManager instrumentManager)
            {
                // Each DataContext change to a manager adds another subscription, and nothing here
                // unsubscribes, so assigning the same manager twice attaches the handler twice.
                instrumentManager.FilterChanged += InstrumentManager_FilterChanged; 
            }
        }

        private void InstrumentManager_FilterChanged(object sender, EventArgs e)
        {
        }
    }
}
