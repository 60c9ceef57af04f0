/*
 * Owns its windows through WorkspaceWindows, matched by WorkspaceWindow.WorkspaceId; the list
 * starts empty, so it is not null on a new object.
 */
namespace Quasania.Model.Model
{
    /// <summary>
    /// A saved layout of windows.
    /// </summary>
    public class Workspace
    {
        public int Id { get; set; }

        public DateTime Date { get; set; }

        public bool IsDefault { get; set; }

        public string Name { get; set; }

        public List<WorkspaceWindow> WorkspaceWindows { get; set; } = new List<WorkspaceWindow>();
    }
}
