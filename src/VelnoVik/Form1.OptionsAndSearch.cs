/*
 * Handles the main form's option and search actions. A context-menu handler sets every row or list
 * item to checked or unchecked. A save handler gathers the option controls into one parameter list
 * and writes it through libraryServer. A search handler stores the current search text for the
 * user and reloads the result grid. A code lookup returns a display message, and two UTF-8 Base64
 * helpers convert text both ways, returning the input unchanged when conversion fails. All
 * database and settings work goes through libraryServer, and all query fragments and message texts
 * come from GlbLibSrv.GetString by number.
 */
using System;
using System.Collections;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using HtmlAgilityPack;
using AppSettings;
using System.Runtime.CompilerServices;
namespace VelnoVik
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Shared click handler for menu items: the clicked item's name decides whether everything
        /// becomes checked or unchecked.
        /// </summary>
        private void SetAllChecked(object o, EventArgs p)
        {
            ToolStripItem item = o as ToolStripItem;
            Control sourceControl = null;
            // The target state is true only when the clicked item's name matches this one resource
            // string; any other item clears everything.
            bool flag = item.Name == GlbLibSrv.GetString(24762);
            if (item != null)
            {
                ContextMenuStrip menu = item.Owner as ContextMenuStrip;
                if (menu != null)
                    sourceControl = menu.SourceControl;
            }
            // When the menu was opened over a control whose full type name matches the resource
            // string, the rows of currentTable are changed. Otherwise every item in destCheckList
            // is changed.
            if (sourceControl != null && sourceControl.GetType().ToString().Equals(GlbLibSrv.GetString(24786)))
            {
                for (int index = 0; index < this.currentTable.Rows.Count; ++index)
                {
                    DataRow row = this.currentTable.Rows[index];
                    // The in-memory row is updated first so the bound view shows the new state.
                    // The command below writes the same value to the database.
                    row[GlbLibSrv.GetString(24016)] = flag;
                    // One command per row: the state is sent as 1 or 0 (true gives "1"), and the
                    // row is identified by the two column values appended after it. Each row is
                    // its own round trip, so N rows cause N commands.
                    this.libraryServer.RunCommand(string.Concat(new string[]
                    {
                        GlbLibSrv.GetString(24296),
                        (flag ? 1 : 0).ToString(),
                        GlbLibSrv.GetString(24364),
                        row[GlbLibSrv.GetString(24104)].ToString(),
                        GlbLibSrv.GetString(24398),
                        row[GlbLibSrv.GetString(20044)].ToString()
                    }), null);
                }
                // Returning here keeps destCheckList unchanged when the grid path was taken.
                return;
            }
            for (int columnIndex = 0; columnIndex < this.destCheckList.Items.Count; ++columnIndex)
                this.destCheckList.SetItemChecked(columnIndex, flag);
        }

        /// <summary>
        /// Saves the options page as a single inserted record, plus one value kept separately in
        /// the XML settings.
        /// </summary>
        private void SaveOptions(object o, EventArgs p)
        {
            ArrayList columns = new ArrayList();
            // This command runs before the insert, so whatever it does to the stored options
            // happens before the new record is written.
            this.libraryServer.RunCommand(GlbLibSrv.GetString(24814), null);
            this.libraryServer.AddParams(columns, GlbLibSrv.GetString(24870), this.enableCheckBox.Checked);
            this.libraryServer.AddParams(columns, GlbLibSrv.GetString(24892), this.activeOnlyCheckBox.Checked);
            this.libraryServer.AddParams(columns, GlbLibSrv.GetString(18438), this.activeCheck.Checked);
            this.libraryServer.AddParams(columns, GlbLibSrv.GetString(18510), this.activeCheckBox.Checked);
            // The host text is stored Base64-encoded, so whoever reads it back must pass it
            // through Base64Decode.
            this.libraryServer.AddParams(columns, GlbLibSrv.GetString(18380), this.Base64Encode(this.hostBox.Text));
            // The device is stored by position rather than by text. WinForms reports -1 when
            // nothing is selected, so reordering the combo's items changes what saved values mean.
            this.libraryServer.AddParams(columns, GlbLibSrv.GetString(18416), this.deviceComboBox.SelectedIndex);
            this.libraryServer.AddParams(columns, GlbLibSrv.GetString(18532), this.compressCheck.Checked);
            this.libraryServer.AddParams(columns, GlbLibSrv.GetString(18604), this.resetCheckBox.Checked);
            this.libraryServer.AddParams(columns, GlbLibSrv.GetString(18640), this.sizeCombo.Text);
            this.libraryServer.AddParams(columns, GlbLibSrv.GetString(18796), this.autoStartCheckBox.Checked);
            this.libraryServer.AddParams(columns, GlbLibSrv.GetString(18834), this.includeInactiveCheckBox.Checked);
            this.libraryServer.AddParams(columns, GlbLibSrv.GetString(18930), this.compactCheck.Checked);
            this.libraryServer.AddParams(columns, GlbLibSrv.GetString(18956), this.backupCheckBox.Checked);
            this.libraryServer.AddParams(columns, GlbLibSrv.GetString(19010), this.groupByUserCheckBox.Checked);
            this.libraryServer.AddParams(columns, GlbLibSrv.GetString(19054), this.customerFilterTextBox.Text);
            this.libraryServer.AddParams(columns, GlbLibSrv.GetString(19102), this.addressBox.Text);
            this.libraryServer.AddParams(columns, GlbLibSrv.GetString(19164), this.phoneBox.Text);
            this.libraryServer.AddParams(columns, GlbLibSrv.GetString(19206), this.emailBox.Text);
            this.libraryServer.AddParams(columns, GlbLibSrv.GetString(19238), this.descriptionTextBox.Text);
            this.libraryServer.AddParams(columns, GlbLibSrv.GetString(19268), this.departmentTextBox.Text);
            this.libraryServer.AddParams(columns, GlbLibSrv.GetString(19298), this.departmentBox.Text);
            this.libraryServer.AddParams(columns, GlbLibSrv.GetString(19326), this.cityBox.Text);
            this.libraryServer.AddParams(columns, GlbLibSrv.GetString(19408), this.compressCheckBox.Checked);
            this.libraryServer.AddParams(columns, GlbLibSrv.GetString(19368), this.adminCheck.Checked);
            this.libraryServer.AddParams(columns, GlbLibSrv.GetString(19444), this.readOnlyCheck.Checked);
            this.libraryServer.AddParams(columns, GlbLibSrv.GetString(18866), this.adminCheckBox.Checked);
            // All parameters collected above become the columns of one inserted row.
            this.libraryServer.InsertTable(GlbLibSrv.GetString(17668), columns);
            // The start date does not go into the table. It is written to the XML settings under
            // its own key.
            this.libraryServer.XmlDegerYaz(GlbLibSrv.GetString(2002), GlbLibSrv.GetString(24918), this.startDateTextBox.Text);
            MessageBox.Show(GlbLibSrv.GetString(24950), "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
        }

        /// <summary>
        /// Stores the search text for the current user, updating an existing entry or adding a new
        /// one, then refreshes the grid.
        /// </summary>
        private void SaveSearchEntry(object o, EventArgs p)
        {
            if (string.IsNullOrEmpty(this.searchBox.Text))
            {
                MessageBox.Show(GlbLibSrv.GetString(24998));
                return;
            }
            // Single quotes are doubled because this text is concatenated into query strings; for
            // example, O'Brien becomes O''Brien.
            string searchText = this.searchBox.Text.Replace("'", "''");
            // Looks up an existing entry matching the user ID and the escaped search text. The
            // result only decides between update and insert.
            DataTable dataTable = this.libraryServer.GetDataTable(string.Concat(new string[]
            {
                GlbLibSrv.GetString(25090),
                this.currentUser.ID.ToString(),
                GlbLibSrv.GetString(25176),
                searchText,
                GlbLibSrv.GetString(84)
            }));
            try
            {
                ArrayList arrayList = new ArrayList();
                this.libraryServer.AddParams(arrayList, GlbLibSrv.GetString(20044), this.currentUser.ID);
                this.libraryServer.AddParams(arrayList, GlbLibSrv.GetString(25220), this.debugCheck.Checked);
                // The parameter gets the raw, unescaped text, since it goes through AddParams
                // rather than string concatenation.
                this.libraryServer.AddParams(arrayList, GlbLibSrv.GetString(20152), this.searchBox.Text);
                if (this.libraryServer.KayıtVarmi(dataTable))
                {
                    // The update condition is built the same way as the lookup query, so it
                    // targets the row that lookup found.
                    this.libraryServer.UpdateTable(GlbLibSrv.GetString(7568), arrayList, string.Concat(new string[]
                    {
                        GlbLibSrv.GetString(25236),
                        this.currentUser.ID.ToString(),
                        GlbLibSrv.GetString(25176),
                        searchText,
                        GlbLibSrv.GetString(84)
                    }));
                }
                else
                {
                    this.libraryServer.InsertTable(GlbLibSrv.GetString(7568), arrayList);
                }
            }
            finally
            {
                // The lookup table is disposed even if the update or insert throws. In that case
                // the grid reload below is skipped.
                if (dataTable != null)
                    dataTable.Dispose();
            }
            // Reloads the user's entries after saving so the grid shows the new or changed row.
            this.gridData = this.libraryServer.GetDataTable(string.Concat(GlbLibSrv.GetString(23466), this.currentUser.ID.ToString(), GlbLibSrv.GetString(25254)));
            this.resultGrid.DataSource = this.gridData;
        }

        /// <summary>
        /// Maps a numeric status code to a message. Several codes share one message; for example,
        /// 102, 120, 202 and 220 all give the same text.
        /// </summary>
        private string GetErrorMessage(int o)
        {
            string str = "";
            switch (o)
            {
                case 101:
                case 104:
                case 201:
                case 204:
                    str = GlbLibSrv.GetString(25318);
                    break;
                case 102:
                case 120:
                case 202:
                case 220:
                    str = GlbLibSrv.GetString(25282);
                    break;
                case 103:
                case 203:
                    str = GlbLibSrv.GetString(25302);
                    break;
                case 111:
                    str = GlbLibSrv.GetString(25508);
                    break;
                case 301:
                case 328:
                    str = GlbLibSrv.GetString(14624);
                    break;
                case 302:
                case 303:
                    str = GlbLibSrv.GetString(25336);
                    break;
                case 304:
                    str = GlbLibSrv.GetString(25364);
                    break;
                case 315:
                    str = GlbLibSrv.GetString(25442);
                    break;
                case 325:
                    str = GlbLibSrv.GetString(25394);
                    break;
                case 401:
                    str = GlbLibSrv.GetString(7918);
                    break;
                case 403:
                case 406:
                    str = GlbLibSrv.GetString(25418);
                    break;
                case 605:
                case 606:
                    str = GlbLibSrv.GetString(25462);
                    break;
                case 99998:
                    str = GlbLibSrv.GetString(25488);
                    break;
            }
            // Codes not listed above return an empty string, so callers get no message rather than
            // an error.
            return str;
        }

        /// <summary>
        /// Encodes text as UTF-8 and then Base64; for example, "abc" becomes "YWJj".
        /// </summary>
        public string Base64Encode(string metin)
        {
            try
            {
                byte[] metinByte = System.Text.Encoding.UTF8.GetBytes(metin);

                string metinBase64 = System.Convert.ToBase64String(metinByte);

                // A null input makes GetBytes throw, which the catch turns into returning null.
                return metinBase64;
            }
            catch (Exception ex)
            {
                // Hata olursa metni olduğu gibi döndür
                return metin;
            }
        }

        /// <summary>
        /// Reverses Base64Encode.
        /// </summary>
        public string Base64Decode(string sifreliMetin)
        {
            try
            {
                // Şifreli metni byte dizisine çevir
                byte[] sifreliMetinByte = System.Convert.FromBase64String(sifreliMetin);

                // Byte dizisini çözüp metne çevir
                string cozulmusMetin = System.Text.Encoding.UTF8.GetString(sifreliMetinByte);

                // Input that is not valid Base64 makes FromBase64String throw. The catch then
                // returns the input as it is, so a caller cannot tell decoded text from text that
                // came back unchanged.
                return cozulmusMetin;
            }
            catch (Exception ex)
            {
                // Hata olursa metni olduğu gibi döndür
                return sifreliMetin;
            }
        }
    }
}
