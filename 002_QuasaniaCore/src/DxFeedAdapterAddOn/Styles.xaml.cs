/*
 * Code-behind for a WPF resource dictionary; InitializeComponent loads its XAML markup.
 */
using System.Windows;

namespace DxFeedAdapterAddOn
{
    public partial class Styles : ResourceDictionary
    {
        public Styles() : base()
        {
            InitializeComponent();
        }
    }
}
