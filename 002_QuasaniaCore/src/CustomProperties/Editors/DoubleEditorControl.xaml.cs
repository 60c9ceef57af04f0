/*
 * Code-behind for a XAML user control that only loads its markup and holds no logic.
 */
using System.Windows.Controls;

namespace Quasania.Core.CustomProperties.Editors
{
    /// <summary>
    /// Логика взаимодействия для DoubleEditorControl.xaml
    /// </summary>
    public partial class DoubleEditorControl : UserControl
    {
        public DoubleEditorControl()
        {
            InitializeComponent();
        }
    }
}
