using System.Windows;
using System.Windows.Controls;

namespace Quasania.Core.Controls.BaseControls
{
    /// <summary>
    /// A button that shows an icon-font glyph (Icon) as its content.
    /// </summary>
    public class IconButton : Button
    {
        public static readonly DependencyProperty IconProperty =
            DependencyProperty.Register(nameof(Icon), typeof(string), typeof(IconButton),
                new PropertyMetadata(null, (d, e) => ((IconButton)d).Content = e.NewValue));

        public string Icon
        {
            get => (string)GetValue(IconProperty);
            set => SetValue(IconProperty, value);
        }
    }
}
