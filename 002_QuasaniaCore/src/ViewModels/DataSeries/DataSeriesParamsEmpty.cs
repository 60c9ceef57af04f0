using Quasania.Core.Interfaces;

namespace Quasania.Core.ViewModels.DataSeries
{
    /// <summary>
    /// Plain data series parameters, not bound to a view: what the providers build in code to
    /// request a series on their own.
    /// </summary>
    public class DataSeriesParamsEmpty : DataSeriesParams
    {
    }
}
