/*
 * Extends a WPF GridViewColumn with a string ProportionalWidth dependency property that can be set
 * in XAML, styled or bound. This class only stores the value.
 */
using System.Windows;
using System.Windows.Controls;

namespace Quasania.Core.Classes
{
    public class ProportionalGridViewColumn : GridViewColumn
    {
        /// <summary>
        /// It is registered without metadata, so the value is null until set.
        /// </summary>
        public static readonly DependencyProperty ProportionalWidthProperty = DependencyProperty.Register("ProportionalWidth", typeof(string), typeof(ProportionalGridViewColumn));

        public string ProportionalWidth
        {
            get
            {
                return (string)GetValue(ProportionalWidthProperty);
            }
            set
            {
                SetValue(ProportionalWidthProperty, value);
            }
        }
    }
}
