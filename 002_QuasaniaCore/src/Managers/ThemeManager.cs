using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using Quasania.Core.Classes.Themes;

namespace Quasania.Core.Managers
{
    /// <summary>
    /// Applies a theme's colour options as brushes in the application's resources and hands them
    /// out by key.
    /// </summary>
    public class ThemeManager
    {
        private static ThemeManager _instance;

        private readonly Dictionary<string, Brush> _brushes = new Dictionary<string, Brush>();

        public static ThemeManager Instance => _instance ??= new ThemeManager();

        protected ThemeManager()
        {
        }

        /// <summary>
        /// Each option (its Code) becomes a brush of its colour value; the theme's custom and then
        /// changed options override options of the same name. Values that are no colour are skipped.
        /// </summary>
        public void ApplyTheme(Theme theme)
        {
            var values = new Dictionary<string, string>();
            foreach (var option in theme.Options ?? [])
            {
                values[option.Code] = option.Value;
            }
            foreach (var option in theme.CustomOptions)
            {
                values[option.Name] = option.Value;
            }
            foreach (var option in theme.ChangedOptions)
            {
                values[option.Name] = option.Value;
            }

            foreach (var pair in values)
            {
                if (string.IsNullOrEmpty(pair.Key) || string.IsNullOrEmpty(pair.Value))
                {
                    continue;
                }
                Brush brush;
                try
                {
                    brush = new BrushConverter().ConvertFromInvariantString(pair.Value) as Brush;
                }
                catch (FormatException)
                {
                    continue;
                }
                if (brush == null)
                {
                    continue;
                }
                if (brush.CanFreeze)
                {
                    brush.Freeze();
                }
                _brushes[pair.Key] = brush;
                if (Application.Current != null)
                {
                    Application.Current.Resources[pair.Key] = brush;
                }
            }
        }

        /// <summary>
        /// The brush of the key: the applied theme's, else the application's resource; null when
        /// neither has it.
        /// </summary>
        public Brush GetBrush(string key)
        {
            if (_brushes.TryGetValue(key, out var brush))
            {
                return brush;
            }
            return Application.Current?.TryFindResource(key) as Brush;
        }
    }
}
