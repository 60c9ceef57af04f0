/*
 * Holds one column's saved settings; Width and Visibility notify only on a real change, while Name
 * and Caption do not notify at all.
 */
using System.Windows;
using Quasania.Core.ViewModels;

namespace Quasania.Core.Classes
{
    /// <summary>
    /// One column of a list view's saved layout: the bound property, header, width and visibility.
    /// </summary>
    public class GridColumnInfo : ViewModelBase
    {
        /// <summary>
        /// NaN, the WPF value for automatic width, is the default until a width is set.
        /// </summary>
        private double _width = double.NaN;

        private Visibility _visibility = Visibility.Visible;

        public string Name { get; set; }

        public string Caption { get; set; }

        public double Width
        {
            get => _width;
            set
            {
                // Equals rather than != so NaN matches NaN and setting NaN again raises no
                // notification.
                if (!_width.Equals(value))
                {
                    _width = value;
                    OnPropertyChanged();
                }
            }
        }

        public Visibility Visibility
        {
            get => _visibility;
            set
            {
                if (_visibility != value)
                {
                    _visibility = value;
                    OnPropertyChanged();
                }
            }
        }
    }
}
