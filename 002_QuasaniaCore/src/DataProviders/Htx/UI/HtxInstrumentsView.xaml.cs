/*
 * Code-behind for a WPF user control that keeps a reference to its DataContext whenever that
 * context is set to an HtxInstrumentManager.
 */
using System.Windows;
using System.Windows.Controls;

namespace Quasania.Core.DataProviders.Htx.UI;

public partial class HtxInstrumentsView : UserControl
{
    private HtxInstrumentManager _viewModel;

    public HtxInstrumentsView()
    {
        this.InitializeComponent();
        this.DataContextChanged += this.HtxInstrumentsView_DataContextChanged; ;
    }

    private void HtxInstrumentsView_DataContextChanged(object sender,
        DependencyPropertyChangedEventArgs e)
    {
        // Any other new value, including null, leaves the previously stored manager in _viewModel.
        if (e.NewValue is HtxInstrumentManager viewModel)
        {
            this._viewModel = viewModel;
        }
    }
}
