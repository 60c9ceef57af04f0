namespace Xceed.Wpf.Toolkit.Chart
{
    /// <summary>
    /// The title of an axis.
    /// </summary>
    public class TitleLabel : BaseTitleLabel
    {
    }
}
