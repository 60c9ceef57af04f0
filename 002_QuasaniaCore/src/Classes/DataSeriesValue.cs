using Quasania.Core.Enums;

namespace Quasania.Core.Classes
{
    /// <summary>
    /// One choice of a data format list: a numeric code within a kind (price, date, side...) and
    /// its display name.
    /// </summary>
    public class DataSeriesValue
    {
        public int Value { get; set; }
        public DataSeriesType Type { get; set; }
        public string Name { get; set; }

        public override string ToString()
        {
            return Name;
        }
    }
}
