/*
 * Delegate for handlers that receive a List<Instrument> of added instruments.
 */
using System.Collections.Generic;
using Quasania.Model.Model;

namespace Quasania.Core.DataProviders.Interfaces
{
    public delegate void InstrumentsAdded(List<Instrument> instruments);
}
