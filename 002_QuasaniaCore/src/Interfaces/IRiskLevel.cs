using Quasania.Core.Enums;

namespace Quasania.Core.Interfaces
{
    /// <summary>
    /// A pain limit on one statistic: CalcStat stops the trade series at the trade that breaches
    /// PainValue, writes the value it saw to OSValue and sets IsFalse.
    /// </summary>
    public interface IRiskLevel
    {
        AnalyticalFeature Feature { get; }

        double PainValue { get; }

        double OSValue { get; set; }

        bool IsFalse { get; set; }
    }
}
