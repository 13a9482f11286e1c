namespace nueMMS
{
    using System;
    using System.Windows.Forms;

    class pocketform : Form
    {
        // carrier dropdown, status line, mail account name and its sync button
        internal ComboBox carriers = new ComboBox();
        internal Label status = new Label();
        internal TextBox accountname = new TextBox();
        internal Button sync = new Button();

        public pocketform()
        {
            this.Text = "nueMMS";
            // DropDownList allows only the listed carriers to be chosen, never typed text.
            carriers.DropDownStyle = ComboBoxStyle.DropDownList;
            carriers.Items.Add(new carrier("AT&T", "mms.att.net"));
            carriers.Items.Add(new carrier("T-Mobile", "tmomail.net"));
            carriers.Items.Add(new carrier("Verizon", "vzwpix.com"));
            carriers.Items.Add(new carrier("Sprint", "pm.sprint.com"));
            // Changing the selection, from code or the user, rewrites the status line.
            carriers.SelectedIndexChanged += new EventHandler(carrierChanged);
            sync.Text = "sync account";
            sync.Click += new EventHandler(syncClick);
            // docked from the top: the last one added is the topmost
            foreach (Control c in new Control[] { status, sync, accountname, carriers })
            {
                c.Dock = DockStyle.Top;
                this.Controls.Add(c);
            }
        }

        // show the chosen carrier's mms gateway address
        void carrierChanged(object sender, EventArgs e)
        {
            status.Text = ((carrier)carriers.SelectedItem).address;
        }

        // force a mapi sync of the typed account and say how it went
        void syncClick(object sender, EventArgs e)
        {
            // The name is set before the sync call. The call's result picks the wording.
            mapi.setAccountName(accountname.Text);
            // An empty name still reports, as "sync of  failed" with two spaces.
            status.Text = "sync of " + accountname.Text + (mapi.forceSyncbyName() ? " succeeded" : " failed");
        }

        [STAThread]
        static void Main()
        {
            Application.Run(new pocketform());
        }
    }
}
