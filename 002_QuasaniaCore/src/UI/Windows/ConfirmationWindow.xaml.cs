/*
 * Asks the user a yes/no question in a modal dialog and turns the answer into a bool. The two
 * static Show overloads build the window, fill in only the non-empty caption and button texts, set
 * the flags the XAML binds to, and block in ShowDialog. The click handler closes with true, and
 * any other way of closing yields false after GetValueOrDefault. The second overload also reads
 * the checkbox state back after the dialog ends.
 */
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Xaml;
using System.Windows.Media.Animation;
using Quasania.Core;
using System.Runtime.CompilerServices;

namespace Quasania.Core.UI.Windows
{
    public partial class ConfirmationWindow : Window
    {
        /// <summary>
        /// Backing store for the checkbox state. It defaults to false, so the out value of Show
        /// stays false unless the user ticks the box.
        /// </summary>
        public static readonly DependencyProperty DontShowAgainProperty =
            DependencyProperty.Register(
                nameof(DontShowAgain),
                typeof(bool),
                typeof(ConfirmationWindow),
                new PropertyMetadata(false));

        public static readonly DependencyProperty ShowCheckBoxProperty =
            DependencyProperty.Register(
                nameof(ShowCheckBox),
                typeof(bool),
                typeof(ConfirmationWindow),
                new PropertyMetadata(false));

        /// <summary>
        /// Set only when a caller asks to hide the close button. The XAML reads it through the
        /// DataContext set in the constructor.
        /// </summary>
        public static readonly DependencyProperty NoCloseButtonProperty =
            DependencyProperty.Register(
                nameof(NoCloseButton),
                typeof(bool),
                typeof(ConfirmationWindow),
                new PropertyMetadata(false));

        public bool DontShowAgain
        {
            get { return (bool)GetValue(DontShowAgainProperty); }
            set { SetValue(DontShowAgainProperty, value); }
        }

        public bool ShowCheckBox
        {
            get { return (bool)GetValue(ShowCheckBoxProperty); }
            set { SetValue(ShowCheckBoxProperty, value); }
        }

        public bool NoCloseButton
        {
            get { return (bool)GetValue(NoCloseButtonProperty); }
            set { SetValue(NoCloseButtonProperty, value); }
        }

        public ConfirmationWindow(string message)
        {
            InitializeComponent();
            // The window is its own DataContext so XAML bindings reach the three dependency
            // properties above.
            DataContext = this;
            lMessage.Text = message;
        }

        public static bool Show(string message, string caption = "", string btnYesText = "", string btnNoText = "", bool showCloseButton = true)
        {
            var wnd = new ConfirmationWindow(message);
            wnd.ShowCheckBox = false;
            if (!string.IsNullOrEmpty(caption))
            {
                wnd.Title = caption;
            }
            if (!string.IsNullOrEmpty(btnYesText))
            {
                wnd.btnYes.Content = btnYesText;
            }
            if (!string.IsNullOrEmpty(btnNoText))
            {
                wnd.btnNo.Content = btnNoText;
            }
            // NoCloseButton is already false by default, so only the hidden case needs setting.
            if (!showCloseButton)
            {
                wnd.NoCloseButton = true;
            }
            return wnd.ShowDialog().GetValueOrDefault();
        }

        public static bool Show(string message, out bool dontShowAgain, string caption = "", string btnYesText = "", string btnNoText = "")
        {
            var wnd = new ConfirmationWindow(message);
            wnd.ShowCheckBox = true;
            if (!string.IsNullOrEmpty(caption))
            {
                wnd.Title = caption;
            }
            if (!string.IsNullOrEmpty(btnYesText))
            {
                wnd.btnYes.Content = btnYesText;
            }
            if (!string.IsNullOrEmpty(btnNoText))
            {
                wnd.btnNo.Content = btnNoText;
            }
            var res = wnd.ShowDialog();
            // Read after ShowDialog returns, whatever the result, so a ticked box is reported even
            // when the user declines.
            dontShowAgain = wnd.DontShowAgain;
            return res.GetValueOrDefault();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
