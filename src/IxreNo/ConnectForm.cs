/*
 * Lists the signed-in user's servers and starts or stops the shared proxy controller for the one
 * chosen. On load the status label is filled from the controller first, then NetworkClient loads
 * the user; if that fails a message is shown and the list stays empty. Each row keeps its
 * Connection in Tag, which the connect handler turns into a Server for Globals.controller.Start
 * before applying Globals.CurrentMode. Every action ends by redrawing the status from
 * controller.CurrentServer.
 */
using System;
using System.Windows.Forms;
using Shadowsocks.Model;
using IxreNo.Models;

namespace IxreNo
{
    /// <summary>
    /// The signed-in user's servers. The chosen one is connected through Globals.controller in
    /// Globals.CurrentMode; the status shown is the controller's.
    /// </summary>
    public class ConnectForm : Form
    {
        internal ListView serverList = new ListView() { View = View.Details, FullRowSelect = true, MultiSelect = false, HideSelection = false, Width = 420, Height = 200 };
        internal Button connectButton = new Button() { AutoSize = true };
        internal Button disconnectButton = new Button() { AutoSize = true };
        internal Label statusLabel = new Label() { AutoSize = true };

        public ConnectForm()
        {
            Text = Application.ProductName;
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            StartPosition = FormStartPosition.CenterScreen;
            serverList.Columns.Add(GlobalStrings.UniversalServer, 140);
            serverList.Columns.Add(GlobalStrings.Location, 140);
            // The third column has no heading; it shows the text looked up from Globals.kParamsAdd
            // for the row's params_add.
            serverList.Columns.Add(string.Empty, 120);
            connectButton.Text = GlobalStrings.MenuItemConnect;
            connectButton.Click += new EventHandler(connectButton_Click);
            disconnectButton.Text = GlobalStrings.ModeLabelOff;
            disconnectButton.Click += new EventHandler(disconnectButton_Click);

            FlowLayoutPanel panel = new FlowLayoutPanel() { FlowDirection = FlowDirection.TopDown, AutoSize = true, Padding = new Padding(12) };
            panel.Controls.Add(serverList);
            panel.Controls.Add(connectButton);
            panel.Controls.Add(disconnectButton);
            panel.Controls.Add(statusLabel);
            Controls.Add(panel);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Status is drawn before the user is loaded, so a connection already running is shown
            // even when loading fails.
            ShowStatus();
            if (!NetworkClient.FenrelorAPIClient.LoadUser())
            {
                MessageBox.Show(GlobalStrings.FailedLoadUser, GlobalStrings.Wrong);
                return;
            }
            foreach (Connection connection in Globals.SafeUser.servers)
            {
                string paramsText;
                // params_add is looked up as its decimal string, so 3 becomes the key "3"; with no
                // such key paramsText is left null.
                Globals.kParamsAdd.TryGetValue(connection.params_add.ToString(), out paramsText);
                ListViewItem item = new ListViewItem(new string[] { connection.name, connection.city + ", " + connection.country, paramsText });
                // The Connection rides along in Tag so the connect handler can read it back from
                // the selected row.
                item.Tag = connection;
                serverList.Items.Add(item);
            }
        }

        private void connectButton_Click(object sender, EventArgs e)
        {
            // With nothing selected the click does nothing and shows no message.
            if (serverList.SelectedItems.Count == 0)
            {
                return;
            }
            Connection connection = (Connection)serverList.SelectedItems[0].Tag;
            // Only server, port, password, method and name are carried from the Connection into
            // the Server.
            Globals.controller.Start(new Server() { server = connection.server, server_port = connection.port, password = connection.password, method = connection.method, remarks = connection.name });
            // The mode is applied after Start has been given the new server.
            Globals.controller.ToggleMode(Globals.CurrentMode);
            ShowStatus();
        }

        private void disconnectButton_Click(object sender, EventArgs e)
        {
            Globals.controller.Stop();
            ShowStatus();
        }

        private void ShowStatus()
        {
            Server running = Globals.controller.CurrentServer;
            statusLabel.Text = running == null ? GlobalStrings.ModelValueLabelOff : GlobalStrings.ModeValueLabelOn + " " + running.remarks;
        }
    }
}
