using System.Windows;
using System.Windows.Controls;

// ReSharper disable RedundantNameQualifier

namespace Quasania.Core.DataProviders.DxFeed.UI;

/// <summary>
///     Логика взаимодействия для InstrumentManager.xaml
/// </summary>
public partial class DxFeedInstrumentsView : UserControl
{
    private DxFeedInstrumentManager? _viewModel;

    /// <summary>
    ///     Конструктор
    /// </summary>
    public DxFeedInstrumentsView()
    {
        // Выполнение инициализации
        InitializeComponent();

        // Subscribes before any DataContext is set, so the first assignment, including one
        // inherited from a parent, is caught.
        DataContextChanged += SelectorJournalControl_DataContextChanged;
    }

    private void SelectorJournalControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
        //выполнение в случае если в контексте находятся данные
        if (e.NewValue is DxFeedInstrumentManager viewModel)
            _viewModel = viewModel;
    }
}
