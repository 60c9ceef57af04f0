using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace Quasania
{
    /// <summary>
    /// The main window's sign-in: the stored user signs in when the window opens; without one (or
    /// when it fails) the login, password and Remember me form is used.
    /// </summary>
    public partial class SignInBar : UserControl
    {
        private bool _started;

        public SignInBar()
        {
            InitializeComponent();
        }

        private async void SignInBar_Loaded(object sender, RoutedEventArgs e)
        {
            if (_started)
            {
                return;
            }
            _started = true;
            var user = ServerSession.StoredUser();
            if (user != null)
            {
                await SignIn(user.Login, user.Password, false);
            }
        }

        private async void SignIn_Click(object sender, RoutedEventArgs e)
        {
            await SignIn(login.Text, password.Password, rememberMe.IsChecked == true);
        }

        private async Task SignIn(string userLogin, string userPassword, bool remember)
        {
            form.IsEnabled = false;
            status.Text = "Signing in...";
            status.Text = await ServerSession.SignIn(userLogin, userPassword, remember);
            form.IsEnabled = true;
            form.Visibility = ServerSession.IsSignedIn ? Visibility.Collapsed : Visibility.Visible;
        }
    }
}
