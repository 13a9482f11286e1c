/*
 * Tests the nueMMS form through its internal controls. One test checks that the carrier dropdown
 * shows carrier names and puts the chosen carrier's gateway in the status line. The other checks
 * that the sync button reports success for a named account and failure for an empty name.
 */
using nueMMS;
using Xunit;

public class nueMMSTests
{
    [Fact]
    public void DropdownListsCarriersAndShowsTheChosenGateway()
    {
        using (pocketform form = new pocketform())
        {
            form.Show();
            Assert.Equal("T-Mobile", form.carriers.GetItemText(form.carriers.Items[1]));
            // Setting SelectedIndex raises SelectedIndexChanged, which writes the Verizon gateway
            // into the status line.
            form.carriers.SelectedIndex = 2;
            Assert.Equal("vzwpix.com", form.status.Text);
        }
    }

    [Fact]
    public void SyncButtonReportsTheSyncOfTheTypedAccount()
    {
        using (pocketform form = new pocketform())
        {
            form.Show();
            form.accountname.Text = "work";
            form.sync.PerformClick();
            Assert.Equal("sync of work succeeded", form.status.Text);
            form.accountname.Text = "";
            form.sync.PerformClick();
            // With an empty name, the joined message has two spaces between "of" and "failed".
            Assert.Equal("sync of  failed", form.status.Text);
        }
    }
}
