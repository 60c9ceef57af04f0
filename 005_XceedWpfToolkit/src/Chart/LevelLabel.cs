namespace Xceed.Wpf.Toolkit.Chart
{
    /// <summary>
    /// A tick label of an axis; Level is the row it was put on so that labels do not overlap.
    /// </summary>
    public class LevelLabel : BaseTitleLabel
    {
        public int Level { get; set; }
    }
}
