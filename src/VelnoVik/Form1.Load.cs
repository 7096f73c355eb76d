/*
 * Fills a settings form when it loads, choosing what to fill from the selected index of
 * tabExtender. On tab 2 it reads a configuration table through libraryServer and copies its first
 * row into check boxes, text boxes and combo boxes. On tabs 0 and 1 it moves the single
 * categoryCombo into that tab's layout. Dispose releases the designer's component container before
 * the base form cleans up.
 */
using HtmlAgilityPack;
using Newtonsoft.Json;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Drawing.Imaging;
using System.IO.Compression;
using System.Security.Cryptography;
using System.Security.Policy;
using System.Windows.Forms;


namespace VelnoVik
{
    public partial class Form1 : System.Windows.Forms.Form
    {
        /// <summary>
        /// Handles indexes 0, 1 and 2 in separate if blocks; any other index only updates
        /// debugCheck's enabled state.
        /// </summary>
        private void OnFormLoad(object sender, System.EventArgs e)
        {
            // Runs for every index, so debugCheck is disabled whenever tab 1 is not selected.
            this.debugCheck.Enabled = (this.tabExtender.SelectedIndex == 1);
            if (this.tabExtender.SelectedIndex == 2)
            {
                // Set before the table is read, so startDateTextBox is filled even if the query
                // returns no record.
                this.startDateTextBox.Text = this.libraryServer.XmlDegerAl(GlbLibSrv.GetString(2002), GlbLibSrv.GetString(24918));
                // The try/finally disposes the table even if a field conversion below throws
                // partway through.
                System.Data.DataTable _dtbConfig = this.libraryServer.GetDataTable(GlbLibSrv.GetString(31934));
                try
                {
                    // Only row 0 is read, so any further rows are ignored; when KayıtVarmi returns
                    // false, only deviceComboBox is set, to index 0, and every other control keeps
                    // its current value.
                    if (this.libraryServer.KayıtVarmi(_dtbConfig))
                    {
                        // Flags go through FieldToBoolean and plain text fields through ToString,
                        // so each control takes its stored column value as it is.
                        this.enableCheckBox.Checked = this.libraryServer.FieldToBoolean(_dtbConfig.Rows[0][GlbLibSrv.GetString(24870)]);
                        this.includeInactiveCheckBox.Checked = this.libraryServer.FieldToBoolean(_dtbConfig.Rows[0][GlbLibSrv.GetString(18834)]);
                        this.compactCheck.Checked = this.libraryServer.FieldToBoolean(_dtbConfig.Rows[0][GlbLibSrv.GetString(31994)]);
                        this.autoStartCheckBox.Checked = this.libraryServer.FieldToBoolean(_dtbConfig.Rows[0][GlbLibSrv.GetString(18796)]);
                        this.backupCheckBox.Checked = this.libraryServer.FieldToBoolean(_dtbConfig.Rows[0][GlbLibSrv.GetString(18956)]);
                        this.adminCheckBox.Checked = this.libraryServer.FieldToBoolean(_dtbConfig.Rows[0][GlbLibSrv.GetString(18866)]);
                        this.activeOnlyCheckBox.Checked = this.libraryServer.FieldToBoolean(_dtbConfig.Rows[0][GlbLibSrv.GetString(24892)]);
                        this.activeCheck.Checked = this.libraryServer.FieldToBoolean(_dtbConfig.Rows[0][GlbLibSrv.GetString(18438)]);
                        this.activeCheckBox.Checked = this.libraryServer.FieldToBoolean(_dtbConfig.Rows[0][GlbLibSrv.GetString(18510)]);
                        // The stored column is passed through Base64Decode before it is shown, so
                        // hostBox displays the decoded text.
                        this.hostBox.Text = this.Base64Decode(_dtbConfig.Rows[0][GlbLibSrv.GetString(18380)].ToString());
                        // Assigning a ComboBox SelectedIndex outside its item range throws
                        // ArgumentOutOfRangeException, so the stored number must match an existing
                        // item.
                        this.deviceComboBox.SelectedIndex = this.libraryServer.FieldToInt(_dtbConfig.Rows[0][GlbLibSrv.GetString(18416)]);
                        this.compressCheck.Checked = this.libraryServer.FieldToBoolean(_dtbConfig.Rows[0][GlbLibSrv.GetString(18532)]);
                        this.resetCheckBox.Checked = this.libraryServer.FieldToBoolean(_dtbConfig.Rows[0][GlbLibSrv.GetString(18604)]);
                        // Set through Text rather than an index, so the stored value appears even
                        // if it is not one of the listed items.
                        this.sizeCombo.Text = _dtbConfig.Rows[0][GlbLibSrv.GetString(18640)].ToString();
                        this.groupByUserCheckBox.Checked = this.libraryServer.FieldToBoolean(_dtbConfig.Rows[0][GlbLibSrv.GetString(19010)]);
                        this.addressBox.Text = _dtbConfig.Rows[0][GlbLibSrv.GetString(19102)].ToString();
                        this.phoneBox.Text = _dtbConfig.Rows[0][GlbLibSrv.GetString(19164)].ToString();
                        this.emailBox.Text = _dtbConfig.Rows[0][GlbLibSrv.GetString(19206)].ToString();
                        this.descriptionTextBox.Text = _dtbConfig.Rows[0][GlbLibSrv.GetString(19238)].ToString();
                        this.departmentTextBox.Text = _dtbConfig.Rows[0][GlbLibSrv.GetString(19268)].ToString();
                        this.departmentBox.Text = _dtbConfig.Rows[0][GlbLibSrv.GetString(19298)].ToString();
                        this.cityBox.Text = _dtbConfig.Rows[0][GlbLibSrv.GetString(19326)].ToString();
                        this.compressCheckBox.Checked = this.libraryServer.FieldToBoolean(_dtbConfig.Rows[0][GlbLibSrv.GetString(19408)]);
                        this.adminCheck.Checked = this.libraryServer.FieldToBoolean(_dtbConfig.Rows[0][GlbLibSrv.GetString(19368)]);
                        this.readOnlyCheck.Checked = this.libraryServer.FieldToBoolean(_dtbConfig.Rows[0][GlbLibSrv.GetString(19444)]);
                        this.customerFilterTextBox.Text = _dtbConfig.Rows[0][GlbLibSrv.GetString(19054)].ToString();
                    }
                    else
                        this.deviceComboBox.SelectedIndex = 0;
                }
                finally
                {
                    // The null check keeps the finally block from throwing if GetDataTable
                    // returned null.
                    if (_dtbConfig != null)
                        _dtbConfig.Dispose();
                }
            }
            if (this.tabExtender.SelectedIndex == 1)
            {
                // A control has only one parent, so moving categoryCombo here takes it out of any
                // other layout; its selection is then reset to the first item.
                this.categoryCombo.Parent = this.aboutLayout;
                this.categoryCombo.SelectedIndex = 0;
            }
            if (this.tabExtender.SelectedIndex == 0)
            {
                // Moves the same combo back into the main layout for tab 0 and again selects its
                // first item.
                this.categoryCombo.Parent = this.mainLayoutPanel;
                this.categoryCombo.SelectedIndex = 0;
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Uses the non-short-circuit &, so both sides are evaluated, but components is
            // disposed only on an explicit Dispose call and only when it exists.
            if (disposing & this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

    }
}
