/*
 * Keeps the control subscribed to FilterChanged on whichever InstrumentsViewModel is its current
 * DataContext. It detaches from the old view model before attaching to the new one, so a replaced
 * view model no longer calls into this control.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Quasania.Core.ViewModels.Instruments;

// ReSharper disable PossibleUnintendedReferenceComparison

namespace Quasania.Core.DataProviders.DxFeed.UI;

/// <summary>
///     Логика взаимодействия для InstrumentList.xaml
/// </summary>
public partial class InstrumentListView : UserControl
{
    /// <summary>
    ///     Конструктор
    /// </summary>
    public InstrumentListView()
    {
        InitializeComponent();

        // Subscribing in the constructor also catches a DataContext that is assigned or inherited
        // after the control is created.
        DataContextChanged += InstrumentListView_DataContextChanged;
    }

    private void InstrumentListView_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
        //при изменении фильтра на вьюмодели инструментов
        if (e.OldValue is InstrumentsViewModel railViewModelOld)
            railViewModelOld.FilterChanged -= RailViewModelOnFilterChanged;

        if (e.NewValue is InstrumentsViewModel railViewModel)
            railViewModel.FilterChanged += RailViewModelOnFilterChanged;
    }

    private void RailViewModelOnFilterChanged(object? sender, EventArgs e)
    {
    }
}
