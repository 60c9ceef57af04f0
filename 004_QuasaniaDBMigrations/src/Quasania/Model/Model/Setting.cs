namespace Quasania.Model.Model
{
    /// <summary>
    /// A setting stored as data under a code.
    /// </summary>
    public class Setting
    {
        public int Id { get; set; }

        public string Code { get; set; }

        public string Data { get; set; }
    }
}
