/*
 * Event handlers for the main form: they run commands and queries through libraryServer, bind
 * results to resultGrid and copy dialog choices back into controls. A grid click fills searchBox
 * and searchText from the clicked row, and searchBox.Text then feeds the queries built by the
 * refresh and unauthorized-user handlers. ShowConnectionDialog stores connection settings
 * encrypted, and the settings handler restarts the application after they are saved. The
 * unauthorized-user handler round-trips a Base64-encoded JSON list between a table row and a
 * checklist dialog.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DataAccess;
using Microsoft.Data.ConnectionUI;
using Newtonsoft.Json;

namespace VelnoVik
{

    public partial class Form1 : Form
    {
        private static void OnFormIdle(object o, object p)
        {
        }

        private void OnResultGridCellClick(object o, DataGridViewCellEventArgs p)
        {
            Cursor = Cursors.WaitCursor;
            // Cleared before the row check, so a header click (RowIndex -1) leaves searchText
            // empty rather than holding the previous row's value.
            searchText = "";
            if (p.RowIndex > -1)
            {
                // The cast relies on the grid being bound to a DataTable, as OnRefreshClicked does
                // with gridData.
                DataRow row = ((DataRowView)resultGrid.Rows[p.RowIndex].DataBoundItem).Row;
                searchBox.Text = row[""].ToString();
                debugCheck.Checked = libraryServer.FieldToBoolean(row[""]);
                searchText = row[""].ToString();
            }
            Cursor = Cursors.Default;
        }

        private void OnRefreshClicked(object o, EventArgs p)
        {
            // Any answer other than Yes returns before any command runs.
            if (MessageBox.Show(string.Concat("", searchBox.Text, ""), "", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
            {
                return;
            }
            // Single quotes are doubled so the text stays inside its quoted SQL literal, e.g.
            // O'Neil becomes O''Neil.
            libraryServer.RunCommand(string.Concat(new string[5]
            {
                "",
                currentUser.Id.ToString(),
                "",
                searchBox.Text.Replace("'", "''"),
                ""
            }), null);
            // Reloads the current user's table after the command and rebinds it, so the grid shows
            // the change.
            gridData = libraryServer.GetDataTable(string.Concat("", currentUser.Id.ToString(), ""));
            resultGrid.DataSource = gridData;
        }

        private void OnLoadCompleted(object o, EventArgs p)
        {
        }

        private void OnComboLoad(object o, EventArgs p)
        {
            // Steps SelectedIndex through every item and ends with the last one selected; an empty
            // list leaves the selection as it was.
            for (int num = 0; num < addressCombo.Items.Count; num++)
            {
                addressCombo.SelectedIndex = num;
            }
        }

        private void OnPanelPaint(object o, PaintEventArgs p)
        {
        }

        private void OnPickColor(object o, EventArgs p)
        {
            using ColorDialog dialog = new ColorDialog();
            // Cancel leaves the panel and its Tag unchanged; the dialog is disposed by the using
            // declaration either way.
            if (dialog.ShowDialog() != DialogResult.OK)
            {
                return;
            }
            colorPanel.BackColor = dialog.Color;
            // Tag keeps the HTML form of the color, e.g. a custom RGB 255,0,128 becomes "#FF0080".
            colorPanel.Tag = ColorTranslator.ToHtml(dialog.Color);
            // Passes addressCombo as the sender, so LoadSelectedImage sees the combo as the source
            // of the event.
            LoadSelectedImage(addressCombo, p);
        }

        private void OnLogoClick(object o, EventArgs p)
        {
            // Toggles the back color: any color other than the one parsed here switches to it, and
            // that color switches to Transparent.
            if (logoPicture.BackColor != ColorTranslator.FromHtml(""))
            {
                logoPicture.BackColor = ColorTranslator.FromHtml("");
            }
            else
            {
                logoPicture.BackColor = Color.Transparent;
            }
        }

        private void OnFilterApplied(object o, EventArgs p)
        {
            // Snapshot of the source items, taken before destCheckList is cleared and refilled.
            List<string> list = SelectionList.Items.Cast<string>().ToList();
            // BeginUpdate and EndUpdate suppress repainting while the list is rebuilt; the items
            // are recreated, so earlier check marks are lost.
            destCheckList.BeginUpdate();
            destCheckList.Items.Clear();
            if (string.IsNullOrEmpty(filterBox.Text))
            {
                destCheckList.Items.Clear();
                destCheckList.Items.AddRange(SelectionList.Items.Cast<string>().ToList().ToArray());
            }
            else
            {
                foreach (string text in list)
                {
                    // Contains is ordinal and case-sensitive: filter "an" keeps "Dana" but not
                    // "ANNA".
                    if (text.Contains(filterBox.Text))
                    {
                        destCheckList.Items.Add(text);
                    }
                }
            }
            destCheckList.EndUpdate();
        }

        private void OnSettingsConfirmed(object o, EventArgs p)
        {
            // Restarts only after OK, so the new process starts with the values
            // ShowConnectionDialog has just saved.
            if (ShowConnectionDialog() == DialogResult.OK)
            {
                Application.Restart();
            }
        }

        // Shows the connection dialog on the current connection; on OK its server, database, user
        // and password are saved where GetSystemIni reads them.
        private DialogResult ShowConnectionDialog()
        {
            DataConnectionDialog dialog = new DataConnectionDialog();
            // dbGlobal may be null; null is then passed as the starting connection string.
            dialog.ConnectionString = libraryServer.dbGlobal?.ConnectionString;
            DialogResult result = DataConnectionDialog.Show(dialog);
            if (result == DialogResult.OK)
            {
                // The builder splits the dialog's connection string into its parts, and each part
                // is stored under its own key in the same section.
                SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder();
                builder.ConnectionString = dialog.ConnectionString;
                DataSetConfigStore store = new DataSetConfigStore();
                store.WriteEncryptedValue("OTOMATIK", "SERVERNAME", builder.DataSource);
                store.WriteEncryptedValue("OTOMATIK", "DATABASENAME", builder.InitialCatalog);
                store.WriteEncryptedValue("OTOMATIK", "SQLUSER", builder.UserID);
                store.WriteEncryptedValue("OTOMATIK", "SQLPASS", builder.Password);
            }
            return result;
        }

        private void OnSaveRequested(object o, EventArgs p)
        {
            // The command text ends with the machine name; it runs only after two Yes answers.
            string text = string.Concat("", Environment.NewLine);
            text = string.Concat(text, "", Environment.NewLine);
            text = string.Concat(text, "", Environment.NewLine);
            text = string.Concat(text, Environment.MachineName);
            if (MessageBox.Show("", "", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
            {
                return;
            }
            if (MessageBox.Show("", "", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
            {
                return;
            }
            // RunCommand's result is compared with the literal: equal shows the information box,
            // anything else shows the error box.
            if (object.Equals(libraryServer.RunCommand(text, null), ""))
            {
                MessageBox.Show("", "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            else
            {
                MessageBox.Show("", "", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        private void OnUpdateStatusTime(object o, EventArgs p)
        {
            DateTime now = DateTime.Now;
            double num = Convert.ToDouble(string.Concat(now.ToString(""), now.ToString(""), now.ToString(""), now.ToString(""))) / 8739.0;
            messageLabel.Text = Math.Round(num, 0).ToString();
        }

        /// <summary>
        /// Loads the list of unauthorized users stored in the matching row, lets the user edit it
        /// in frmUnAutUsers, and writes it back; the outer finally disposes the table on every
        /// path, including the early returns.
        /// </summary>
        private void OnLoadUnAuthUsers(object o, EventArgs p)
        {
            DataTable table = libraryServer.GetDataTable(string.Concat("", searchBox.Text.Replace("'", "''"), ""));
            try
            {
                // Returns at once when KayıtVarmi returns false; the finally still runs.
                if (!libraryServer.KayıtVarmi(table))
                {
                    return;
                }
                // The first row's column holds Base64-encoded JSON; JSON of "null" yields a null
                // model, which checks every user below.
                ModelUnAutUser model = JsonConvert.DeserializeObject<ModelUnAutUser>(Base64Decode(table.Rows[0][""].ToString()));
                frmUnAutUsers form = new frmUnAutUsers();
                try
                {
                    form.SrvLib = libraryServer;
                    form.LoadUsers();
                    for (int i = 0; i < form.chkDestUserList.Items.Count; i++)
                    {
                        if (model == null)
                        {
                            form.chkDestUserList.SetItemChecked(i, true);
                            continue;
                        }
                        SearchCriteria criteria = new SearchCriteria();
                        // Items are read as "label=id", and the trimmed text after the first '='
                        // is the id, e.g. "Operator = 42" gives "42"; an item with no '=' throws
                        // IndexOutOfRangeException.
                        string[] parts = form.chkDestUserList.Items[i].ToString().Split(new char[1] { '=' });
                        criteria.userId = parts[1].Trim();
                        // Users found in the saved list start unchecked and all others start
                        // checked.
                        if (model.UnAutUserList.Find(criteria.Matches) == null)
                        {
                            form.chkDestUserList.SetItemChecked(i, true);
                        }
                        else
                        {
                            form.chkDestUserList.SetItemChecked(i, false);
                        }
                    }
                    if (form.ShowDialog() != DialogResult.OK)
                    {
                        return;
                    }
                    // The list is rebuilt from scratch out of the unchecked items only, which is
                    // the inverse of how it was loaded above.
                    model = new ModelUnAutUser();
                    model.UnAutUserList = new List<UnAutUser>();
                    for (int j = 0; j < form.chkDestUserList.Items.Count; j++)
                    {
                        UnAutUser user = new UnAutUser();
                        if (form.chkDestUserList.GetItemChecked(j))
                        {
                            continue;
                        }
                        user.UserId = form.chkDestUserList.Items[j].ToString().Split(new char[1] { '=' })[1].Trim();
                        model.UnAutUserList.Add(user);
                    }
                    string text = JsonConvert.SerializeObject(model, Formatting.None);
                    // Writes the new Base64 JSON back, keyed by a value taken from the same row
                    // that was read.
                    libraryServer.RunCommand(string.Concat("", Base64Encode(text), "", table.Rows[0][""].ToString()), null);
                }
                finally
                {
                    if (form != null)
                    {
                        form.Dispose();
                    }
                }
            }
            finally
            {
                if (table != null)
                {
                    table.Dispose();
                }
            }
        }

        private void OnFormClosed(object o, EventArgs p)
        {
        }
    }
}
