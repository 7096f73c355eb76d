/*
 * Loads the layout rows for the id selected in periodCombo into currentTable, shows them in
 * recordGrid, and writes them back one stored-procedure call per row. The delete, save and copy
 * paths share the same write loop. That loop builds a parameter list from each row's non-empty
 * columns and calls sp_s_mobile_mapadelinhasv2. The dataLoaded flag, set by MarkDataLoaded, gates
 * whether LoadLayoutRows and RefreshDataTable query the database. currentTable is the shared
 * state: the loaders fill it and the write paths read it.
 */
using System;
using System.Collections;
using System.Data;
using System.Linq;
using System.Windows.Forms;

namespace VelnoVik
{
  public partial class Form1 : Form
  {
    private void DeleteLayoutRow(object o, EventArgs p)
    {
      // Returns early when the table has no rows or the grid's current row index is -1.
      if (this.currentTable.Rows == null || this.currentTable.Rows.Count <= 0 || this.recordGrid.CurrentRow.Index == -1)
      {
        return;
      }
      // Removes the DataRow behind the grid's current row, so the bound grid drops it as well;
      // every remaining row is then sent again.
      this.currentTable.Rows.Remove(((DataRowView)this.recordGrid.CurrentRow.DataBoundItem).Row);
      this.libraryServer.RunCommand("" + Convert.ToInt32(this.periodCombo.SelectedValue).ToString(), null);
      ArrayList arrayList = new ArrayList();
      for (int i = 0; i < this.currentTable.Rows.Count; i++)
      {
        // The list is reused, so it is cleared per row and each call carries only that row's
        // parameters.
        arrayList.Clear();
        for (int j = 0; j < this.currentTable.Columns.Count; j++)
        {
          string columnName = this.currentTable.Columns[j].ColumnName;
          // DBNull prints as an empty string, so null columns are left out of the parameter list.
          if (this.currentTable.Rows[i][columnName].ToString() != "")
          {
            this.libraryServer.AddParams(arrayList, columnName, this.currentTable.Rows[i][columnName]);
          }
        }
        // One call per row, with the result discarded: three remaining rows mean three calls.
        this.libraryServer.GetDataTableForCTParam("sp_s_mobile_mapadelinhasv2", CommandType.StoredProcedure, arrayList);
      }
    }

    private void MarkDataLoaded(object o, EventArgs p)
    {
      // Lets LoadLayoutRows and RefreshDataTable query instead of reusing the current table.
      this.dataLoaded = true;
    }

    private void SaveLayoutRows(object o, EventArgs p)
    {
      ArrayList arrayList = new ArrayList();
      for (int i = 0; i < this.currentTable.Rows.Count; i++)
      {
        arrayList.Clear();
        for (int j = 0; j < this.currentTable.Columns.Count; j++)
        {
          string columnName = this.currentTable.Columns[j].ColumnName;
          if (this.currentTable.Rows[i][columnName].ToString() != "")
          {
            this.libraryServer.AddParams(arrayList, columnName, this.currentTable.Rows[i][columnName]);
          }
        }
        this.libraryServer.GetDataTableForCTParam("sp_s_mobile_mapadelinhasv2", CommandType.StoredProcedure, arrayList);
      }
    }

    private void RefreshDataTable(object o, EventArgs p)
    {
      if (this.dataLoaded)
      {
        // Without the flag, the grid is rebound to whatever currentTable already holds.
        this.currentTable = this.libraryServer.GetDataTable("select * from mob_tb_layoutsv2 where layid =" + Convert.ToInt32(this.periodCombo.SelectedValue).ToString());
      }
      this.recordGrid.DataSource = this.currentTable;
    }

    private void OnRecordCellClick(object o, DataGridViewCellEventArgs p)
    {
    }

    private void OnRecordCellValueChanged(object o, DataGridViewCellEventArgs p)
    {
      // One connection covers the whole handler; an error is logged and falls through to
      // CloseConnection.
      this.libraryServer.Connectdb();
      try
      {
        // An edit in column 1 negates the stored flag, writes it back into the row, and passes it
        // to RunCommand as 1 or 0.
        if (p.ColumnIndex == 1)
        {
          DataRow row = ((DataRowView)this.recordGrid.Rows[p.RowIndex].DataBoundItem).Row;
          bool value = !this.libraryServer.FieldToBoolean(row[""]);
          row[""] = value;
          this.libraryServer.RunCommand("" + (value ? 1 : 0).ToString() + "" + row[""].ToString() + "" + row[""].ToString(), null);
        }
        if (p.RowIndex > -1)
        {
          // Each item is selected in turn until the row's field equals the current user's id. If
          // none matches, the combo is left on its last item.
          for (int i = 0; i < this.categoryCombo.Items.Count; i++)
          {
            this.categoryCombo.SelectedItem = this.categoryCombo.Items[i];
            int userId = this.currentUser.Id;
            if (this.libraryServer.FieldToInt(((DataRowView)this.recordGrid.Rows[p.RowIndex].DataBoundItem).Row[""]) == userId)
            {
              this.categoryCombo.SelectedIndex = i;
              this.LoadSelectedCode(this.categoryCombo, p);
              break;
            }
          }
        }
      }
      catch (Exception ex)
      {
        this.libraryServer.WriteLog("OnRecordCellValueChanged:" + ex.Message);
      }
      // Runs after both success and a logged exception, closing the connection opened above.
      this.libraryServer.CloseConnection();
    }

    private void ToggleSplitterPanel(object o, EventArgs p)
    {
      // Panel 1 is shown only while tab index 1 is selected.
      this.mainSplitter.Panel1Collapsed = !(this.mainTabs.SelectedIndex == 1);
    }

    private void LoadLayoutRows(object o, EventArgs p)
    {
      if (!this.dataLoaded)
      {
        return;
      }
      this.currentTable = this.libraryServer.GetDataTable("select * from mob_tb_layoutsv2 where layid =" + Convert.ToInt32(this.periodCombo.SelectedValue).ToString());
      this.recordGrid.DataSource = this.currentTable;
      using (DataTable table = this.libraryServer.GetDataTable("" + Convert.ToInt32(this.periodCombo.SelectedValue).ToString() + ""))
      {
        // destCheckList is cleared and refilled only when KayıtVarmi returns true; otherwise it
        // keeps its earlier items.
        if (this.libraryServer.KayıtVarmi(table))
        {
          this.destCheckList.Items.Clear();
          for (int i = 0; i < table.Rows.Count; i++)
          {
            // CopyRowsToDestinations later reads the piece after the first '=' in this text, so
            // that piece must hold a number.
            this.destCheckList.Items.Add(table.Rows[i][""].ToString() + "" + table.Rows[i][""].ToString());
          }
        }
      }
      this.mainTabs.SelectedIndex = 1;
      // The list is cleared first, so each load lists the destinations once.
      this.SelectionList.Items.Clear();
      this.SelectionList.Items.AddRange(this.destCheckList.Items.Cast<string>().ToList().ToArray());
    }

    private void ShowFeatureTab(object o, EventArgs p)
    {
      this.mainTabs.SelectedIndex = 2;
      this.featureLabel.Text = this.periodCombo.Text + "";
    }

    private void SelectPreviousTab(object o, EventArgs p)
    {
      this.mainTabs.SelectedIndex = this.mainTabs.SelectedIndex - 1;
    }

    private void CopyRowsToDestinations(object o, EventArgs p)
    {
      for (int i = 0; i < this.destCheckList.Items.Count; i++)
      {
        if (!this.destCheckList.GetItemChecked(i))
        {
          continue;
        }
        DataTable table = this.currentTable;
        string value = this.destCheckList.GetItemText(this.destCheckList.Items[i]).Split(new char[] { '=' })[1];
        for (int j = 0; j < table.Rows.Count; j++)
        {
          // table is currentTable itself, so the column keeps the last destination's value, and
          // the grid sees it too.
          table.Rows[j][""] = value;
        }
        this.libraryServer.RunCommand("" + Convert.ToInt32(value).ToString(), null);
        ArrayList arrayList = new ArrayList();
        for (int k = 0; k < table.Rows.Count; k++)
        {
          arrayList.Clear();
          for (int l = 0; l < table.Columns.Count; l++)
          {
            string columnName = table.Columns[l].ColumnName;
            if (table.Rows[k][columnName].ToString() != "")
            {
              this.libraryServer.AddParams(arrayList, columnName, table.Rows[k][columnName]);
            }
          }
          // Calls multiply: two checked destinations over five rows make ten procedure calls.
          this.libraryServer.GetDataTableForCTParam("sp_s_mobile_mapadelinhasv2", CommandType.StoredProcedure, arrayList);
        }
      }
      // Shown once after the loop, even when no destination was checked.
      MessageBox.Show("");
    }
  }
}
