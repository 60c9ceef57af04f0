namespace Quasania.Model.Model
{
    /// <summary>
    /// A system option (preference) with its value in the column its value type uses.
    /// </summary>
    public class SystemOption
    {
        public int Id { get; set; }

        public string Category { get; set; }

        public string Code { get; set; }

        public string Group { get; set; }

        public string Name { get; set; }

        public string Value { get; set; }

        public bool ValueBool { get; set; }

        public DateTime ValueDate { get; set; }

        public double ValueDouble { get; set; }

        public int ValueInt { get; set; }

        public string ValueType { get; set; }
    }
}
