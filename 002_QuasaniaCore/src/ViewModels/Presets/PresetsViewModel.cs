using System;
using System.Collections.ObjectModel;
using System.Linq;
using Quasania.Core.Classes;
using Quasania.Core.Enums;
using Quasania.Core.Helpers;
using Quasania.Core.UI.Windows.Presets;
using Quasania.Model.Model;

namespace Quasania.Core.ViewModels.Presets
{
    /// <summary>
    /// The presets of one type in the settings database (Presets rows), for the presets window:
    /// Read picks one (GetData), Save stores the current values (as JSON) under a new name once the
    /// window has accepted it, Edit renames or deletes.
    /// </summary>
    public class PresetsViewModel : ViewModelBase
    {
        #region Fields

        private readonly object _data;
        private Preset _selectedPreset;
        private string _name;

        #endregion

        #region Constructor

        /// <summary>
        /// data is what Save stores; the other modes need none.
        /// </summary>
        public PresetsViewModel(PresetType presetType, PresetFormModeEnum presetFormMode, object data = null)
        {
            PresetType = presetType;
            PresetFormMode = presetFormMode;
            _data = data;
            RenameCommand = new OperationCommand(_ => EditName());
            DeleteCommand = new OperationCommand(_ => Delete());

            Session.DbSemaphoreSlim.Wait();
            try
            {
                using var context = Session.Instance.DbContextFactory.GetContext();
                Presets = new ObservableCollection<Preset>(context.Presets.Where(a => a.Type == (int)presetType).OrderBy(a => a.Name).ToList());
            }
            finally
            {
                Session.DbSemaphoreSlim.Release();
            }
        }

        #endregion

        #region Properties

        public PresetType PresetType { get; }

        public PresetFormModeEnum PresetFormMode { get; }

        public ObservableCollection<Preset> Presets { get; }

        /// <summary>
        /// In Edit mode choosing a preset puts its name up for renaming.
        /// </summary>
        public Preset SelectedPreset
        {
            get => _selectedPreset;
            set
            {
                _selectedPreset = value;
                OnPropertyChanged();
                if (PresetFormMode == PresetFormModeEnum.Edit)
                {
                    Name = value?.Name;
                }
            }
        }

        /// <summary>
        /// The name a new preset is saved under, or the new name of the selected one.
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

        public OperationCommand RenameCommand { get; }

        public OperationCommand DeleteCommand { get; }

        #endregion

        #region Methods

        /// <summary>
        /// A name is accepted when it is not empty and no other preset of the type has it.
        /// </summary>
        public bool CheckName()
        {
            var name = Name?.Trim();
            return !string.IsNullOrEmpty(name)
                && !Presets.Any(a => a.Name == name && (PresetFormMode != PresetFormModeEnum.Edit || a != SelectedPreset));
        }

        /// <summary>
        /// Stores the current values under Name; false, and nothing stored, when CheckName refuses
        /// the name.
        /// </summary>
        public bool Save()
        {
            if (!CheckName())
            {
                return false;
            }

            var preset = new Preset { Name = Name.Trim(), Type = (int)PresetType, Guid = Guid.NewGuid().ToString(), Data = JsonHelper.ToJson(_data) };
            Write(context => context.Presets.Add(preset));
            Presets.Add(preset);
            SelectedPreset = preset;
            return true;
        }

        /// <summary>
        /// The values stored in the selected preset; default when none is selected.
        /// </summary>
        public T GetData<T>()
        {
            return SelectedPreset?.Data == null ? default : JsonHelper.ToObject<T>(SelectedPreset.Data);
        }

        /// <summary>
        /// Gives the selected preset the name in Name; false when none is selected or CheckName
        /// refuses the name.
        /// </summary>
        public bool Rename()
        {
            var preset = SelectedPreset;
            if (preset == null || !CheckName())
            {
                return false;
            }

            preset.Name = Name.Trim();
            Write(context => context.Presets.Update(preset));
            // Replacing the item shows the new name in the list.
            Presets[Presets.IndexOf(preset)] = preset;
            SelectedPreset = preset;
            return true;
        }

        public void Delete()
        {
            var preset = SelectedPreset;
            if (preset == null)
            {
                return;
            }

            Write(context => context.Presets.Remove(preset));
            Presets.Remove(preset);
            SelectedPreset = null;
        }

        /// <summary>
        /// The name window edits Name; OK renames the selected preset.
        /// </summary>
        private void EditName()
        {
            if (SelectedPreset != null && new PresetNameWindow(this).ShowDialog() == true && !Rename())
            {
                Name = SelectedPreset?.Name;
            }
        }

        private static void Write(Action<Quasania.DB.DAL.QuasaniaContext> change)
        {
            Session.DbSemaphoreSlim.Wait();
            try
            {
                using var context = Session.Instance.DbContextFactory.GetContext();
                change(context);
                context.SaveChanges();
            }
            finally
            {
                Session.DbSemaphoreSlim.Release();
            }
        }

        #endregion
    }
}
