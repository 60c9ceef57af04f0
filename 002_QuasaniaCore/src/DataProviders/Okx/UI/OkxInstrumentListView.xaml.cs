/*
 * Code-behind for a user control that subscribes to the FilterChanged event of an
 * OkxInstrumentManager whenever one is set as its DataContext.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Quasania.Core.DataProviders.Okx.UI;

public partial class OkxInstrumentListView : UserControl
{
    public OkxInstrumentListView()
    {
        this.InitializeComponent();
        this.DataContextChanged += OnDataContextChanged;
    }

    private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
        // A DataContext of any other type, or null, is ignored.
        if (e.NewValue is OkxInstrumentManager instrumentManager)
        {
            instrumentManager.FilterChanged += OnFilterChange;
        }
    }

    private void OnFilterChange(object sender, EventArgs e)
    {
    }
}
