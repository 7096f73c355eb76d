/*
 * Turns a saved source document row into one bank or cash ledger row. The entry points load the
 * row by root and root id and pass its amount to SetTransTypeDebitCredit, which picks the
 * transaction type and puts the amount on the debit or credit side. The new row's ItemNo is one
 * past the highest ItemNo for the same company, period, account and date. Bank rows go through
 * AddBankTransParams and InsertTable, and cash rows go to InsertCashTrans. Each query overwrites
 * the shared dsTemp field, so the source row is taken from it before the next query runs.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;

public partial class GlbLibSrv
{
  public string InsertTable(string tblname, ArrayList SqlParams)
  {
    try
    {
      string first = "";
      string second = "";
      for (int index = 0; index < SqlParams.Count; ++index)
      {
        first += ((SqlParameter) SqlParams[index]).ParameterName.Replace("@", "");
        second += ((SqlParameter) SqlParams[index]).ParameterName;
        // The separator goes only between items, never after the last one.
        if (index < SqlParams.Count - 1)
        {
          first = first + " " + GlbConst.VComma + " ";
          second = second + " " + GlbConst.VComma + " ";
        }
      }
      first = "( " + first + GlbConst.VCloseParen;
      second = "( " + second + GlbConst.VCloseParen;
      string command = "insert into " + tblname + " " + first + " values " + second;
      return this.RunCommand(command, SqlParams);
    }
    catch (SqlException ex)
    {
      this.WriteLog("InsertTable:" + ex.Message.ToString());
      // Both handlers log the message and rethrow it as a plain Exception, so callers see only the
      // text.
      throw new Exception(ex.Message.ToString());
    }
    catch (Exception ex)
    {
      this.WriteLog("InsertTable:" + ex.Message.ToString());
      throw new Exception(ex.Message.ToString());
    }
  }

  /// <summary>
  /// KartName picks the account column set: bank callers pass "16" and cash callers pass "500". A
  /// false return means no ledger row is written.
  /// </summary>
  public bool SetTransTypeDebitCredit(
    int VRoot,
    string KartName,
    ref int VTransType,
    ref double VDebit,
    ref double VCredit,
    double Total)
  {
    // A zero total or zero root posts nothing; a stock transfer (root 304) returns true without
    // touching the ref values, so its caller keeps the type and amounts it sets itself.
    if (Total == 0.0)
      return false;
    if (VRoot == 0)
      return false;
    if (VRoot == rootList.StokTransfer_304 && KartName == "StockTrans")
      return true;
    // Root 852 has a fixed type and always posts the whole total as credit.
    if (VRoot == 852)
    {
      VTransType = 3562;
      VDebit = 0.0;
      VCredit = Total;
      return true;
    }
    // For these two customer roots, card "550" credits and card "500" debits. For example, root
    // 503 with "500" gives type 3514 and Debit = Total.
    if ((VRoot == rootList.MusteriCekGiris_503 || VRoot == rootList.MusteriSenetGiris_511) && (KartName == "550" || KartName == "500"))
    {
      VTransType = VRoot == rootList.MusteriCekGiris_503 ? 3514 : 3533;
      if (KartName == "550")
      {
        VDebit = 0.0;
        VCredit = Total;
      }
      else
      {
        VDebit = Total;
        VCredit = 0.0;
      }
      return true;
    }
    // KartName is spliced into the column names, so "16" reads [16TxnTypeId] and [16Track] from
    // the _Document row whose FrmCode is the root.
    DataTable dataTable = this.GetDataTable("select [" + KartName + "TxnTypeId], [" + KartName + "Track] from _Document where FrmCode = " + VRoot.ToString());
    DataRow row = dataTable.Rows[0];
    VTransType = this.FieldToInt(row[KartName + "TxnTypeId"]);
    VDebit = 0.0;
    VCredit = 0.0;
    // A track of "C" credits the total, and any other value debits it.
    if (row[KartName + "Track"].ToString() == "C")
      VCredit = Total;
    else
      VDebit = Total;
    // An empty track still leaves Debit set, but returning false stops the caller from posting.
    return row[KartName + "Track"].ToString() != "";
  }

  public void BankaHareketOlustur(string VTableName, int VRoot, int VRootId)
  {
    this.dsTemp = this.GetDataTable($"select * from {VTableName} where {this.CompanyWhere() + GlbConst.VAnd} root = {VRoot.ToString()}" + $" and rootid = {VRootId.ToString()}" + "");
    DataRow dr = this.dsTemp.Rows[0];
    double total = this.FieldToFloat(dr["Total"]);
    if (this.dsTemp.Columns.IndexOf("Total") > -1)
      total = this.FieldToFloat(dr["Total"]);
    this.BankaHareketOlustur(dr, VRoot, total);
  }

  /// <summary>
  /// Zero totals and rows whose IsCancel reads "True" post nothing.
  /// </summary>
  public void BankaHareketOlustur(DataRow dr, int VRoot, double Total)
  {
    if (Total == 0.0)
      return;
    if (dr["IsCancel"].ToString() == "True")
      return;
    GlbLibSrv.BankTrans o = new GlbLibSrv.BankTrans();
    if (!this.SetTransTypeDebitCredit(VRoot, "16", ref o.TransType, ref o.Debit, ref o.Credit, Total))
      return;
    o.BankId = this.FieldToInt(dr["BankId"]);
    o.TransDate = this.StrToDateTime(dr["TxnDate"].ToString());
    o.ActId = this.FieldToInt(dr["ActId"]);
    ArrayList SqlParams = new ArrayList();
    this.AddParams(SqlParams, "CompanyID", this.Companyid);
    this.AddParams(SqlParams, "PeriodID", this.Cperiodid);
    this.AddParams(SqlParams, "BankId", o.BankId);
    this.AddParams(SqlParams, "TxnDate", o.TransDate);
    // Numbering is per company, period, bank and transaction date.
    this.dsTemp = this.GetDataTableForParams("select max(ItemNo) as ItemNo from BankTrans where CompanyID = @CompanyID and PeriodID = @PeriodID and BankId = @BankId and TxnDate = @TxnDate", SqlParams);
    o.ItemNo = this.FieldToInt(this.dsTemp.Rows[0]["ItemNo"]) + 1;
    o.Root = VRoot;
    // RootId comes from the source row's ID column, not from the caller.
    o.RootId = this.FieldToInt(dr["ID"]);
    o.RootReceiptNo = dr["No"].ToString();
    o.RootReceiptItemNo = 1;
    o.Description = dr["Description"].ToString();
    o.CurrCode = dr["CurrCode"].ToString();
    o.CurrCodeTrans = o.CurrCode;
    o.CurrDate = this.StrToDateTime(dr["CurrDate"].ToString());
    o.CurrExc = this.StrToFloat(dr["CurrExc"].ToString());
    // The currency amounts copy the local debit and credit unchanged, whatever CurrExc holds.
    o.CurrDebit = o.Debit;
    o.CurrCredit = o.Credit;
    this.AddBankTransParams(o);
  }

  /// <summary>
  /// The parameter names double as BankTrans column names through InsertTable, so renaming one
  /// changes the target column.
  /// </summary>
  private void AddBankTransParams(GlbLibSrv.BankTrans o)
  {
    ArrayList SqlParams = new ArrayList();
    this.AddParams(SqlParams, "CompanyID", this.Companyid);
    this.AddParams(SqlParams, "PeriodID", this.Cperiodid);
    this.AddParams(SqlParams, "ActId", o.ActId);
    this.AddParams(SqlParams, "BankId", o.BankId);
    this.AddParams(SqlParams, "TxnDate", o.TransDate);
    this.AddParams(SqlParams, "ItemNo", o.ItemNo);
    this.AddParams(SqlParams, "TxnTypeId", o.TransType);
    this.AddParams(SqlParams, "Description", o.Description);
    this.AddParams(SqlParams, "RootReceiptNo", o.RootReceiptNo);
    this.AddParams(SqlParams, "RootReceiptItemNo", o.RootReceiptItemNo);
    this.AddParams(SqlParams, "Root", o.Root);
    this.AddParams(SqlParams, "RootID", o.RootId);
    this.AddParams(SqlParams, "Debit", o.Debit);
    this.AddParams(SqlParams, "Credit", o.Credit);
    this.AddParams(SqlParams, "CurrDebit", o.CurrDebit);
    this.AddParams(SqlParams, "CurrCredit", o.CurrCredit);
    this.AddParams(SqlParams, "CurrCode", o.CurrCode);
    this.AddParams(SqlParams, "CurrExc", o.CurrExc);
    this.AddParams(SqlParams, "CurrDate", o.CurrDate);
    this.AddParams(SqlParams, "CurrCodeTrans", o.CurrCodeTrans);
    this.InsertTable("BankTrans", SqlParams);
  }

  public void KasaHareketOlustur(string VTableName, int VRoot, int VRootId)
  {
    this.dsTemp = this.GetDataTable($"select * from {VTableName} where {this.CompanyWhere() + GlbConst.VAnd} root = {VRoot.ToString()}" + $" and rootid = {VRootId.ToString()}" + "");
    DataRow dataRow = this.dsTemp.Rows[0];
    // Cancellation is checked before the amount, so a cancelled row never reaches the type lookup.
    if (dataRow["IsCancel"].ToString() == "True")
      return;
    double total = this.FieldToFloat(dataRow["Total"]);
    if (this.dsTemp.Columns.IndexOf("Total") > -1)
      total = this.FieldToFloat(dataRow["Total"]) - this.FieldToFloat(dataRow["CyAmount"]);
    GlbLibSrv.CashTrans o = new GlbLibSrv.CashTrans();
    // "500" selects the cash columns, and for the two customer roots it takes the debit branch.
    if (!this.SetTransTypeDebitCredit(VRoot, "500", ref o.TransType, ref o.Debit, ref o.Credit, total))
      return;
    o.CashId = this.StrToInt(dataRow["CashId"].ToString());
    o.TransDate = this.StrToDateTime(dataRow["TxnDate"].ToString());
    o.ActId = this.StrToInt(dataRow["ActId"].ToString());
    ArrayList SqlParams = new ArrayList();
    this.AddParams(SqlParams, "CompanyID", this.Companyid);
    this.AddParams(SqlParams, "PeriodID", this.Cperiodid);
    this.AddParams(SqlParams, "CashId", o.CashId);
    this.AddParams(SqlParams, "TxnDate", o.TransDate);
    this.dsTemp = this.GetDataTableForParams("select max(ItemNo) as ItemNo from CashTrans where CompanyID = @CompanyID and PeriodID = @PeriodID and CashId = @CashId and TxnDate = @TxnDate", SqlParams);
    // Numbering is per company, period, cash account and transaction date.
    o.ItemNo = this.StrToInt(this.dsTemp.Rows[0]["ItemNo"].ToString()) + 1;
    o.Root = VRoot;
    // Unlike the bank path, RootId here is the rootid the row was looked up by.
    o.RootId = VRootId;
    o.RootReceiptNo = dataRow["No"].ToString();
    o.RootReceiptItemNo = 1;
    o.Description = dataRow["Description"].ToString();
    o.CurrCode = dataRow["CurrCode"].ToString();
    o.CurrCodeTrans = o.CurrCode;
    o.CurrDate = this.StrToDateTime(dataRow["CurrDate"].ToString());
    o.CurrExc = this.StrToFloat(dataRow["CurrExc"].ToString());
    o.CurrDebit = o.Debit;
    o.CurrCredit = o.Credit;
    this.InsertCashTrans(o);
  }
}
