/*
 * Code-behind that only loads the view's XAML layout.
 */
using System.Windows.Controls;

namespace Quasania.Core.UI.Views
{
    public partial class NoTemplateView : UserControl
    {
        public NoTemplateView()
        {
            InitializeComponent();
        }
    }
}
