/*
 * Code-behind for a WPF user control that, each time its DataContext becomes an
 * HtxInstrumentManager, subscribes to that manager's FilterChanged event.
 */
using System.Windows;
using System.Windows.Controls;

namespace Quasania.Core.DataProviders.Htx.UI;

public partial class HtxInstrumentListView : UserControl
{
    public HtxInstrumentListView()
    {
        this.InitializeComponent();
        // The handler is attached after InitializeComponent, so a DataContext assigned before this
        // line is not seen by it.
        this.DataContextChanged += this.HtxInstrumentListView_DataContextChanged_1;
    }

    private void HtxInstrumentListView_DataContextChanged_1(object sender, DependencyPropertyChangedEventArgs e)
    {
        if (e.NewValue is HtxInstrumentManager viewModel)
        {
            viewModel.FilterChanged += this.ViewModel_FilterChanged;
        }
    }

    private void ViewModel_FilterChanged(object? sender, EventArgs e)
    {
    }
}
