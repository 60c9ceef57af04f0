/*
 * Calculation period kinds: in-sample, out-of-sample or simulation, with InSample as 0.
 */
namespace Quasania.Core.Enums
{
    public enum DataCalcPeriodType
    {
        InSample,
        OutSample,
        Simulation
    }
}
