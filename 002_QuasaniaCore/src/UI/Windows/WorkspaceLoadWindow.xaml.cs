/*
 * Shows a status message in a window. The constructor sets only the text, and no handlers are
 * defined here.
 */
using System;
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using Quasania.Core.UI.Controls;
using Quasania.Core.ViewModels;

namespace Quasania.Core.UI.Windows
{
    public partial class WorkspaceLoadWindow : Window
    {
        private readonly Action<ViewModelBase> _action;
        private readonly ViewModelBase _viewModel;

        public WorkspaceLoadWindow(string message)
        {
            InitializeComponent();
            lMessage.Text = message;
        }
    }
}
