/*
 * Wraps ADO.NET access over the shared connection dbGlobal: it builds parameterised commands, runs
 * non-queries, fills DataSets, manages one shared transaction, and reads and writes key/value
 * settings in an XML file under ProgramPath. BuildCommand is the hub, and CreateDataAdaptor,
 * RunCommand and UpdateTable all reach it through CreateCommand. It attaches activeTransaction
 * whenever inTransaction is set, so BeginTransaction must run before the commands that should join
 * it. The parameter helpers fill an ArrayList that BuildCommand later copies into a command's
 * Parameters.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Runtime.CompilerServices;

public partial class GlbLibSrv
{
    /// <summary>
    /// Mutates and returns the adapter passed in. SqlCommandBuilder derives the delete, insert and
    /// update commands from the select's result schema, so the Get calls throw unless the select
    /// returns a key or unique column.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public SqlDataAdapter CreateDataAdaptor(
        SqlDataAdapter daSource,
        string Selsql)
    {
        SqlCommand cmd;
        SqlCommandBuilder cb;

        cmd = this.CreateCommand(Selsql, null);
        daSource.SelectCommand = cmd;
        // The builder reads SelectCommand, so it must be created only after SelectCommand has been
        // assigned.
        cb = new SqlCommandBuilder(daSource);
        daSource.DeleteCommand = cb.GetDeleteCommand();
        daSource.InsertCommand = cb.GetInsertCommand();
        daSource.UpdateCommand = cb.GetUpdateCommand();
        return daSource;
    }

    /// <summary>
    /// Runs twelve single-character replacements in sequence, so "Şişli" becomes "Sisli" and "İı"
    /// becomes "Ii". A null SendText throws on the first Replace.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public string TurkceToEng(string SendText)
    {
        SendText = SendText.Replace("Ü", "U");
        SendText = SendText.Replace("ü", "u");
        SendText = SendText.Replace("Ö", "O");
        SendText = SendText.Replace("ö", "o");
        SendText = SendText.Replace("Ş", "S");
        SendText = SendText.Replace("ş", "s");
        SendText = SendText.Replace("Ç", "C");
        SendText = SendText.Replace("ç", "c");
        SendText = SendText.Replace("Ğ", "G");
        SendText = SendText.Replace("ğ", "g");
        SendText = SendText.Replace("İ", "I");
        SendText = SendText.Replace("ı", "i");
        return SendText;
    }

    /// <summary>
    /// Returns false without touching dset when Connectdb fails. If Fill throws, the finally still
    /// closes dbGlobal and the exception propagates, so true means the fill succeeded. Later
    /// BuildCommand calls reopen the closed connection because they check IsConnectionOpen.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool BuildDataSet(string SQL, string tblname, DataSet dset)
    {
        if (!this.Connectdb())
        {
            return false;
        }

        try
        {
            new SqlDataAdapter(SQL, this.dbGlobal).Fill(dset, tblname);
        }
        finally
        {
            this.dbGlobal.Close();
        }
        return true;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void AddParams(ArrayList SqlParams, string ParameterName, object Value)
    {
        SqlParameter param = new SqlParameter();

        if (ParameterName.Contains("@"))
        {
            param.ParameterName = ParameterName;
        }
        else
        {
            param.ParameterName = "@" + ParameterName;
        }

        param.Value = Value;
        SqlParams.Add(param);
    }

    /// <summary>
    /// Defaults to VarChar with size 50.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void AddParameterValue(string ParameterName, object Value, ArrayList SqlParams)
    {
        this.AddParameterValue(ParameterName, Value, SqlDbType.VarChar, 50, SqlParams);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void AddParameterValue(
        string ParameterName,
        object Value,
        int size,
        ArrayList SqlParams)
    {
        this.AddParameterValue(ParameterName, Value, SqlDbType.VarChar, size, SqlParams);
    }

    /// <summary>
    /// Unlike AddParams, the name is used verbatim, so the caller must supply the "@" prefix.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void AddParameterValue(
        string ParameterName,
        object Value,
        SqlDbType dbType,
        int size,
        ArrayList SqlParams)
    {
        SqlParameter param = new SqlParameter();

        param.ParameterName = ParameterName;
        param.SqlDbType = dbType;
        param.Value = Value;
        // For variable-length types, Size caps the length of the value sent to the server.
        param.Size = size;
        SqlParams.Add(param);
    }

    /// <summary>
    /// Returns silently when the connection is closed, so the caller must make sure it is open
    /// first, or no transaction is started and commands run unenlisted.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void BeginTransaction()
    {
        if (!this.IsConnectionOpen())
        {
            return;
        }

        this.activeTransaction = this.dbGlobal.BeginTransaction();
        this.inTransaction = true;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void CommitTransaction()
    {
        if (!this.inTransaction)
        {
            return;
        }

        // The flag is cleared before Commit, so if Commit throws, later commands stop enlisting
        // the finished transaction and RollBackTransaction does nothing.
        this.inTransaction = false;
        this.activeTransaction.Commit();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void RollBackTransaction()
    {
        if (!this.inTransaction)
        {
            return;
        }

        this.inTransaction = false;
        this.activeTransaction.Rollback();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public SqlCommand CreateCommand(string sqlString, ArrayList SqlParams)
    {
        return this.BuildCommand(sqlString, CommandType.Text, SqlParams);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private SqlCommand BuildCommand(string sqlString, CommandType cmdType, ArrayList SqlParams)
    {
        if (!this.IsConnectionOpen())
        {
            this.Connectdb();
        }

        SqlCommand cmd = new SqlCommand();
        // Timeout is in seconds.
        cmd.CommandTimeout = 500;
        cmd.CommandType = cmdType;
        cmd.Connection = this.dbGlobal;

        // SqlClient rejects commands on a connection with a pending local transaction unless
        // Transaction is set, so enlisting here is required.
        if (this.inTransaction)
        {
            cmd.Transaction = this.activeTransaction;
        }

        cmd.CommandText = sqlString;
        cmd.Parameters.Clear();

        // Plain SQL without "@" returns before parameters are added, so any list passed with
        // literal SQL is ignored.
        if (cmdType == CommandType.Text && !sqlString.Contains("@"))
        {
            return cmd;
        }

        if (SqlParams == null)
        {
            return cmd;
        }

        // The parameter objects themselves are added. A SqlParameter can belong to only one
        // collection at a time, which is why RunCommand clears the collection after executing.
        foreach (SqlParameter param in SqlParams)
        {
            cmd.Parameters.Add(param);
        }

        return cmd;
    }

    /// <summary>
    /// Returns "" on success. On failure it logs, rolls back if the command was enlisted, and
    /// throws a plain Exception carrying only the message.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public string RunCommand(string sqlString, ArrayList SqlParams)
    {
        SqlCommand sqlCmd = new SqlCommand();
        sqlCmd.Parameters.Clear();

        try
        {
            sqlCmd = this.CreateCommand(sqlString, SqlParams);
            sqlCmd.ExecuteNonQuery();
            // Detaches the parameters so the same ArrayList can be passed to another command.
            sqlCmd.Parameters.Clear();
            return "";
        }
        catch (SqlException e)
        {
            this.WriteLog("RunCommand : " + e.Message + " SQL : " + sqlString);
            // If CreateCommand itself threw, sqlCmd is still the bare command created above, with
            // no Transaction, so no rollback happens.
            if (sqlCmd.Transaction != null)
            {
                this.RollBackTransaction();
            }
            throw new Exception(e.Message);
        }
        catch (Exception e)
        {
            if (sqlCmd.Transaction != null)
            {
                this.RollBackTransaction();
            }
            this.WriteLog("RunCommand : " + e.Message + " SQL : " + sqlString);
            throw new Exception(e.Message);
        }
    }

    /// <summary>
    /// When the file is missing, an empty Ayar table is built, so the lookup finds nothing and ""
    /// is returned.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public string XmlDegerAl(string xmlfile, string Key)
    {
        string strDeger = string.Empty;
        DataSet ds = new DataSet();
        DataRow[] DrAlan;

        if (File.Exists(this.ProgramPath + @"\" + xmlfile))
        {
            ds.ReadXml(this.ProgramPath + @"\" + xmlfile);
        }
        else
        {
            ds.Tables.Add("Ayar");
            ds.Tables[0].Columns.Add("Kayit", typeof(string));
            ds.Tables[0].Columns.Add("VarOlanDeger", typeof(string));
        }

        DrAlan = ds.Tables["Ayar"].Select("Kayit='" + Key + "'");

        // Zero matches and duplicate keys both yield "". A value is returned only when exactly one
        // row matches.
        if (DrAlan.Length != 1)
        {
            return strDeger;
        }

        strDeger = DrAlan[0]["VarOlanDeger"].ToString();
        return strDeger;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void XmlDegerYaz(string xmlFile, string Key, string Value)
    {
        DataSet ds = new DataSet();
        DataRow[] DrAlan;
        DataRow DrYeni;

        // Loads the file the same way as XmlDegerAl. The whole DataSet is rewritten at the end,
        // which creates the file when it is absent.
        if (File.Exists(this.ProgramPath + @"\" + xmlFile))
        {
            ds.ReadXml(this.ProgramPath + @"\" + xmlFile);
        }
        else
        {
            ds.Tables.Add("Ayar");
            ds.Tables[0].Columns.Add("Kayit", typeof(string));
            ds.Tables[0].Columns.Add("VarOlanDeger", typeof(string));
        }

        DrAlan = ds.Tables["Ayar"].Select("Kayit='" + Key + "'");

        // Any count other than one appends a row, so a key that already appears twice gets a third
        // row rather than an update.
        if (DrAlan.Length != 1)
        {
            DrYeni = ds.Tables["Ayar"].NewRow();
            DrYeni["Kayit"] = Key;
            DrYeni["VarOlanDeger"] = Value;
            ds.Tables["Ayar"].Rows.Add(DrYeni);
        }
        else
        {
            DrAlan[0]["VarOlanDeger"] = Value;
        }

        ds.WriteXml(this.ProgramPath + @"\" + xmlFile);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public string UpdateTable(string tblname, ArrayList SqlParams, string VWhere)
    {
        try
        {
            string sqlComm = "";
            string dgr = "";
            string tempstrFieldValue = "";
            string tempstrFieldName = "";

            for (int i = 0; i < SqlParams.Count; i++)
            {
                dgr = ((SqlParameter)SqlParams[i]).ParameterName;

                if (dgr.Contains("DchqDate"))
                {
                    tempstrFieldValue = dgr.Substring(dgr.IndexOf("@"), dgr.Length - dgr.IndexOf("@"));
                    tempstrFieldName = dgr.Substring(0, dgr.IndexOf("@"));
                    sqlComm = sqlComm + tempstrFieldName + " = " + tempstrFieldValue;
                    ((SqlParameter)SqlParams[i]).ParameterName = tempstrFieldValue;
                }
                else
                {
                    tempstrFieldValue = dgr;
                    tempstrFieldName = "DchqDate";
                    sqlComm = sqlComm
                        + tempstrFieldValue.Replace("@", "")
                        + " = "
                        + tempstrFieldValue;
                }

                // The comma is skipped after the last item. With an empty list the SET clause is
                // empty and the statement fails on the server.
                if (i < SqlParams.Count - 1)
                {
                    sqlComm = sqlComm + ",";
                }
            }

            // This table gets a SET DATEFORMAT prefix from gstrDateFormat, so date strings in its
            // parameters are parsed in that order.
            if (tblname == "RecAccountingItem")
            {
                sqlComm = "SET "
                    + "DATEFORMAT " + this.gstrDateFormat + " "
                    + "UPDATE " + tblname + " SET "
                    + sqlComm + " "
                    + VWhere;
            }
            else
            {
                sqlComm = "UPDATE " + tblname + " SET "
                    + sqlComm + " "
                    + VWhere;
            }

            return RunCommand(sqlComm, SqlParams);
        }
        catch (SqlException e)
        {
            this.WriteLog("UpdateTable : " + e.Message);
            throw new Exception(e.Message);
        }
        catch (Exception e)
        {
            this.WriteLog("UpdateTable : " + e.Message);
            throw new Exception(e.Message);
        }
    }
}
