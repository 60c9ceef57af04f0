/*
 * Indicator preset: a string-keyed parameter dictionary plus a string Guid.
 */
using System.Collections.Generic;

namespace Quasania.Core.Interfaces
{
    public interface IIndicatorPreset
    {
        Dictionary<string, object> Parameters { get; set; }
        string Guid { get; set; }
    }
}
