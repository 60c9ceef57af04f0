namespace Quasania.Model.Model
{
    /// <summary>
    /// A named preset of a given type, stored as data.
    /// </summary>
    public class Preset
    {
        public int Id { get; set; }

        public string Data { get; set; }

        public string Guid { get; set; }

        public string Name { get; set; }

        public int Type { get; set; }
    }
}
