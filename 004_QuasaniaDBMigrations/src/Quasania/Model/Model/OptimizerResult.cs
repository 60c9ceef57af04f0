/*
 * Records one optimizer run with no navigation properties; Guid, StrategyGuid and StrategyVersion
 * are plain strings, so EF Core builds no relationship from them.
 */
namespace Quasania.Model.Model
{
    /// <summary>
    /// A stored optimizer run of a strategy.
    /// </summary>
    public class OptimizerResult
    {
        public int Id { get; set; }

        public string DataSeriesType { get; set; }

        public int DataSeriesValue { get; set; }

        public DateTime DateCreated { get; set; }

        public string Guid { get; set; }

        public string Name { get; set; }

        public string StrategyGuid { get; set; }

        public string StrategyVersion { get; set; }

        public string Symbol { get; set; }
    }
}
