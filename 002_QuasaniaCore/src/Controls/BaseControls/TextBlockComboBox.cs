using System.Windows.Controls;

namespace Quasania.Core.Controls.BaseControls
{
    /// <summary>
    /// A combo box that the TextBlockComboBox style draws as plain text until it is opened.
    /// </summary>
    public class TextBlockComboBox : ComboBox
    {
    }
}
