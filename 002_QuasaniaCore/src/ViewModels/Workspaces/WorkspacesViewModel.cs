using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using Quasania.Core.Classes;
using Quasania.Model.Model;

namespace Quasania.Core.ViewModels.Workspaces
{
    /// <summary>
    /// The saved workspaces (Workspaces rows, each with its WorkspaceWindows and their
    /// WindowPresets): Save stores the windows under Name, replacing a workspace of that name;
    /// Load reads one back and makes its name the current one.
    /// </summary>
    public class WorkspacesViewModel : ViewModelBase
    {
        #region Fields

        private string _name;

        #endregion

        #region Properties

        /// <summary>
        /// The name of the current workspace, the one last saved or loaded.
        /// </summary>
        public string Name
        {
            get => _name;
            set
            {
                _name = value;
                OnPropertyChanged();
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// The saved workspaces by name, without their windows.
        /// </summary>
        public List<Workspace> GetWorkspaces()
        {
            return WithContext(context => context.Workspaces.AsNoTracking().OrderBy(a => a.Name).ToList());
        }

        /// <summary>
        /// Stores the windows under Name (trimmed); false, and nothing stored, when Name is empty.
        /// </summary>
        public bool Save(IEnumerable<WorkspaceWindow> windows)
        {
            var name = Name?.Trim();
            if (string.IsNullOrEmpty(name))
            {
                return false;
            }

            WithContext(context =>
            {
                context.Workspaces.RemoveRange(context.Workspaces.Include(a => a.WorkspaceWindows).ThenInclude(a => a.WindowPresets).Where(a => a.Name == name));
                context.Workspaces.Add(new Workspace { Name = name, Date = DateTime.Now, WorkspaceWindows = windows.ToList() });
                return context.SaveChanges();
            });
            Name = name;
            return true;
        }

        /// <summary>
        /// The workspace with its windows and their presets; null when it is no longer stored.
        /// </summary>
        public Workspace Load(int id)
        {
            var workspace = WithContext(context => context.Workspaces.AsNoTracking()
                .Include(a => a.WorkspaceWindows).ThenInclude(a => a.WindowPresets)
                .FirstOrDefault(a => a.Id == id));
            if (workspace != null)
            {
                Name = workspace.Name;
            }
            return workspace;
        }

        private static T WithContext<T>(Func<Quasania.DB.DAL.QuasaniaContext, T> query)
        {
            Session.DbSemaphoreSlim.Wait();
            try
            {
                using var context = Session.Instance.DbContextFactory.GetContext();
                return query(context);
            }
            finally
            {
                Session.DbSemaphoreSlim.Release();
            }
        }

        #endregion
    }
}
