/*
 * Code-behind for a user control that keeps a reference to the OkxInstrumentManager it receives as
 * its DataContext.
 */
using System.Windows;
using System.Windows.Controls;
using Quasania.Core.DataProviders.Okx.Models;

namespace Quasania.Core.DataProviders.Okx.UI;

public partial class OkxInstrumentsView : UserControl
{
    private OkxInstrumentManager _instrumentManager;

    public OkxInstrumentsView()
    {
        this.InitializeComponent();
        this.DataContextChanged += OnDataContextChanged;
    }

    private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
        // Any other DataContext value, including null, leaves the previously stored manager in
        // place.
        if (e.NewValue is OkxInstrumentManager instrumentManager)
        {
            _instrumentManager = instrumentManager;
        }
    }

}
