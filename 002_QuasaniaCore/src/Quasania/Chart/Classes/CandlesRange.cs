namespace Quasania.Chart.Classes
{
    /// <summary>
    /// The bars shown on a chart, as 0-based bar indices, both ends included.
    /// </summary>
    public class CandlesRange
    {
        public int StartIndex { get; set; }

        public int EndIndex { get; set; }
    }
}
