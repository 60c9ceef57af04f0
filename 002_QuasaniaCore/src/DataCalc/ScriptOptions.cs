namespace Quasania.Core.DataCalc
{
    /// <summary>
    /// How an indicator made by a script is shown: its plots, and its own panes. Null where an
    /// indicator is made means both are shown.
    /// </summary>
    public class ScriptOptions
    {
        public bool ShowPlots { get; set; } = true;

        public bool ShowPanes { get; set; } = true;
    }
}
