/*
 * Works out which shift covers the current time from a cached shift-definition table, and wraps a
 * few company-scoped lookups, the database connection setup and a seconds formatter. The cache
 * `shiftTable` is shared: `GetVardiyaRef` loads it, and `VardiyaDegisimZamanimi` and
 * `GetYeniVardiya` fill it on first use and then scan it. `Connectdb` builds `strcon` and
 * `dbGlobal` from the server fields, and the queries filter on `Companyid`.
 */
using System;
using System.Data;

public partial class GlbLibSrv
{
    /// <summary>
    /// Returns true when the shift whose window holds the current time has a Code other than
    /// `vardiya`. Returns false when it matches or no row covers now, and true on any exception.
    /// The first matching row in table order wins, and bounds are inclusive, so a boundary instant
    /// shared by two shifts goes to the earlier row.
    /// </summary>
    public bool VardiyaDegisimZamanimi(string vardiya)
    {
        try
        {
            if (shiftTable == null)
            {
                // Empty arguments only reload `shiftTable`; the returned id is ignored.
                GetVardiyaRef("", "");
            }

            for (int i = 0; i < shiftTable.Rows.Count; i++)
            {
                // Only the time of day is compared, so any date part stored in N1Time or N2Time
                // has no effect. If N1 is before N2 the shift lies within one day; otherwise it
                // crosses midnight, and the two else-branches below handle it.
                if (DateTime.Parse(shiftTable.Rows[i]["N1Time"].ToString()).TimeOfDay < DateTime.Parse(shiftTable.Rows[i]["N2Time"].ToString()).TimeOfDay)
                {
                    if (GetDateTime().TimeOfDay >= DateTime.Parse(shiftTable.Rows[i]["N1Time"].ToString()).TimeOfDay
                        && GetDateTime().TimeOfDay <= DateTime.Parse(shiftTable.Rows[i]["N2Time"].ToString()).TimeOfDay)
                    {
                        return (shiftTable.Rows[i]["Code"].ToString() != vardiya);
                    }
                }
                else if (DateTime.Parse(GetDateTime().TimeOfDay.ToString()) >= DateTime.Parse(shiftTable.Rows[i]["N1Time"].ToString())
                    && DateTime.Parse(GetDateTime().TimeOfDay.ToString()) <= DateTime.Parse(shiftTable.Rows[i]["N2Time"].ToString()).AddDays(1))
                {
                    return (shiftTable.Rows[i]["Code"].ToString() != vardiya);
                }
                else if ((DateTime.Parse(GetDateTime().TimeOfDay.ToString()) >= DateTime.Parse("00:00"))
                    & (DateTime.Parse(GetDateTime().TimeOfDay.ToString()) <= DateTime.Parse(shiftTable.Rows[i]["N2Time"].ToString())))
                {
                    return (shiftTable.Rows[i]["Code"].ToString() != vardiya);
                }
            }

            return false;
        }
        catch
        {
            return true;
        }
    }

    /// <summary>
    /// Uses the same scan and window rules as `VardiyaDegisimZamanimi`, but returns the covering
    /// shift's Code. Returns an empty string when no row covers now or anything throws.
    /// </summary>
    public string GetYeniVardiya(string vardiya, string PlineId)
    {
        try
        {
            if (shiftTable == null)
            {
                GetVardiyaRef("", "");
            }

            for (int i = 0; i < shiftTable.Rows.Count; i++)
            {
                if (DateTime.Parse(shiftTable.Rows[i]["N1Time"].ToString()).TimeOfDay < DateTime.Parse(shiftTable.Rows[i]["N2Time"].ToString()).TimeOfDay)
                {
                    if (GetDateTime().TimeOfDay >= DateTime.Parse(shiftTable.Rows[i]["N1Time"].ToString()).TimeOfDay
                        && GetDateTime().TimeOfDay <= DateTime.Parse(shiftTable.Rows[i]["N2Time"].ToString()).TimeOfDay)
                    {
                        return shiftTable.Rows[i]["Code"].ToString();
                    }
                }
                else if (DateTime.Parse(GetDateTime().TimeOfDay.ToString()) >= DateTime.Parse(shiftTable.Rows[i]["N1Time"].ToString())
                    && DateTime.Parse(GetDateTime().TimeOfDay.ToString()) <= DateTime.Parse(shiftTable.Rows[i]["N2Time"].ToString()).AddDays(1))
                {
                    return shiftTable.Rows[i]["Code"].ToString();
                }
                else if ((DateTime.Parse(GetDateTime().TimeOfDay.ToString()) >= DateTime.Parse("00:00"))
                    & (DateTime.Parse(GetDateTime().TimeOfDay.ToString()) <= DateTime.Parse(shiftTable.Rows[i]["N2Time"].ToString())))
                {
                    return shiftTable.Rows[i]["Code"].ToString();
                }
            }

            return "";
        }
        catch
        {
            return "";
        }
    }

    /// <summary>
    /// Turns the table's first row into name/value pairs through `AddParams`, one per column in
    /// column order. The table needs at least one row, or `Rows[0]` throws.
    /// </summary>
    public System.Collections.ArrayList DataTableToArrayList(System.Data.DataTable SendData, string TblName)
    {
        System.Collections.ArrayList A = new System.Collections.ArrayList();

        // Each column's value is taken from the first row.
        for (int i = 0; i < SendData.Columns.Count; i++)
        {
            AddParams(A, SendData.Columns[i].ColumnName, SendData.Rows[0][i]);
        }
        return A;
    }

    public int GetTblId(string tblname, string SendField, string SendFieldValue, string ResultField)
    {
        System.Data.DataTable dt;
        // Quotes in `SendFieldValue` are doubled and null becomes empty. The result is the first
        // row's `ResultField` through `StrToInt`, or 0 when no row matches.
        dt = GetDataTable("Select " + ResultField + " From " + tblname + " Where CompanyId=" + Companyid + " and " + SendField + " = '" + (SendFieldValue ?? "").Replace("'", "''") + "'");
        if (dt.Rows.Count > 0)
            return StrToInt(dt.Rows[0][ResultField].ToString());
        else
            return 0;
    }

    /// <summary>
    /// Reloads `shiftTable` on every call, replacing the cache the shift scans use. Returns the
    /// tableId of the first row whose Code equals `vardiya`, or 0 when none matches or the query
    /// fails; failures are logged.
    /// </summary>
    public int GetVardiyaRef(string vardiya, string PLineId)
    {
        try
        {
            string q = "SELECT distinct v.tableId, v.Code,V.[N1Time],V.[N2Time],v.MaxTolerence,v.Reference,v.AppId,v.MetaId from Data2.cbShiftDefinition v   WITH (NOLOCK) where v.CompanyId=" + Companyid;
            shiftTable = GetDataTable(q);

            for (int i = 0; i < shiftTable.Rows.Count; i++)
            {
                if ((vardiya == shiftTable.Rows[i]["Code"].ToString()))
                {
                    return StrToInt(shiftTable.Rows[i]["tableId"].ToString());
                }
            }

            return 0;
        }
        catch (Exception ex)
        {
            WriteLog("Vardiya Guncelle():" + ex.Message);
            return 0;
        }
    }

    public string GetPSTOPCAUSENAME(string PSTOPCAUSENO)
    {
        try
        {
            // The result table is kept in the field `dsPStC`. The caller gets the first
            // Description, or an empty string when no row matches or after a logged exception.
            dsPStC = GetDataTable("Select Description From PSTOPCAUSE with (NoLock) Where CompanyId=" + Companyid + " and CODE = '" + (PSTOPCAUSENO ?? "").Replace("'", "''") + "'");
            if (dsPStC.Rows.Count > 0)
                return dsPStC.Rows[0]["Description"].ToString();
            else
                return "";
        }
        catch (System.Data.SqlClient.SqlException ex)
        {
            WriteLog("GetPSTOPCAUSENAME():" + ex.Message);
        }
        catch (Exception ex)
        {
            WriteLog("GetPSTOPCAUSENAME():" + ex.Message);
        }

        return "";
    }

    public bool Connectdb()
    {
        try
        {
            // A new non-empty workstation number that differs from `Deviceid` clears `MirroraGec`,
            // so a newly assigned device connects to `ServerName` and not the mirror.
            if (PworkstationNo != "")
            {
                if (Deviceid != PworkstationNo)
                {
                    MirroraGec = false;
                }
                Deviceid = PworkstationNo;
            }

            if (MirroraGec)
            {
                // Application Name is `AppName` followed directly by `Deviceid`.
                strcon = string.Format("Data Source={0};Initial Catalog={1};Persist Security Info=True;User ID={2};Password={3};MultipleActiveResultSets=True;Application Name={4}{5}", MirrorServer, DatabaseName, Sqluser, Sqlpass, AppName, Deviceid);
            }
            else
            {
                strcon = string.Format("Data Source={0};Initial Catalog={1};Persist Security Info=True;User ID={2};Password={3};MultipleActiveResultSets=True;Application Name={4}{5}", ServerName, DatabaseName, Sqluser, Sqlpass, AppName, Deviceid);
            }
            ConHata = "";
            dbGlobal = new System.Data.SqlClient.SqlConnection(strcon);
            // Clearing the pool for this connection string makes `Open` create a fresh physical
            // connection.
            System.Data.SqlClient.SqlConnection.ClearPool(dbGlobal);

            if (dbGlobal.State != ConnectionState.Open)
            {
                dbGlobal.Open();
            }

            // The server period id is fetched only while `Cperiodid` is still 0.
            if (Cperiodid == 0)
            {
                SetServerPeriodID();
            }
            return true;
        }
        catch (System.Data.SqlClient.SqlException ex)
        {
            // Only `SqlException` is caught here. `ConHata` keeps its message for callers, which
            // get false.
            if (MirroraGec)
                WriteLog("Mirror Server'a Gecildi.:" + ex.Message.ToString());
            else
                WriteLog("Connected DB():" + ex.Message.ToString());

            ConHata = ex.Message.ToString();
            return false;
        }
    }

    /// <summary>
    /// Returns the index of the first row whose `vfield` text equals `vvalue` with case-sensitive
    /// comparison, or -1. DBNull gives an empty string, so an empty `vvalue` matches null cells.
    /// </summary>
    public int Locate(System.Data.DataTable tmpData, string vfield, string vvalue)
    {
        int Sonuc = -1;

        for (int i = 0; i < tmpData.Rows.Count; i++)
        {
            if (tmpData.Rows[i][vfield].ToString() == vvalue)
            {
                Sonuc = i;
                break;
            }
        }

        return Sonuc;
    }

    public string GetTarihFormatliSn(string VSn)
    {
        string s = "";
        int Gs = 0, Ss = 0, Dk = 0, Dd = 0;

        if (VSn != "")
        {
            // Integer division splits the total seconds. For 90061: `Gs`=1, the remaining 3661
            // gives `Ss`=1, the remaining 61 gives `Dk`=1, and `Dd`=1. The result is "1 Gün 1 Saat
            // 1 Dakika 1 Saniye ".
            Gs = StrToInt((StrToInt(VSn) / 86400).ToString());
            Ss = StrToInt(((StrToInt(VSn) - (Gs * 86400)) / 3600).ToString());
            Dk = StrToInt(((StrToInt(VSn) - (Gs * 86400) - (Ss * 3600)) / 60).ToString());
            Dd = StrToInt(VSn) - (Gs * 86400) - (Ss * 3600) - (Dk * 60);

            // Zero parts are left out, so an input of 0 returns an empty string and 60 returns "1
            // Dakika ". Each part is followed by a space.
            if (Gs > 0)
                s = Gs.ToString() + " Gün ";

            if (Ss > 0)
                s = s + Ss.ToString() + " Saat ";

            if (Dk > 0)
                s = s + Dk.ToString() + " Dakika ";

            if (Dd > 0)
                s = s + Dd.ToString() + " Saniye ";
        }
        else s = "";

        return s;
    }
}
