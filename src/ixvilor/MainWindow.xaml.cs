/*
 * Shows the user's name and line count; a null Configs list counts as 0.
 */
using System.Windows;

namespace ixvilor
{
    public partial class MainWindow : Window
    {
        public MainWindow(User user)
        {
            InitializeComponent();
            UsernameText.Text = user.Username;
            LinesText.Text = $"线路数：{user.Configs?.Count ?? 0}";
        }
    }
}
