using System.Windows.Controls;

namespace Quasania.Core.CustomProperties.Controls
{
    /// <summary>
    /// The fields of a data series (DataContext: DataSeriesParamsViewModel): connection, instrument
    /// type, instrument, bar type and size, data format. The layout is all in the XAML.
    /// </summary>
    public partial class DataSeriesControl : UserControl
    {
        public DataSeriesControl()
        {
            InitializeComponent();
        }
    }
}
