namespace Quasania.Core.DataProviders.GateIo.Models
{
    /// <summary>A trading rule of an instrument; Gate's listings carry none.</summary>
    public class Filter
    {
    }
}
