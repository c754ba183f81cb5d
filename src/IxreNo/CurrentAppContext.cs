using System.Drawing;
using System.Windows.Forms;

namespace IxreNo
{
    /// <summary>
    /// The program's application context: the form on screen and the tray icon. Closing the form
    /// on screen ends the program.
    /// </summary>
    public class CurrentAppContext : ApplicationContext
    {
        private static CurrentAppContext current;

        public NotifyIcon notifyIcon;

        public CurrentAppContext()
        {
        }

        /// <summary>
        /// Shows the given form, unless a form was already put on screen before this context was
        /// made (a failed start-up refresh shows LogInForm that way); that one stays instead.
        /// </summary>
        public CurrentAppContext(Form form)
        {
            notifyIcon = new NotifyIcon() { Icon = SystemIcons.Application, Text = Application.ProductName, Visible = true };
            Form shown = current != null ? current.MainForm : null;
            current = this;
            if (shown != null)
            {
                form.Dispose();
                form = shown;
            }
            SetAndShowForm(form);
        }

        /// <summary>
        /// The context in use; before any exists, this one.
        /// </summary>
        public CurrentAppContext CurrentContext
        {
            get
            {
                if (current == null)
                {
                    current = this;
                }
                return current;
            }
        }

        /// <summary>
        /// The given form takes the place of the one on screen, which is closed.
        /// </summary>
        public void SetAndShowForm(Form form)
        {
            Form previous = MainForm;
            MainForm = form;
            form.Show();
            if (previous != null && previous != form)
            {
                previous.Close();
            }
        }
    }
}
