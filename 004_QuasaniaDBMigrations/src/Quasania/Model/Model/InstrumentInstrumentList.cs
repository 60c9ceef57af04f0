namespace Quasania.Model.Model
{
    /// <summary>
    /// Links an instrument to an instrument list.
    /// </summary>
    public class InstrumentInstrumentList
    {
        public int Id { get; set; }

        public int InstrumentId { get; set; }

        public int InstrumentListId { get; set; }

        public Instrument Instrument { get; set; }

        public InstrumentList InstrumentList { get; set; }
    }
}
