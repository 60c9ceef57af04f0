namespace Quasania.Model.Model
{
    /// <summary>
    /// A window of a workspace with its place and size.
    /// </summary>
    public class WorkspaceWindow
    {
        public int Id { get; set; }

        public double Height { get; set; }

        public string Name { get; set; }

        public int Type { get; set; }

        public double Width { get; set; }

        public int WorkspaceId { get; set; }

        public double X { get; set; }

        public double Y { get; set; }

        public List<WindowPreset> WindowPresets { get; set; } = new List<WindowPreset>();
    }
}
