/*
 * Collects an email and a password, checks both are filled, and signs in through
 * NetworkClient.FenrelorAPIClient.LogIn. An empty field or a refused sign-in shows a message and
 * leaves the form open for another try. On success a ConnectForm replaces this form through the
 * shared application context.
 */
using System;
using System.Windows.Forms;

namespace IxreNo
{
    /// <summary>
    /// Sign-in with email and password; on success ConnectForm takes its place.
    /// </summary>
    public class LogInForm : Form
    {
        internal TextBox emailBox = new TextBox() { Width = 240 };
        internal TextBox passwordBox = new TextBox() { Width = 240, UseSystemPasswordChar = true };
        internal Button logInButton = new Button() { AutoSize = true };

        public LogInForm()
        {
            Text = GlobalStrings.LoginMenuItem;
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            StartPosition = FormStartPosition.CenterScreen;
            logInButton.Text = GlobalStrings.LoginMenuItem;
            logInButton.Click += new EventHandler(logInButton_Click);
            // Enter in either box presses the log-in button.
            AcceptButton = logInButton;

            FlowLayoutPanel panel = new FlowLayoutPanel() { FlowDirection = FlowDirection.TopDown, AutoSize = true, Padding = new Padding(12) };
            panel.Controls.Add(new Label() { Text = GlobalStrings.Account, AutoSize = true });
            panel.Controls.Add(emailBox);
            panel.Controls.Add(new Label() { Text = GlobalStrings.Password, AutoSize = true });
            panel.Controls.Add(passwordBox);
            panel.Controls.Add(logInButton);
            Controls.Add(panel);
        }

        private void logInButton_Click(object sender, EventArgs e)
        {
            string email = emailBox.Text.Trim();
            // The email is trimmed but the password is checked as typed, so a password of spaces
            // passes.
            if (email.Length == 0 || passwordBox.Text.Length == 0)
            {
                MessageBox.Show(GlobalStrings.WrongInputLogin, GlobalStrings.Wrong);
                return;
            }
            if (!NetworkClient.FenrelorAPIClient.LogIn(email, passwordBox.Text))
            {
                MessageBox.Show(GlobalStrings.FailedLogin, GlobalStrings.FailedLoginTitle);
                return;
            }
            // CurrentContext hands back the context already in use, so this swap acts on it and
            // closes this form.
            new CurrentAppContext().CurrentContext.SetAndShowForm(new ConnectForm());
        }
    }
}
