using System.Windows.Controls;

namespace Quasania.Core.DataProviders.DxFeed.UI;

/// <summary>
///     Представление списка инструментов
/// </summary>
public partial class DxFeedInstrumentListView : UserControl
{
    /// <summary>
    ///     Конструктор
    /// </summary>
    public DxFeedInstrumentListView()
    {
        // Loads the XAML; named elements are null until this returns.
        InitializeComponent();
    }
}
