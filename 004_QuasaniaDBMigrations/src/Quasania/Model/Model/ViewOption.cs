namespace Quasania.Model.Model
{
    /// <summary>
    /// A view option (grid layout, ...) stored as data under a code.
    /// </summary>
    public class ViewOption
    {
        public int Id { get; set; }

        public string Code { get; set; }

        public string Data { get; set; }
    }
}
