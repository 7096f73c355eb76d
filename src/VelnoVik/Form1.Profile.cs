/*
 * Loads and saves per-code settings on this form. The load handler takes the current item from
 * categoryCombo and, when the second tab is open, fills resultGrid. It then rebuilds
 * permissionList and, if currentTable has a row for that code and period, fills the checklist and
 * other controls from that row's JSON column. The save handler reads the same checklist positions
 * into a UserAutModel, updates or adds the row in currentTable, runs one command for the period
 * and sends every table row to a stored procedure. Both handlers rely on currentUser, codeMessages
 * and the same item order in permissionList.
 */
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace VelnoVik
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Any exception is only logged, so the controls can be left partly filled.
        /// </summary>
        private void LoadSelectedCode(object sender, EventArgs e)
        {
            string message = "";
            DataRow[] rows;
            int rowIndex;

            try
            {
                // If the item is not a UserSession, currentUser becomes null and the next line
                // throws into the catch block.
                currentUser = categoryCombo.SelectedItem as AppSettings.UserSession;
                codeBox.Text = currentUser.Description;

                // resultGrid is reloaded only while the tab at index 1 is selected.
                if (tabExtender.SelectedIndex == 1)
                {
                    // For these two codes a message is shown, the combo goes back to its first
                    // item and nothing more is loaded.
                    if (currentUser.Code == 99999 || currentUser.Code == 8092)
                    {
                        MessageBox.Show(string.Concat(currentUser.Description, GlbLibSrv.GetString(23382)), GlbLibSrv.GetString(23452), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        categoryCombo.SelectedIndex = 0;
                        return;
                    }

                    // With AutoGenerateColumns off, the grid shows only the columns already
                    // defined on it.
                    resultGrid.AutoGenerateColumns = false;
                    gridData = libraryServer.GetDataTable(string.Concat(GlbLibSrv.GetString(23466), currentUser.Code.ToString(), GlbLibSrv.GetString(23548)));
                    resultGrid.DataSource = gridData;
                    searchBox.Text = "";
                    searchBox.Enabled = true;

                    if (currentUser.Code == 401)
                    {
                        searchBox.Text = GlbLibSrv.GetString(23578);
                        searchBox.Enabled = false;
                    }
                }

                // If the code has no entry, message becomes null and the checks against it below
                // are false.
                codeMessages.TryGetValue(currentUser.Code, out message);

                // Positions 0 to 2 always receive the Add, Delete and Edit flags. Positions 3 and
                // 4 hold extras that depend on the code. For a code that gets both the
                // message-based items and a code-specific item, the code-specific item lands at
                // position 5.
                permissionList.Items.Clear();
                permissionList.Items.Add(GlbLibSrv.GetString(23620));
                permissionList.Items.Add(GlbLibSrv.GetString(23632));
                permissionList.Items.Add(GlbLibSrv.GetString(23642));

                if (message == GlbLibSrv.GetString(23660))
                {
                    permissionList.Items.Add(GlbLibSrv.GetString(23690));
                    permissionList.Items.Add(GlbLibSrv.GetString(23730));
                }

                if (currentUser.Code == 99999)
                {
                    permissionList.Items.Add(GlbLibSrv.GetString(23776));
                }

                if (currentUser.Code == 301)
                {
                    permissionList.Items.Add(GlbLibSrv.GetString(23832));
                }

                if (currentUser.Code == 401)
                {
                    permissionList.Items.Add(GlbLibSrv.GetString(23882));
                }

                // Selects the stored row for the current code and the selected period.
                // Convert.ToInt32 turns a null SelectedValue into 0.
                rows = currentTable.Select(string.Concat(new string[]
                {
                    GlbLibSrv.GetString(23922),
                    currentUser.Code.ToString(),
                    GlbLibSrv.GetString(23938),
                    Convert.ToInt32(periodCombo.SelectedValue).ToString(),
                    GlbLibSrv.GetString(84)
                }));

                // If there is no stored row, the checklist stays unchecked and the color, folder,
                // address and enabled controls keep their earlier values.
                if (rows.Length == 0)
                {
                    return;
                }

                // The grid row bound to the stored row is selected, in whatever order recordGrid
                // is sorted.
                rowIndex = recordGrid.Rows.Cast<DataGridViewRow>().First(r => (r.DataBoundItem as DataRowView)?.Row == rows[0]).Index;
                recordGrid.Rows[rowIndex].Selected = true;
                // Scrolls the grid so that the selected row is the top visible row.
                recordGrid.FirstDisplayedScrollingRowIndex = recordGrid.SelectedRows[0].Index;

                authUser = JsonConvert.DeserializeObject<UserAutModel>(rows[0][GlbLibSrv.GetString(23972)].ToString());

                permissionList.SetItemChecked(0, authUser.Add);
                permissionList.SetItemChecked(1, authUser.Delete);
                permissionList.SetItemChecked(2, authUser.Edit);
                filterCombo.Text = authUser.Folder;

                // An empty color falls back to a fixed value. It is stored in Tag too, because
                // SaveRecords reads the color from Tag.
                if (string.IsNullOrEmpty(authUser.buttonhtmlcolor))
                {
                    colorPanel.BackColor = ColorTranslator.FromHtml(GlbLibSrv.GetString(23982));
                    colorPanel.Tag = GlbLibSrv.GetString(23982);
                }
                else
                {
                    colorPanel.BackColor = ColorTranslator.FromHtml(authUser.buttonhtmlcolor);
                    colorPanel.Tag = authUser.buttonhtmlcolor;
                }

                // Position 3 means a different flag for each code, matching the item added for
                // that code above.
                if (currentUser.Code == 99999)
                {
                    permissionList.SetItemChecked(3, authUser.CRMAllAct);
                }

                if (currentUser.Code == 301)
                {
                    permissionList.SetItemChecked(3, authUser.BuyPriceView);
                }

                if (currentUser.Code == 401)
                {
                    permissionList.SetItemChecked(3, authUser.ActRemView);
                }

                // This block runs last, so when it applies its value overwrites any code-specific
                // value set at position 3.
                if (message == GlbLibSrv.GetString(23660))
                {
                    permissionList.SetItemChecked(3, authUser.isCanDiscount);
                    permissionList.SetItemChecked(4, authUser.isAbleChangePrice);
                }

                addressCombo.Text = rows[0][GlbLibSrv.GetString(24004)].ToString();
                enabledCheck.Checked = libraryServer.FieldToBoolean(rows[0][GlbLibSrv.GetString(24016)]);
            }
            catch (Exception ex)
            {
                // Only the exception message is logged, with the method name in front.
                libraryServer.WriteLog("LoadSelectedCode:" + ex.Message);
            }
        }

        /// <summary>
        /// Needs currentUser set by LoadSelectedCode, and the checklist must still have the item
        /// order that LoadSelectedCode built.
        /// </summary>
        private void SaveRecords(object sender, EventArgs e)
        {
            UserAutModel settings;
            string message;
            string description;
            DataRow record;
            DataRow[] rows;
            ArrayList parameters;

            // An address typed in but not chosen from the list gives SelectedIndex -1 and stops
            // the save.
            if (addressCombo.SelectedIndex == -1)
            {
                MessageBox.Show(GlbLibSrv.GetString(24036));
                return;
            }

            // Any property not set below keeps the default of a new UserAutModel, so flags for
            // other codes are not kept.
            settings = new UserAutModel();
            settings.Add = permissionList.GetItemChecked(0);
            settings.Delete = permissionList.GetItemChecked(1);
            settings.Edit = permissionList.GetItemChecked(2);

            // If Tag was never set, buttonhtmlcolor stays unset in the saved JSON.
            if (colorPanel.Tag != null)
            {
                settings.buttonhtmlcolor = colorPanel.Tag.ToString();
            }

            message = "";
            // Uses the same lookup as LoadSelectedCode, so positions 3 and 4 are read back under
            // the same meaning they were shown with.
            codeMessages.TryGetValue(currentUser.Code, out message);

            if (message == GlbLibSrv.GetString(23660))
            {
                settings.isCanDiscount = permissionList.GetItemChecked(3);
                settings.isAbleChangePrice = permissionList.GetItemChecked(4);
            }

            if (currentUser.Code == 99999)
            {
                settings.CRMAllAct = permissionList.GetItemChecked(3);
            }

            if (currentUser.Code == 301)
            {
                settings.BuyPriceView = permissionList.GetItemChecked(3);
            }

            if (currentUser.Code == 401)
            {
                settings.ActRemView = permissionList.GetItemChecked(3);
            }

            settings.Folder = filterCombo.Text;

            // The new detached row is used only when no row exists yet for this code and period.
            record = currentTable.NewRow();
            rows = currentTable.Select(string.Concat(new string[]
            {
                GlbLibSrv.GetString(23922),
                currentUser.Code.ToString(),
                GlbLibSrv.GetString(23938),
                Convert.ToInt32(periodCombo.SelectedValue).ToString(),
                GlbLibSrv.GetString(84)
            }));

            // A matching row is edited in place rather than added again.
            if (rows.Length != 0)
            {
                record = rows[0];
            }

            record[GlbLibSrv.GetString(24104)] = Convert.ToInt32(periodCombo.SelectedValue);
            record[GlbLibSrv.GetString(20044)] = currentUser.Code;
            record[GlbLibSrv.GetString(24016)] = enabledCheck.Checked;
            record[GlbLibSrv.GetString(20152)] = codeBox.Text;

            description = "";
            codeMessages.TryGetValue(currentUser.Code, out description);
            record[GlbLibSrv.GetString(24120)] = description;
            record[GlbLibSrv.GetString(24004)] = addressCombo.Text;
            // Stores the settings as compact JSON in the column that LoadSelectedCode reads back.
            record[GlbLibSrv.GetString(23972)] = JsonConvert.SerializeObject(settings, Formatting.None);

            // Only a new row has to be added. After AcceptChanges every row is marked unchanged,
            // and the edited row keeps its new values.
            if (rows.Length == 0)
            {
                currentTable.Rows.Add(record);
            }
            else
            {
                currentTable.AcceptChanges();
            }

            // This command runs for the selected period before any row is sent.
            libraryServer.RunCommand(string.Concat(GlbLibSrv.GetString(24140), Convert.ToInt32(periodCombo.SelectedValue).ToString()), null);

            parameters = new ArrayList();

            // Every row in currentTable is sent, not only the edited one, with one stored
            // procedure call per row.
            for (int rowIndex = 0; rowIndex < currentTable.Rows.Count; rowIndex++)
            {
                parameters.Clear();

                for (int columnIndex = 0; columnIndex < currentTable.Columns.Count; columnIndex++)
                {
                    string columnName = currentTable.Columns[columnIndex].ColumnName;

                    // Values whose text is empty, including DBNull, are left out of that row's
                    // parameters.
                    if (currentTable.Rows[rowIndex][columnName].ToString() != "")
                    {
                        libraryServer.AddParams(parameters, columnName, currentTable.Rows[rowIndex][columnName]);
                    }
                }

                libraryServer.GetDataTableForCTParam(GlbLibSrv.GetString(17160), CommandType.StoredProcedure, parameters);
            }
        }
    }
}
