/*
 * Creates account transaction rows, writes log files and wraps a few database and schema helpers.
 * The table-name overload of CariHareketOlustur loads one source row and derives a total, then
 * hands both to the row overload. The row overload builds an ActTrans, numbers it after the
 * highest existing item and passes it to InsertTransaction, which inserts it into ACT_DEKONT. Both
 * overloads reuse the shared dsTemp field and read Companyid and Cperiodid from instance state.
 * WriteLog keeps a writingLog flag so a log call made while another is writing returns without
 * writing.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Reflection.Emit;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

public partial class GlbLibSrv
{
    /// <summary>
    /// Returns without inserting anything when CFATIRSCARIVN holds "VALUE" or when
    /// SetTransTypeDebitCredit returns false; otherwise exactly one ACT_DEKONT row is written.
    /// </summary>
    public void CariHareketOlustur(DataRow dr, int VRoot, double Total, int VTransType = 0)
    {
        // The IndexOf check lets rows from tables that lack this column through, instead of
        // throwing on the indexer.
        if (dr.Table.Columns.IndexOf("CFATIRSCARIVN") > -1)
        {
            if (dr["CFATIRSCARIVN"].ToString() == "VALUE")
            {
                return;
            }
        }

        ActTrans T = new ActTrans();
        // The fields are passed by ref, so the helper fills TransType, Debit and Credit on T
        // directly from Total.
        if (!SetTransTypeDebitCredit(VRoot, "CREFKOD", ref T.TransType, ref T.Debit, ref T.Credit, Total))
        {
            return;
        }

        // Only a positive VTransType overrides the type; the default 0 keeps the helper's choice.
        if (VTransType > 0)
        {
            T.TransType = VTransType;
        }

        // For root 852 the transaction id comes from IFATIRSTABLOID; every other root uses
        // IDEKONTMAIN.
        if (VRoot == 852)
        {
            T.ActId = StrToInt(dr["IFATIRSTABLOID"].ToString());
        }
        else
        {
            T.ActId = StrToInt(dr["IDEKONTMAIN"].ToString());
        }

        T.TransDate = FieldToDateTime(dr["DEKONTTARIH"]);

        ArrayList lp = new ArrayList();
        AddParams(lp, "FIRMAID", Companyid);
        AddParams(lp, "CREFID", Cperiodid);
        AddParams(lp, "IDEKONTMAIN", T.ActId);
        AddParams(lp, "DEKONTTARIH", T.TransDate);
        // The item number is one past the highest counter for the same company, period, main id
        // and date. If the highest existing counter is 3, this row gets 4.
        dsTemp = GetDataTableForParams("SELECT MAX(IRSRRECORDCOUNTER) IRSRRECORDCOUNTER FROM ACT_DEKONT WHERE FIRMAID=@FIRMAID AND CREFID=@CREFID AND IDEKONTMAIN=@IDEKONTMAIN AND DEKONTTARIH=@DEKONTTARIH", lp);
        T.ItemNo = StrToInt(dsTemp.Rows[0]["IRSRRECORDCOUNTER"].ToString()) + 1;

        T.Description = dr["ACIKLAMA"].ToString();
        T.EmployeeId = StrToInt(WebSaticiId);
        T.CurrCode = SystemDoviz;
        T.CurrDate = GetDate();
        T.CurrExc = 1;
        T.DepotId = 0;
        // DepotId stays 0 unless the row carries IHAREKETTTIPI.
        if (dr.Table.Columns.IndexOf("IHAREKETTTIPI") > -1)
        {
            T.DepotId = FieldToInt(dr["IHAREKETTTIPI"]);
        }

        // The currency amounts copy the base amounts because the currency is SystemDoviz and the
        // rate is fixed at 1.
        T.CurrDebit = T.Debit;
        T.CurrCredit = T.Credit;
        T.Root = FieldToInt(dr["IACTTRANSTYPE"]);
        // For root 852 the stored root is 852 itself rather than the row's IACTTRANSTYPE.
        if (VRoot == 852)
        {
            T.Root = VRoot;
        }

        T.RootId = FieldToInt(dr["IFATIRSTABLOID"]);
        T.RootReceiptItemNo = 1;
        // The receipt number falls back in order: IRSALIYENO, then IIRSALIYENO, then the root id
        // as text.
        if (dr.Table.Columns.IndexOf("IRSALIYENO") > -1)
        {
            T.RootReceiptNo = dr["IRSALIYENO"].ToString();
        }
        else if (dr.Table.Columns.IndexOf("IIRSALIYENO") > -1)
        {
            T.RootReceiptNo = dr["IIRSALIYENO"].ToString();
        }
        else
        {
            T.RootReceiptNo = dr["IFATIRSTABLOID"].ToString();
        }

        InsertTransaction(T);
    }

    /// <summary>
    /// Loads the first matching row from VTableName and derives the total before calling the row
    /// overload; dr stays usable after dsTemp is overwritten there, because the row keeps its own
    /// table.
    /// </summary>
    public void CariHareketOlustur(string VTableName, int VRoot, int VRootId)
    {
        DataRow dr;
        double Total;
        // Rows for non-852 roots are also filtered by IFATIRSTABLO; root 852 matches on company
        // and root id alone.
        if (VRoot != 852)
        {
            dsTemp = GetDataTable("SELECT * FROM " + VTableName + " WHERE FIRMAID=" + Companyid + " AND IFATIRSTABLO=" + VRoot + " AND IFATIRSTABLOID=" + VRootId);
        }
        else
        {
            dsTemp = GetDataTable("SELECT * FROM " + VTableName + " WHERE FIRMAID=" + Companyid + " AND IFATIRSTABLOID=" + VRootId);
        }

        // With no matching row, nothing is created.
        if (!KayıtVarmi(dsTemp))
        {
            return;
        }

        dr = dsTemp.Rows[0];
        Total = 0;
        // Non-852 roots take PESIN_2 as the total, while root 852 adds both amount columns, so 40
        // and 60 give 100.
        if (VRoot != 852)
        {
            Total = StrToFloat(dr["PESIN_2"].ToString());
        }
        else
        {
            Total = StrToFloat(dr["DTLALACAKTUTAR"].ToString()) + StrToFloat(dr["DTLBORCTUTAR"].ToString());
        }

        CariHareketOlustur(dr, VRoot, Total);
    }

    /// <summary>
    /// Maps each ActTrans field to its ACT_DEKONT column; RECORDDATE is taken from GetDateTime at
    /// insert time, not from the transaction.
    /// </summary>
    private void InsertTransaction(GlbLibSrv.ActTrans o)
    {
        ArrayList lp = new ArrayList();
        AddParams(lp, "FIRMAID", Companyid);
        AddParams(lp, "CREFID", Cperiodid);
        AddParams(lp, "IDEKONTMAIN", o.ActId);
        AddParams(lp, "DEKONTTARIH", o.TransDate);
        AddParams(lp, "IRSRRECORDCOUNTER", o.ItemNo);
        AddParams(lp, "IACTTRANSTYPE", o.TransType);
        AddParams(lp, "ACIKLAMA", o.Description);
        AddParams(lp, "IEMPLOYEECODEID", o.EmployeeId);
        AddParams(lp, "IFATIRSTABLO", o.Root);
        AddParams(lp, "IFATIRSTABLOID", o.RootId);
        AddParams(lp, "IDEKONTNO", o.RootReceiptNo);
        AddParams(lp, "IRSIRSALIYENO", o.RootReceiptItemNo);
        AddParams(lp, "DTLBORCTUTAR", o.Debit);
        AddParams(lp, "DTLALACAKTUTAR", o.Credit);
        AddParams(lp, "DTLKASABORCTUTAR", o.CurrDebit);
        AddParams(lp, "DTLKASAALACAKTUTAR", o.CurrCredit);
        AddParams(lp, "CREFKOD", o.CurrCode);
        AddParams(lp, "DEKONTDEVIZKUR", o.CurrExc);
        AddParams(lp, "DEKONTDEVIZTARIH", o.CurrDate);
        AddParams(lp, "RECORDDATE", GetDateTime());
        InsertTable("ACT_DEKONT", lp);

        lp.Clear();
        AddParams(lp, "FIRMAID", Companyid);
        AddParams(lp, "IDEKONTMAIN", o.ActId);
        AddParams(lp, "DTLBORCTUTAR", o.Debit);
        AddParams(lp, "DTLALACAKTUTAR", o.Credit);
    }

    /// <summary>
    /// Forces a full collection and waits for pending finalizers; any exception is swallowed.
    /// </summary>
    public void HafizaTemizle()
    {
        try
        {
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.SuppressFinalize(this);
        }
        catch
        {
        }
    }

    /// <summary>
    /// Appends a timestamped line to Log\Log.txt under ProgramPath, creating the file on first use.
    /// The timestamp comes from the local clock unless dbGlobal is an open connection, in which
    /// case GetDateTime is used.
    /// </summary>
    public void WriteLog(string msj)
    {
        FileInfo myFile;
        try
        {
            if (writingLog)
            {
                return;
            }

            myFile = new FileInfo(ProgramPath + "Log\\Log.txt");
            if (myFile.Exists)
            {
                WriteIniFile = myFile.AppendText();
            }
            else
            {
                WriteIniFile = myFile.CreateText();
            }

            writingLog = true;
            if (dbGlobal == null)
            {
                WriteIniFile.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + msj);
            }
            else if (dbGlobal.State != ConnectionState.Open)
            {
                WriteIniFile.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + msj);
            }
            else
            {
                WriteIniFile.WriteLine(GetDateTime().ToString("yyyy-MM-dd HH:mm:ss") + " " + msj);
            }

            WriteIniFile.Flush();
            WriteIniFile.Close();
            writingLog = false;

            // Messages containing either marker make the connection close and reopen through
            // Connectdb, after the file is already closed.
            if (msj.IndexOf("efSimpleTableCommand") > -1)
            {
                dbGlobal.Close();
                Connectdb();
            }

            if (msj.IndexOf("@IPASS") > -1)
            {
                dbGlobal.Close();
                Connectdb();
            }
        }
        catch
        {
            // Closing the writer and clearing the flag here keeps one failed write from blocking
            // every later log call.
            WriteIniFile?.Close();
            if (writingLog)
            {
                writingLog = false;
            }
        }
    }

    /// <summary>
    /// The relative path resolves against the current working directory, not ProgramPath; there is
    /// no re-entrancy flag, and errors are ignored.
    /// </summary>
    public void WriteLogSayac(string msj)
    {
        try
        {
            FileInfo myFile = new FileInfo(@"Log\SayacLog.txt");
            if (myFile.Exists)
            {
                WriteIniSay = myFile.AppendText();
            }
            else
            {
                WriteIniSay = myFile.CreateText();
            }

            WriteIniSay.WriteLine(DateTime.Now.ToString() + " " + msj);
            WriteIniSay.Flush();
            WriteIniSay.Close();
        }
        catch
        {
        }
    }

    /// <summary>
    /// Runs the command with no parameters and returns the first result table. Any failure is
    /// logged together with the SQL text and returns null, so callers must check for null.
    /// </summary>
    public DataTable GetDataTableForCT(string sqlCommand, CommandType commandType)
    {
        System.Data.DataSet dataSet;
        SqlCommand cmdTemp;
        dataSet = new System.Data.DataSet();
        cmdTemp = BuildCommand(sqlCommand, commandType, null);
        try
        {
            SqlDataAdapter daTemp = new SqlDataAdapter();
            daTemp.SelectCommand = cmdTemp;
            daTemp.Fill(dataSet);
            return dataSet.Tables[0];
        }
        catch (SqlException ex)
        {
            WriteLog("HATA -> SQLEXCEPTION ! ----> " + ex.Message + ") SQL=" + sqlCommand);
            return null;
        }
        catch (StackOverflowException ex)
        {
            WriteLog("HATA -> STACKOVERFLOWEXCEPTION ! ----> " + ex.Message + ") SQL=" + sqlCommand);
            return null;
        }
        catch (Exception ex)
        {
            WriteLog("HATA -> EXCEPTION ! ----> " + ex.Message + ") SQL=" + sqlCommand);
            return null;
        }
    }

    /// <summary>
    /// Returns true when INFORMATION_SCHEMA.COLUMNS lists any column for the name; quotes are
    /// doubled first, so O'X is searched as O''X.
    /// </summary>
    public bool TabloVarmi(string TableName)
    {
        bool functionReturnValue;
        DataTable dsTemp = GetDataTable(@"SELECT * FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME='" + EscapeSqlLiteral(TableName) + @"'");
        try
        {
            if (KayıtVarmi(dsTemp))
            {
                functionReturnValue = true;
            }
            else
            {
                functionReturnValue = false;
            }
        }
        finally
        {
            if (dsTemp != null)
            {
                dsTemp.Dispose();
            }
        }

        return functionReturnValue;
    }

    /// <summary>
    /// The column is added only when it is not already listed, so calling this again for the same
    /// column changes nothing.
    /// </summary>
    public void AddColumn(string TableName, string ColumnName, string ColumnType)
    {
        string SQL = "IF NOT EXISTS( SELECT * FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME='" + EscapeSqlLiteral(TableName) + "' AND COLUMN_NAME='" + EscapeSqlLiteral(ColumnName) + "') ALTER TABLE " + TableName + " ADD " + ColumnName + " " + ColumnType + @" ON [PRIMARY]";
        RunCommand(SQL, null);
    }

    /// <summary>
    /// The query must return at least two columns: column 1 is shown and column 0 is the value. An
    /// empty result leaves the combo box untouched.
    /// </summary>
    public void ComboDoldur(ComboBox cb, string SQL)
    {
        DataTable dsTemp;
        dsTemp = GetDataTableForParams(SQL, null);
        if (KayıtVarmi(dsTemp))
        {
            cb.DataSource = dsTemp;
            cb.DisplayMember = dsTemp.Columns[1].ColumnName;
            cb.ValueMember = dsTemp.Columns[0].ColumnName;
        }
    }

    /// <summary>
    /// Null passes through unchanged; each single quote becomes two.
    /// </summary>
    private static string EscapeSqlLiteral(string value)
    {
        return value == null ? null : value.Replace("'", "''");
    }
}
