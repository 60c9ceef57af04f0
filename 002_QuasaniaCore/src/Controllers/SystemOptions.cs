using System;
using System.Collections.Generic;
using System.Linq;
using Quasania.Core.Classes;
using Quasania.Core.Classes.HotKeys;
using Quasania.Model.Model;
using TimeZoneConverter;

namespace Quasania.Core.Controllers
{
    /// <summary>
    /// The program's options: the SystemOptions rows of the settings database, read by their Codes,
    /// and the saved column layouts (ViewOptions rows). Load reads them; Save writes the changed
    /// values back.
    /// </summary>
    public class SystemOptions
    {
        #region Codes

        private const string PathToProjectCode = "CstPrjPath";
        private const string PathToProjectDllCode = "CstPrjDllPath";
        private const string CompileDebugCode = "CompileDebug";
        private const string TimeZoneCode = "TimeZone";
        private const string LanguageCode = "Language";
        private const string LogInFileCode = "LogInFile";
        private const string EmailHostCode = "EmailHost";
        private const string EmailPortCode = "EmailPort";
        private const string EmailUsernameCode = "EmailUsername";
        private const string EmailPasswordCode = "EmailPassword";
        private const string AskSaveWorkspaceOnExitCode = "AskSaveWorkspaceOnExit";
        private const string HotKeysGroup = "HotKeys";
        private const string DisplayGroup = "Display";

        #endregion

        #region Fields

        private static SystemOptions _instance;

        private readonly Dictionary<string, SystemOption> _options = new Dictionary<string, SystemOption>();

        private Dictionary<string, HotkeyCategory> _hotkeyCategories;

        #endregion

        #region Properties

        public static SystemOptions Instance => _instance ??= new SystemOptions();

        /// <summary>
        /// Column layouts by view code; a code without a saved layout gets an empty one.
        /// </summary>
        public ViewOptions ViewOptions { get; } = new ViewOptions();

        /// <summary>
        /// The hotkeys of the HotKeys group, built on first use; a Code "Category;Section;Name"
        /// places a value in the tree.
        /// </summary>
        public Dictionary<string, HotkeyCategory> HotkeyCategories => _hotkeyCategories ??= BuildHotKeys();

        public string PathToProject
        {
            get => GetString(PathToProjectCode);
            set => SetString(PathToProjectCode, value);
        }

        /// <summary>
        /// Where the compiled custom project is written; empty means bin/Quasania.Custom.dll in the
        /// project folder.
        /// </summary>
        public string PathToProjectDll
        {
            get => GetString(PathToProjectDllCode);
            set => SetString(PathToProjectDllCode, value);
        }

        public bool CompileDebug
        {
            get => GetBool(CompileDebugCode);
            set => SetBool(CompileDebugCode, value);
        }

        /// <summary>
        /// The display time zone: the stored Windows or IANA id, or the machine's zone when none is
        /// stored or the id is unknown.
        /// </summary>
        public TimeZoneInfo TimeZone
        {
            get
            {
                var id = GetString(TimeZoneCode);
                if (!string.IsNullOrEmpty(id) && TZConvert.TryGetTimeZoneInfo(id, out var zone))
                {
                    return zone;
                }
                return TimeZoneInfo.Local;
            }
            set => SetString(TimeZoneCode, value?.Id);
        }

        public string Language
        {
            get => GetString(LanguageCode);
            set => SetString(LanguageCode, value);
        }

        public bool LogInFile
        {
            get => GetBool(LogInFileCode);
            set => SetBool(LogInFileCode, value);
        }

        public string EmailHost
        {
            get => GetString(EmailHostCode);
            set => SetString(EmailHostCode, value);
        }

        public int EmailPort
        {
            get => _options.TryGetValue(EmailPortCode, out var option) ? option.ValueInt : 0;
            set => GetOrAdd(EmailPortCode, "int").ValueInt = value;
        }

        public string EmailUsername
        {
            get => GetString(EmailUsernameCode);
            set => SetString(EmailUsernameCode, value);
        }

        public string EmailPassword
        {
            get => GetString(EmailPasswordCode);
            set => SetString(EmailPasswordCode, value);
        }

        /// <summary>
        /// Whether closing the main window asks to save the workspace.
        /// </summary>
        public bool AskSaveWorkspaceOnExit
        {
            get => GetBool(AskSaveWorkspaceOnExitCode);
            set => SetBool(AskSaveWorkspaceOnExitCode, value);
        }

        /// <summary>
        /// The colour rows of the Display group, the options a theme applies.
        /// </summary>
        public List<SystemOption> DisplayOptions => _options.Values.Where(o => o.Group == DisplayGroup).ToList();

        #endregion

        #region Constructor

        protected SystemOptions()
        {
        }

        #endregion

        #region Methods

        /// <summary>
        /// Reads every option row and layout from the settings database, replacing what was held.
        /// </summary>
        public void Load()
        {
            using (var context = Session.Instance.DbContextFactory.GetContext())
            {
                _options.Clear();
                foreach (var option in context.SystemOptions.ToList())
                {
                    if (option.Code != null)
                    {
                        _options[option.Code] = option;
                    }
                }
                ViewOptions.Load(context.ViewOptions.ToList());
            }
            _hotkeyCategories = null;
        }

        /// <summary>
        /// Writes the held option values (hotkeys included) back to their rows; a row missing from
        /// the database is added.
        /// </summary>
        public void Save()
        {
            foreach (var category in _hotkeyCategories?.Values ?? Enumerable.Empty<HotkeyCategory>())
            {
                foreach (var section in category.HotkeySections.Values)
                {
                    foreach (var value in section.HotkeyValues.Values)
                    {
                        SetString(value.Code, value.Value);
                    }
                }
            }

            using (var context = Session.Instance.DbContextFactory.GetContext())
            {
                var stored = context.SystemOptions.ToList().Where(o => o.Code != null).ToDictionary(o => o.Code);
                foreach (var option in _options.Values)
                {
                    if (stored.TryGetValue(option.Code, out var row))
                    {
                        row.Value = option.Value;
                        row.ValueBool = option.ValueBool;
                        row.ValueInt = option.ValueInt;
                        row.ValueDouble = option.ValueDouble;
                        row.ValueDate = option.ValueDate;
                    }
                    else
                    {
                        option.Id = 0;
                        context.SystemOptions.Add(option);
                    }
                }
                context.SaveChanges();
            }
        }

        /// <summary>
        /// Saves one column layout under its view code.
        /// </summary>
        public void SaveViewOption(string code, string data)
        {
            using (var context = Session.Instance.DbContextFactory.GetContext())
            {
                var row = context.ViewOptions.FirstOrDefault(v => v.Code == code);
                if (row == null)
                {
                    context.ViewOptions.Add(new ViewOption { Code = code, Data = data });
                }
                else
                {
                    row.Data = data;
                }
                context.SaveChanges();
            }
        }

        private Dictionary<string, HotkeyCategory> BuildHotKeys()
        {
            var categories = new Dictionary<string, HotkeyCategory>();
            foreach (var option in _options.Values.Where(o => o.Group == HotKeysGroup))
            {
                var parts = option.Code.Split(';');
                if (parts.Length != 3)
                {
                    continue;
                }
                if (!categories.TryGetValue(parts[0], out var category))
                {
                    category = new HotkeyCategory { Name = parts[0] };
                    categories.Add(parts[0], category);
                }
                if (!category.HotkeySections.TryGetValue(parts[1], out var section))
                {
                    section = new HotkeySection { Name = parts[1] };
                    category.HotkeySections.Add(parts[1], section);
                }
                section.HotkeyValues[parts[2]] = new HotkeyValue { Name = parts[2], Code = option.Code, Value = option.Value };
            }
            return categories;
        }

        private string GetString(string code)
        {
            return _options.TryGetValue(code, out var option) ? option.Value : null;
        }

        private void SetString(string code, string value)
        {
            GetOrAdd(code, null).Value = value;
        }

        private bool GetBool(string code)
        {
            return _options.TryGetValue(code, out var option) && option.ValueBool;
        }

        private void SetBool(string code, bool value)
        {
            GetOrAdd(code, "bool").ValueBool = value;
        }

        private SystemOption GetOrAdd(string code, string valueType)
        {
            if (!_options.TryGetValue(code, out var option))
            {
                option = new SystemOption { Code = code, ValueType = valueType, ValueDate = DateTime.MinValue };
                _options.Add(code, option);
            }
            return option;
        }

        #endregion
    }
}
