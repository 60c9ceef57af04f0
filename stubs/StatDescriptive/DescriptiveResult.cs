// Stand-in for the StatDescriptive library (not served by any registry here), written from its
// caller CalcStat. Not copied from the library.
namespace StatDescriptive
{
    public class DescriptiveResult
    {
        public double StdDev { get; set; }
    }
}
