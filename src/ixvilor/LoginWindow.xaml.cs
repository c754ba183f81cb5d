/*
 * Signs the user in and opens the main window. Login is chained into FetchUserInfo, so user info
 * is asked for only after the new token has been saved. Either failure goes through Fail, which
 * re-enables the button and shows the error's message; success builds MainWindow with the user and
 * closes this window.
 */
using System.Windows;
using ixvilor.Services;

namespace ixvilor
{
    public partial class LoginWindow : Window
    {
        public LoginWindow()
        {
            InitializeComponent();
        }

        private void LoginButton_Click(object sender, RoutedEventArgs e)
        {
            var username = UsernameBox.Text.Trim();
            if (username.Length == 0 || PasswordBox.Password.Length == 0)
            {
                MessageBox.Show("请输入用户名和密码。", "登录", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            // Disabled so a second click cannot start another sign-in while this one runs; Fail
            // turns it back on.
            LoginButton.IsEnabled = false;
            API.Login(username, PasswordBox.Password, login =>
            {
                if (!login.IsSuccess)
                {
                    Fail("登录失败：" + login.Error?.Message);
                    return;
                }
                API.FetchUserInfo(result =>
                {
                    if (!result.IsSuccess)
                    {
                        Fail("获取用户信息失败：" + result.Error?.Message);
                        return;
                    }
                    var mainWin = new MainWindow(result.Value!);
                    // The main window takes over as the one a second copy brings to the front.
                    Application.Current.MainWindow = mainWin;
                    mainWin.Show();
                    Close();
                });
            });
        }

        private void Fail(string message)
        {
            LoginButton.IsEnabled = true;
            MessageBox.Show(message, "登录", MessageBoxButton.OK, MessageBoxImage.Error);
        }
    }
}
