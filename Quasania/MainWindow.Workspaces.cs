/*
 * Saves and restores window layouts for the main window. SaveWorkspace asks for a name, records
 * the main window's bounds and then each owned PlaybackWindow's bounds together with the playback
 * file list as JSON, and stores them through WorkspacesViewModel. LoadWorkspace_Click loads a
 * stored workspace by Id, puts the main window back at its recorded bounds and reopens playback
 * from the stored files. GetPlace and SetPlace convert between a Window and a WorkspaceWindow
 * record. Closing the window can offer to save first, depending on AskSaveWorkspaceOnExit.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Quasania.Core.Classes;
using Quasania.Core.Controllers;
using Quasania.Core.Enums;
using Quasania.Core.Helpers;
using Quasania.Core.UI.Windows;
using Quasania.Core.UI.Windows.Presets;
using Quasania.Core.ViewModels.Workspaces;
using Quasania.Model.Model;

namespace Quasania
{
    public partial class MainWindow
    {
        #region Workspaces

        /// <summary>
        /// The saved workspaces: the place and size of the main window and of the playback window
        /// (with the files it replays).
        /// </summary>
        public WorkspacesViewModel Workspaces { get; } = new WorkspacesViewModel();

        private void FileMenu_SubmenuOpened(object sender, RoutedEventArgs e)
        {
            // SubmenuOpened bubbles up from nested submenus as well. Only the File menu's own
            // opening refreshes the list.
            if (e.OriginalSource == sender)
            {
                var workspaces = Workspaces.GetWorkspaces();
                loadWorkspaceMenu.ItemsSource = workspaces;
                // With no saved workspaces the load menu is disabled rather than shown empty.
                loadWorkspaceMenu.IsEnabled = workspaces.Count > 0;
            }
        }

        private void SaveWorkspace_Click(object sender, RoutedEventArgs e)
        {
            SaveWorkspace();
        }

        /// <summary>
        /// Asks the workspace's name (the current one first) and stores the windows under it.
        /// </summary>
        private void SaveWorkspace()
        {
            // Nothing is saved unless the name dialog ends with true.
            if (new PresetNameWindow(Workspaces) { Owner = this, Title = "Workspace name" }.ShowDialog() != true)
            {
                return;
            }
            // The main window is always recorded first.
            var windows = new List<WorkspaceWindow> { GetPlace(this, WindowType.Main) };
            foreach (var playbackWindow in OwnedWindows.OfType<PlaybackWindow>())
            {
                var window = GetPlace(playbackWindow, WindowType.Playback);
                // Each playback window record takes its file list from the one shared
                // Session.Instance.Playback.
                window.WindowPresets.Add(new WindowPreset { Type = (int)PresetType.Playback, Data = JsonHelper.ToJson(Session.Instance.Playback.Files) });
                windows.Add(window);
            }
            try
            {
                // When Save returns false, the log reports that a name is missing.
                LogController.Print(Workspaces.Save(windows) ? "Workspace saved: " + Workspaces.Name + "." : "The workspace needs a name.");
            }
            catch (Exception ex)
            {
                LogController.Print("The workspace could not be saved: " + ex.Message);
            }
        }

        /// <summary>
        /// Opens the chosen workspace's windows again at their places, showing WorkspaceLoadWindow
        /// meanwhile.
        /// </summary>
        private async void LoadWorkspace_Click(object sender, RoutedEventArgs e)
        {
            // The clicked item's DataContext is one of the Workspace objects set as ItemsSource
            // when the menu opened.
            if ((e.OriginalSource as MenuItem)?.DataContext is not Workspace chosen)
            {
                return;
            }
            var loading = new WorkspaceLoadWindow("Loading the workspace " + chosen.Name + "...") { Owner = this };
            // Opened with Show so that the awaits below can proceed while it is visible.
            loading.Show();
            try
            {
                var workspace = Workspaces.Load(chosen.Id);
                // A null result from Load means an empty list, so nothing is moved or opened.
                foreach (var window in workspace?.WorkspaceWindows ?? new List<WorkspaceWindow>())
                {
                    if (window.Type == (int)WindowType.Main)
                    {
                        SetPlace(this, window);
                    }
                    else if (window.Type == (int)WindowType.Playback)
                    {
                        // Playback windows are opened one at a time, each after the previous
                        // connection finishes.
                        await OpenPlayback(window);
                    }
                }
                LogController.Print("Workspace loaded: " + chosen.Name + ".");
            }
            catch (Exception ex)
            {
                LogController.Print("The workspace could not be loaded: " + ex.Message);
            }
            finally
            {
                // The loading window closes on failure as well.
                loading.Close();
            }
        }

        private async Task OpenPlayback(WorkspaceWindow window)
        {
            // Without a playback preset the data falls back to "[]", which gives an empty file
            // list.
            var files = JsonHelper.ToObject<List<string>>(window.WindowPresets.FirstOrDefault(a => a.Type == (int)PresetType.Playback)?.Data ?? "[]");
            // ToList takes a snapshot, because closing a window changes OwnedWindows during the
            // loop.
            foreach (var open in OwnedWindows.OfType<PlaybackWindow>().ToList())
            {
                open.Close();
            }
            var playback = Session.Instance.Playback;
            playback.Load(files);
            await playback.Connect();
            var playbackWindow = new PlaybackWindow(playback) { Owner = this };
            // The place is set before Show, so the window opens at its stored bounds.
            SetPlace(playbackWindow, window);
            playbackWindow.Show();
        }

        /// <summary>
        /// On exit, when AskSaveWorkspaceOnExit is on, asks to save the workspace; "Don't show
        /// again" turns the option off.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);
            // base.OnClosing raises Closing. When a handler has already cancelled the close, or
            // the option is off, there is no prompt.
            if (e.Cancel || !SystemOptions.Instance.AskSaveWorkspaceOnExit)
            {
                return;
            }
            var save = ConfirmationWindow.Show("Save the workspace?", out bool dontShowAgain, "Quasania", "Save", "Don't save");
            if (dontShowAgain)
            {
                // Saved straight away, so the prompt stays off on later runs.
                SystemOptions.Instance.AskSaveWorkspaceOnExit = false;
                SystemOptions.Instance.Save();
            }
            if (save)
            {
                SaveWorkspace();
            }
        }

        private static WorkspaceWindow GetPlace(Window window, WindowType type)
        {
            // A maximized or minimized window reports RestoreBounds, its normal-state bounds, so
            // reopening gives a normal window at that size.
            var bounds = window.WindowState == WindowState.Normal ? new Rect(window.Left, window.Top, window.ActualWidth, window.ActualHeight) : window.RestoreBounds;
            return new WorkspaceWindow { Type = (int)type, Name = window.GetType().Name, X = bounds.X, Y = bounds.Y, Width = bounds.Width, Height = bounds.Height };
        }

        private static void SetPlace(Window window, WorkspaceWindow place)
        {
            // Manual placement stops the startup-location setting from overriding the Left and Top
            // set below.
            window.WindowStartupLocation = WindowStartupLocation.Manual;
            // The window is set to Normal first, so the size applies to the restored window and
            // not to a maximized one.
            window.WindowState = WindowState.Normal;
            window.Left = place.X;
            window.Top = place.Y;
            window.Width = place.Width;
            window.Height = place.Height;
        }

        #endregion
    }
}
