using System.Collections.Generic;
using Quasania.Chart.Classes;

namespace Quasania.Chart.Controls
{
    /// <summary>
    /// A chart pane of its own below the price pane, holding the plots a script puts there.
    /// </summary>
    public class PaneControl
    {
        public string Name { get; set; }

        public List<Plot> Plots { get; } = new List<Plot>();
    }
}
