// Stand-in for the StatDescriptive library (not served by any registry here), written from its
// caller CalcStat: new Descriptive(double[]), Analyze(), Result.StdDev. Not copied from the library.
namespace StatDescriptive
{
    public class Descriptive
    {
        private readonly double[] _data;

        public Descriptive(double[] data)
        {
            _data = data;
            Result = new DescriptiveResult();
        }

        public DescriptiveResult Result { get; }

        /// <summary>
        /// Computes the statistics into Result. StdDev is the sample standard deviation (divides
        /// by n - 1); with fewer than two values it is 0.
        /// </summary>
        public void Analyze()
        {
            int count = _data.Length;
            if (count < 2)
            {
                Result.StdDev = 0;
                return;
            }

            double mean = _data.Sum() / count;
            double sumOfSquares = _data.Sum(x => (x - mean) * (x - mean));
            Result.StdDev = Math.Sqrt(sumOfSquares / (count - 1));
        }
    }
}
