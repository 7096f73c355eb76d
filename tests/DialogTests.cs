/*
 * Checks that the shipped schema script runs as one command on an empty database. It also checks
 * that the frmurlgenetor dialog, given a connected library through SrvLib, lists the users of the
 * typed company and builds base64-encoded links that it copies to the clipboard.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using VelnoVik;
using Xunit;

[Collection("db")]
public class DialogTests
{
    private readonly GlbLibSrv lib;

    public DialogTests(StandIn standIn)
    {
        lib = standIn.Connect();
    }

    private static string B64(string text)
    {
        return Convert.ToBase64String(Encoding.UTF8.GetBytes(text));
    }

    [Fact]
    public void ScriptsRunAsOneImport()
    {
        // The internal constructor starts a second server without the schema, so its databases
        // begin empty; disposing the object kills that process.
        using (StandIn empty = new StandIn(null, false))
        {
            GlbLibSrv fresh = empty.Connect();
            Assert.False(fresh.TabloVarmi("BUSERACTLIST"));
            fresh.RunCommand(File.ReadAllText(Path.Combine(StandIn.Root, "src", "Database", "schema.sql")), null);
            Assert.True(fresh.TabloVarmi("BUSERACTLIST"));
            Assert.Equal("TL", fresh.GetScalarValue("select System_Doviz from [PERIOD]"));
            Assert.Throws<Exception>(() => fresh.RunCommand("INSERT INTO Missing VALUES (1)", null));
        }
    }

    [Fact]
    public void UrlDialogListsUsersAndBuildsLinks()
    {
        lib.RunCommand("INSERT INTO BUSERACTLIST VALUES ('ACME', 20, 'zeynep'); INSERT INTO BUSERACTLIST VALUES ('ACME', 10, 'ali'); " +
                       "INSERT INTO BUSERACTLIST VALUES ('ACME', 10, 'ali'); INSERT INTO BUSERACTLIST VALUES ('OTHER', 30, 'veli')", null);
        using (frmurlgenetor dialog = new frmurlgenetor { SrvLib = lib })
        {
            dialog.edtcompany.Text = "ACME";
            dialog.edttdsip.Text = "10.0.0.5";
            dialog.edtapikey.Text = "key";
            dialog.Show();
            Application.DoEvents();
            // cmbUsers is private, so it is read by reflection.
            ComboBox users = (ComboBox)typeof(frmurlgenetor).GetField("cmbUsers", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(dialog);
            DataTable rows = (DataTable)((DataGridView)dialog.Controls.Find("dataGridView1", true)[0]).DataSource;
            // The duplicate ali row is counted once and the OTHER company's row is left out,
            // giving two users and two grid rows.
            Assert.Equal(2, users.Items.Count);
            Assert.Equal(2, rows.Rows.Count);
            Assert.EndsWith("&actid=" + B64("20"), rows.Rows[1]["ACTURL"].ToString());
            Button addLink = (Button)dialog.Controls.Find("btnLicenseKey", true)[0];
            // The link button stays hidden until a user is chosen; picking the second one fills
            // edtACTId with that user's act id, 20.
            Assert.False(addLink.Visible);
            users.SelectedIndex = 1;
            Assert.Equal("20", dialog.edtACTId.Text);
            Assert.True(addLink.Visible);

            // Arranges for the window the click opens to be closed, so PerformClick returns before
            // the clipboard is read.
            WindowTests.Answer(d => d.Close());
            addLink.PerformClick();
            // Each part (the login address built from the typed IP, the company, the API key and
            // the act id) is base64 of its UTF-8 bytes, as B64 computes.
            Assert.Equal("http://app.vendor.example/Serves/Postify.ashx?ip=" + B64("http://10.0.0.5/Serves/Login.ashx") + "&company=" + B64("ACME") +
                         "&apikey=" + B64("key") + "&actid=" + B64("20"), Clipboard.GetText());
            WindowTests.Answer(d => d.Close());
            ((Button)dialog.Controls.Find("btnCreateUrl", true)[0]).PerformClick();
            // The second button's link encodes a logo address on the same IP and carries no act
            // id.
            Assert.Equal("https://app.quickchart.io/qr?text=" + B64("http://10.0.0.5/Serves/Stil/Logo/applogo.png") + "&company=" + B64("ACME") +
                         "&apikey=" + B64("key"), Clipboard.GetText());
        }
    }
}
