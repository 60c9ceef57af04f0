/*
 * Links two Instruments by their Ids; both foreign keys are non-nullable ints, so both instruments
 * are required.
 */
namespace Quasania.Model.Model
{
    /// <summary>
    /// Pairs two instruments.
    /// </summary>
    public class InstrumentMap
    {
        public int Id { get; set; }

        public int FirstInstrumentId { get; set; }

        public int SecondInstrumentId { get; set; }

        public Instrument FirstInstrument { get; set; }

        public Instrument SecondInstrument { get; set; }
    }
}
