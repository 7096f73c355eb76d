using Newtonsoft.Json;
using System;
using System.Collections;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace VelnoVik
{
    public partial class Form1 : Form
    {
        private void HandleLoad(object sender, EventArgs e)
        {
            string message = "";
            DataRow[] rows;
            int rowIndex;

            try
            {
                currentUser = categoryCombo.SelectedItem as AppSettings.UserSession;
                codeBox.Text = currentUser.Description;

                if (tabExtender.SelectedIndex == 1)
                {
                    // These two codes cannot be edited on this tab, so the selection is reset to
                    // the first entry and nothing more is loaded.
                    if (currentUser.Code == 99999 || currentUser.Code == 8092)
                    {
                        MessageBox.Show(string.Concat(currentUser.Description, DecryptString(23382)), DecryptString(23452), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        categoryCombo.SelectedIndex = 0;
                        return;
                    }

                    resultGrid.AutoGenerateColumns = false;
                    gridData = libraryServer.GetDataTable(string.Concat(DecryptString(23466), currentUser.Code.ToString(), DecryptString(23548)));
                    resultGrid.DataSource = gridData;
                    searchBox.Text = "";
                    searchBox.Enabled = true;

                    if (currentUser.Code == 401)
                    {
                        searchBox.Text = DecryptString(23578);
                        searchBox.Enabled = false;
                    }
                }

                // When the code has no entry, TryGetValue sets message to null, so the
                // message-specific items below are skipped.
                codeMessages.TryGetValue(currentUser.Code, out message);

                permissionList.Items.Clear();
                permissionList.Items.Add(DecryptString(23620));
                permissionList.Items.Add(DecryptString(23632));
                permissionList.Items.Add(DecryptString(23642));

                if (message == DecryptString(23660))
                {
                    permissionList.Items.Add(DecryptString(23690));
                    permissionList.Items.Add(DecryptString(23730));
                }

                if (currentUser.Code == 99999)
                {
                    permissionList.Items.Add(DecryptString(23776));
                }

                if (currentUser.Code == 301)
                {
                    permissionList.Items.Add(DecryptString(23832));
                }

                if (currentUser.Code == 401)
                {
                    permissionList.Items.Add(DecryptString(23882));
                }

                rows = currentTable.Select(string.Concat(new string[]
                {
                    DecryptString(23922),
                    currentUser.Code.ToString(),
                    DecryptString(23938),
                    Convert.ToInt32(periodCombo.SelectedValue).ToString(),
                    DecryptString(84)
                }));

                // With no stored row for this code and period, the permission items stay unchecked
                // and the other fields keep their earlier values.
                if (rows.Length == 0)
                {
                    return;
                }

                // This assumes recordGrid lists the rows of currentTable in the same order, so a
                // table index can be used as a grid row index.
                rowIndex = currentTable.Rows.IndexOf(rows[0]);
                recordGrid.Rows[rowIndex].Selected = true;
                recordGrid.FirstDisplayedScrollingRowIndex = recordGrid.SelectedRows[0].Index;

                // The options, filter and colour are stored together as one JSON string in a
                // single column, while the address and active flag have their own columns.
                authUser = JsonConvert.DeserializeObject<UserAutModel>(rows[0][DecryptString(23972)].ToString());

                // These checkbox indices depend on permissionList having been rebuilt above in the
                // same order: three common options first, then the code-specific or
                // message-specific items from index 3.
                permissionList.SetItemChecked(0, authUser.Option1);
                permissionList.SetItemChecked(1, authUser.Option2);
                permissionList.SetItemChecked(2, authUser.Option3);
                filterCombo.Text = authUser.FilterText;

                // A profile with no stored colour gets the default colour, and Tag holds the same
                // text so that a later save writes a colour back.
                if (string.IsNullOrEmpty(authUser.PanelColor))
                {
                    colorPanel.BackColor = ColorTranslator.FromHtml(DecryptString(23982));
                    colorPanel.Tag = DecryptString(23982);
                }
                else
                {
                    colorPanel.BackColor = ColorTranslator.FromHtml(authUser.PanelColor);
                    colorPanel.Tag = authUser.PanelColor;
                }

                if (currentUser.Code == 99999)
                {
                    permissionList.SetItemChecked(3, authUser.Option99999);
                }

                if (currentUser.Code == 301)
                {
                    permissionList.SetItemChecked(3, authUser.Option301);
                }

                if (currentUser.Code == 401)
                {
                    permissionList.SetItemChecked(3, authUser.Option401);
                }

                if (message == DecryptString(23660))
                {
                    permissionList.SetItemChecked(3, authUser.MessageOption);
                    permissionList.SetItemChecked(4, authUser.MessageExtraOption);
                }

                addressCombo.Text = rows[0][DecryptString(24004)].ToString();
                enabledCheck.Checked = libraryServer.ToBoolean(rows[0][DecryptString(24016)]);
            }
            catch
            {
            }
        }

        private void SaveRecords(object sender, EventArgs e)
        {
            UserAutModel settings;
            string message;
            string description;
            DataRow record;
            DataRow[] rows;
            ArrayList parameters;

            // Saving requires an address picked from the list, not only typed text.
            if (addressCombo.SelectedIndex == -1)
            {
                MessageBox.Show(DecryptString(24036));
                return;
            }

            settings = new UserAutModel();
            settings.Option1 = permissionList.GetItemChecked(0);
            settings.Option2 = permissionList.GetItemChecked(1);
            settings.Option3 = permissionList.GetItemChecked(2);

            // If Tag was never set, PanelColor stays unset in the saved JSON.
            if (colorPanel.Tag != null)
            {
                settings.PanelColor = colorPanel.Tag.ToString();
            }

            message = "";
            // Only the item that belongs to this code is read from index 3, which mirrors how the
            // list was built on load.
            codeMessages.TryGetValue(currentUser.Code, out message);

            if (message == DecryptString(23660))
            {
                settings.MessageOption = permissionList.GetItemChecked(3);
                settings.MessageExtraOption = permissionList.GetItemChecked(4);
            }

            if (currentUser.Code == 99999)
            {
                settings.Option99999 = permissionList.GetItemChecked(3);
            }

            if (currentUser.Code == 301)
            {
                settings.Option301 = permissionList.GetItemChecked(3);
            }

            if (currentUser.Code == 401)
            {
                settings.Option401 = permissionList.GetItemChecked(3);
            }

            settings.FilterText = filterCombo.Text;

            // A fresh row is used only when no row exists for this code and period; otherwise the
            // existing row is edited in place.
            record = currentTable.NewRow();
            rows = currentTable.Select(string.Concat(new string[]
            {
                DecryptString(23922),
                currentUser.Code.ToString(),
                DecryptString(23938),
                Convert.ToInt32(periodCombo.SelectedValue).ToString(),
                DecryptString(84)
            }));

            if (rows.Length != 0)
            {
                record = rows[0];
            }

            record[DecryptString(24104)] = Convert.ToInt32(periodCombo.SelectedValue);
            record[DecryptString(20044)] = currentUser.Code;
            record[DecryptString(24016)] = enabledCheck.Checked;
            record[DecryptString(20152)] = codeBox.Text;

            description = "";
            codeMessages.TryGetValue(currentUser.Code, out description);
            record[DecryptString(24120)] = description;
            record[DecryptString(24004)] = addressCombo.Text;
            record[DecryptString(23972)] = JsonConvert.SerializeObject(settings, Formatting.None);

            // A new row has to be added to the table, whereas an edited row is already in it and
            // its changes are only accepted.
            if (rows.Length == 0)
            {
                currentTable.Rows.Add(record);
            }
            else
            {
                currentTable.AcceptChanges();
            }

            // The period's rows are deleted in the database first, and the loop below then inserts
            // every row of currentTable, not only the one that was edited.
            libraryServer.ExecuteCommand(string.Concat(DecryptString(24140), Convert.ToInt32(periodCombo.SelectedValue).ToString()), null);

            parameters = new ArrayList();

            for (int rowIndex = 0; rowIndex < currentTable.Rows.Count; rowIndex++)
            {
                // The same list is reused for each row, so it must be cleared before that row's
                // columns are added.
                parameters.Clear();

                for (int columnIndex = 0; columnIndex < currentTable.Columns.Count; columnIndex++)
                {
                    string columnName = currentTable.Columns[columnIndex].ColumnName;

                    // Values that convert to an empty string are left out of the parameter list,
                    // so the procedure receives nothing for those columns.
                    if (currentTable.Rows[rowIndex][columnName].ToString() != "")
                    {
                        libraryServer.AddParameter(parameters, columnName, currentTable.Rows[rowIndex][columnName]);
                    }
                }

                libraryServer.ExecuteProcedure(DecryptString(17160), parameters);
            }
        }
    }
}
