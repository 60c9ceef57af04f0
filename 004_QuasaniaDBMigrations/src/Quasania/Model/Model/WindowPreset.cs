namespace Quasania.Model.Model
{
    /// <summary>
    /// The preset of a window of a workspace.
    /// </summary>
    public class WindowPreset
    {
        public int Id { get; set; }

        public string Data { get; set; }

        public string Guid { get; set; }

        public int Type { get; set; }

        public int WorkspaceWindowId { get; set; }
    }
}
