using System.Windows.Media;

namespace Quasania.Core.DataCalc
{
    /// <summary>
    /// A drawing a script put on the chart, kept under its tag. Bars are absolute indices.
    /// </summary>
    public abstract class DrawObject
    {
        public string Tag { get; set; }

        public Brush Brush { get; set; }
    }
}
