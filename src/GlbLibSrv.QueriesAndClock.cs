/*
 * Runs SQL queries that log failures through WriteLog and return a fallback value such as null,
 * -1, 0 or an empty string instead of throwing, and builds ID and document-number generators on
 * top of them. It also converts dates to and from integers and keeps a clock aligned with the
 * database server. GetDateTime and GetDateTimeMs apply the ServerSnFarki offset to the local
 * clock. SetServerSnFarki refreshes that offset by asking the server for GetDate(), and the two
 * clock methods share lastCheckTime to detect drift between calls.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using System.Net.Mail;
using System.Runtime.CompilerServices;
using System.Windows.Forms;


public partial class GlbLibSrv
{
    /// <summary>
    /// Builds the command through BuildCommand and fills a fresh DataSet, returning only its first
    /// table. Any exception, including a batch that yields no result set (Tables[0] then throws),
    /// is logged with the SQL text, and the method returns null, so callers must check for null.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public DataTable GetDataTableForCTParam(string sqlCommand, CommandType commandType, ArrayList SqlParams)
    {
        DataSet ds;
        SqlCommand sqlcmd;
        sqlcmd = BuildCommand(sqlCommand, commandType, SqlParams);
        ds = new DataSet();

        try
        {
            var da = new SqlDataAdapter();
            da.SelectCommand = sqlcmd;
            da.Fill(ds);
            return ds.Tables[0];
        }
        catch (SqlException e)
        {
            WriteLog("GetDataTableForCT - SqlException :" + e.Message + "\rSQL="+ sqlCommand);
        }

        catch (StackOverflowException e)
        {
            WriteLog("GetDataTableForCT - StackOverFlowException :" + e.Message + "\rSQL=" + sqlCommand);
        }

        catch (Exception e)
        {
            WriteLog("GetDataTableForCT - Exception :" + e.Message + "\rSQL=" + sqlCommand);
        }
        return null;
    }
    /// <summary>
    /// Returns whole seconds since midnight of the same day, with the fraction truncated; for
    /// example, 14:30:15 gives 50400 + 1800 + 15 = 52215.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public int TimeToInt(DateTime TarihSaat)
    {
        var d = new DateTime(TarihSaat.Year, TarihSaat.Month, TarihSaat.Day);
        return (int)TarihSaat.Subtract(d).TotalSeconds;
    }
    /// <summary>
    /// Counts days from 1900-01-01 and adds 2, ignoring the time of day, so 1900-01-01 gives 2 and
    /// 1900-01-03 gives 4; IntToDateTime reverses this.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public int DateTimeToInt(DateTime theDate)
    {
        return (int)theDate.Date.Subtract(new DateTime(1900, 1, 1)).TotalDays + 2;
    }
    /// <summary>
    /// Inverse of DateTimeToInt: 2 maps back to 1900-01-01 at midnight, and 4 maps to 1900-01-03.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public DateTime IntToDateTime(int intDate)
    {
        var d = new DateTime(1900, 1, 1);
        return d.AddDays(intDate - 2);
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public DataTable GetDataTableForTarih(string sqlCommand)
    {
        return GetDataTableForCT(sqlCommand, CommandType.Text);
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public DataTable GetDataTable(string sqlCommand)
    {
        return GetDataTableForCT(sqlCommand, CommandType.Text);
    }
    /// <summary>
    /// Pairs with UnLockScreen, which passes IntPtr.Zero to the same LockWindowUpdate call.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void LockScreen(IntPtr mhandle)
    {
        LockWindowUpdate(mhandle);
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void UnLockScreen()
    {
        LockWindowUpdate(IntPtr.Zero);
    }
    /// <summary>
    /// Runs parameterised text SQL and returns null on any failure, as GetDataTableForCTParam does.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public DataTable GetDataTableParam(string sqlCommand, ArrayList SqlParams)
    {
        return GetDataTableForCTParam(sqlCommand, CommandType.Text, SqlParams);
    }
    /// <summary>
    /// Unlike the table helpers, this has no try/catch, so errors from CreateCommand or
    /// ExecuteScalar reach the caller. ExecuteScalar returns the first column of the first row.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public object GetScalarValue(string sqlString)
    {
        var sqlCommand = CreateCommand(sqlString, null);
        return sqlCommand.ExecuteScalar();
    }
    /// <summary>
    /// Returns true only when dbGlobal exists and is Open. As a side effect it sets MirroraGec,
    /// which becomes true only for a closed connection whose DataSource is non-empty and differs
    /// from MirrorServer.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private bool IsConnectionOpen()
    {
        if (dbGlobal == null)
        {
            return false;
        }

        // An open connection clears the mirror flag.
        if (dbGlobal.State == ConnectionState.Open)
        {
            MirroraGec = false;
            return true;
        }

        if (dbGlobal.DataSource == "")
        {
            MirroraGec = false;
        }
        else if (dbGlobal.DataSource == MirrorServer)
        {
            MirroraGec = false;
        }
        else
        {
            MirroraGec = true;
        }

        return false;
    }
    /// <summary>
    /// Closes only when IsConnectionOpen reports Open, so calling it on a null or closed connection
    /// does nothing except update MirroraGec.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void CloseConnection()
    {
        if (IsConnectionOpen())
        {
            dbGlobal.Close();
        }
    }
    /// <summary>
    /// This single-string overload always throws; the calls below use other overloads that take a
    /// name, a value and the parameter list.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void AddParameterValue(string p)
    {
        throw new Exception("Nothing to Do");
    }
    /// <summary>
    /// Table and field names are concatenated straight into the SQL. A null table from GetDataTable
    /// makes dt.Rows throw, which is caught here, so any failure returns -1.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public int GetTableMaxValue_(string tblname, string fieldname)
    {
        try
        {
            string SqlStr = "SELECT max(" + fieldname + ") from " + tblname;
            DataTable dt = GetDataTable(SqlStr);
            try
            {
                return StrToInt(dt.Rows[0].ItemArray[0].ToString());
            }
            finally
            {
                if (dt != null)
                    dt.Dispose();
            }
        }
        catch (SqlException e)
        {
            WriteLog("GetTableMaxValue_ - SqlException :" + e.Message);
        }

        catch (Exception e)
        {
            WriteLog("GetTableMaxValue_ - Exception :" + e.Message);
        }

        return -1;
    }
    /// <summary>
    /// Returns max(field) + 1, or -1 on failure; for example, a max of 9 gives 10.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public int GetNextMaxValue(string tblname, string fieldname)
    {
        try
        {
            int res = 0;
            DataTable dt = GetDataTable("select max(" + fieldname + ") from " + tblname);
            if (dt.Rows.Count == 0)
                res = -1;
            else
                res = StrToInt(dt.Rows[0].ItemArray[0].ToString()) + 1;

            return res;
        }
        catch (SqlException e)
        {
            WriteLog("GetTableMaxValue_ - SqlException :" + e.Message);
        }
        catch (Exception e)
        {
            WriteLog("GetTableMaxValue_ - Exception :" + e.Message);
        }
        return -1;
    }
    /// <summary>
    /// Takes the first returned value of the field (plus 1, or 1 when empty), then raises it past
    /// the table's real max + 1 and records the result in xMAXID. If the query returns no rows,
    /// Rows[0] throws and the method returns 0.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public int GetTableMaxValue(string tblname, string fieldname, string WhereString)
    {
        try
        {
            int val = 0;
            int nextid = 0;
            string SqlStr;
            if (string.IsNullOrEmpty(WhereString))
                SqlStr = "select " + fieldname + " from " + tblname;
            else
                SqlStr = "select " + fieldname + " from " + tblname + " where " + WhereString;
            DataTable dt = GetDataTable(SqlStr);
            if (dt.Rows[0].ItemArray[0].ToString() == "")
                val = 1;
            else
                val = StrToInt(dt.Rows[0].ItemArray[0].ToString()) + 1;
            // Example: a stored value of 5 gives val = 6; if max(field) is 9, nextid = 10 > 6, so
            // val becomes 11.
            nextid = GetNextMaxValue(tblname, fieldname);
            // Reads against xMAXID itself skip the bookkeeping and return val directly.
            if (tblname != "xMAXID")
            {
                if (nextid > val)
                    val = nextid + 1;
                // When nextid is 0 or less (for example -1 after GetNextMaxValue fails), a new
                // xMAXID row is inserted. Otherwise the existing row is updated, but only when its
                // stored MaxID is lower.
                if (nextid > 0)
                {
                    var SqlParams = new ArrayList();
                    AddParameterValue("MaxID", val, SqlDbType.Int, 8, SqlParams);
                    AddParameterValue("TableName", tblname, SqlParams);
                    AddParameterValue("FieldName", fieldname, SqlParams);

                    RunCommand("UPDATE xMAXID SET MaxID=@MaxID where MaxID <@MaxID AND TableName=@TableName and FieldName=@FieldName", SqlParams);
                }
                else
                {
                    var SqlParams = new ArrayList();
                    AddParameterValue("MaxID", val, SqlDbType.Int, 8, SqlParams);
                    AddParameterValue("TableName", tblname, SqlParams);
                    AddParameterValue("FieldName", fieldname, SqlParams);

                    RunCommand("INSERT INTO xMaxID (MaxID,TableName,FieldName) values( @MaxID,@TableName,@FieldName)", SqlParams);
                }
            }

            return val;
        }

        catch (SqlException e)
        {
            WriteLog("GetTableMaxValue_ - SqlException :" + e.Message);
        }
        catch (Exception e)
        {
            WriteLog("GetTableMaxValue_ - Exception :" + e.Message);
        }
        return 0;
    }
    /// <summary>
    /// Produces the next number after the latest value returned by the descending text sort. It
    /// returns "001" when no row matches and "" when an error occurs.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public string GetTableMaxNo(string tblname, string fieldname, string WhereString)
    {
        DataTable dt;
        string strSql;
        dt = null;

        try
        {
            string pxMax_Prefix;
            string Son_Sayi;
            string gosterilen_No;
            string uretilen_Rakam;
            int i;
            // Bu fonksiyonda ise parametre olarak girilen tablonun alanlarında ki maximum değer değil , o alanın son kaydına ait
            // olan değer neyse onu bulmamız gerekecektir bu yüzden son alanına ulaşabilmek için aşağıda sql kod ve komutlarını
            // yazacağız , sonrasında bize artırma işlemini gerçekleştirmek için kolaylık olsun diye bu sonuç elde edilen değerdeki
            // sondan başlanarak 0. indexe kadar gezilip artırma işlemini tamamlayacağız , eğerki artırma işlemi tamamlanmaz ise bu
            // rutinimiz aynı değerleri tekrar üreteceğinden ötürü fişin kaydetme anında bir hata oluşturacaktır.

            Son_Sayi = "";
            uretilen_Rakam = "";
            gosterilen_No = "";
            if (string.IsNullOrEmpty(WhereString))
            {
                // Without WhereString, the LIKE prefix is the table name; with WhereString, the
                // prefix is the field name.
                strSql = "select " + fieldname + " from " + tblname + " where " + fieldname + " like '" + tblname + "%' order by " + fieldname;
                strSql = strSql + " desc";
            }
            else
            {
                strSql = "select " + fieldname + " from " + tblname + " where " + WhereString;
                strSql = strSql + " and " + fieldname + " like '" + fieldname + "%'   order by " + fieldname;
                strSql = strSql + " desc";
            }

            dt = GetDataTable(strSql);
            if (dt.Rows.Count > 0)
            {
                pxMax_Prefix = dt.Rows[0].ItemArray[0].ToString();
                // son kayıt değerimiz birinci indexe gelerek pxmax_prefixdeğerine aktarılacak ve bu değer
                // üzerinden uüretileck yeni değerin aynı olup olmaadığı yoklanacak.
                // uretilen_rakam , pxmax_prefix değerinin uzunluğunu alarak 1 eksiğini aldığında kullanılacak yerden
                // devam edilebilceğini biliyor olacak , bu uzunluğu alarak sondan başlayarkla maximum değerin son
                // değişken destekli indexini bul sayısal alanlardan birine ulaşana kadar gezi ve artır durumu.
                for (i = pxMax_Prefix.Length; i >= 1; i -= 1)
                {
                    // Walk from the last character toward the front and collect the trailing run
                    // of digits. For example, "F009" collects "009", and "X99" collects "99".
                    if (!(pxMax_Prefix.Substring(i - 1, 1) == "0" | pxMax_Prefix.Substring(i - 1, 1) == "1" | pxMax_Prefix.Substring(i - 1, 1) == "2" | pxMax_Prefix.Substring(i - 1, 1) == "3" | pxMax_Prefix.Substring(i - 1, 1) == "4" | pxMax_Prefix.Substring(i - 1, 1) == "5" | pxMax_Prefix.Substring(i - 1, 1) == "6" | pxMax_Prefix.Substring(i - 1, 1) == "7" | pxMax_Prefix.Substring(i - 1, 1) == "8" | pxMax_Prefix.Substring(i - 1, 1) == "9"))
                        break;

                    Son_Sayi = pxMax_Prefix.Substring(i - 1, 1) + Son_Sayi;
                }

                // The loop stops at the last non-digit, leaving i as its 1-based position, so
                // Substring(0, i) keeps everything up to it. An all-digit value runs i down to 0
                // and keeps no prefix.
                gosterilen_No = pxMax_Prefix.Substring(0, i);
                // With no trailing digits, nothing is appended and the value comes back unchanged.
                // The increment is written with ToString, so padding zeros are lost: a run of
                // "009" read as 9 yields "F10" from "F009".
                if (Son_Sayi != "")
                    uretilen_Rakam = (StrToInt(Son_Sayi) + 1).ToString();
                gosterilen_No = gosterilen_No + uretilen_Rakam;
            }

            else
            {
                gosterilen_No = "";
            }
            // ilkkez kullanılacak ve daha hiç kaydı oluşturulmamış tablolarda kullanılyor ise buraya dahil olmması gerekir bu yüzden bu kısımda boş olarak listelenmesini engellemek adına
            // aldığımız değer boş geldiği taktirde otomatik olarak kendisine 1 değerini ilk kayıt olarak atıyoruz
            if (gosterilen_No == "")
                gosterilen_No = "001";
            return gosterilen_No;
        }
        catch (SqlException e)
        {
            WriteLog("IXNETECFuncs.GetTableMaxNo - SqlException :" + e.Message);
        }

        catch (Exception e)
        {
            WriteLog("IXNETECFuncs.GetTableMaxNo - Exception :" + e.Message);
        }

        return "";
    }
    /// <summary>
    /// Drops the time by formatting and reparsing the short date string in the current culture; if
    /// the parse fails, the full time from GetDateTime is returned.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public System.DateTime GetDate()
    {
        System.DateTime dt = GetDateTime();
        try
        {
            dt = DateTime.Parse(dt.ToShortDateString());
        }
        catch
        {
        }

        return dt;
    }
    /// <summary>
    /// Local time plus the server offset in seconds, truncated to whole seconds and remembered in
    /// lastCheckTime for the drift checks on the next call.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public System.DateTime GetDateTime()
    {
        System.DateTime dt = default;
        System.DateTime dt2 = default;

        dt = DateTime.Now.AddSeconds(ServerSnFarki);
        dt2 = DateTime.Now;

        if (ServerZamanAldi)
        {
            // Any year, day or hour mismatch triggers a refresh; for example, local 10:59:58 with
            // a +5 s offset gives 11:00:03, so the offset is refreshed twice and reapplied.
            if (dt.Year != dt2.Year | dt.Month != dt2.Month | dt.Day != dt2.Day | dt.Hour != DateTime.Now.Hour)
            {
                SetServerSnFarki();
                SetServerSnFarki();
                dt = dt2.AddSeconds(ServerSnFarki);
            }
        }

        // The refreshes below do not recompute dt, so a new offset only takes effect on the next
        // call. Since lastCheckTime holds the previous result, calls more than 10 seconds apart
        // always query the server.
        if (dt < lastCheckTime.AddSeconds(-10d))
        {
            SetServerSnFarki();
        }

        if (dt > lastCheckTime.AddSeconds(10d))
        {
            SetServerSnFarki();
        }

        // Rebuilding from the date, hour, minute and second strings through StrToDateTime drops
        // the milliseconds.
        dt = StrToDateTime(dt.ToShortDateString() + " " + dt.Hour + ":" + dt.Minute + ":" + dt.Second);

        lastCheckTime = dt;
        return dt;
    }
    /// <summary>
    /// Same drift logic as GetDateTime, but it keeps milliseconds and logs each drift. Because both
    /// methods write lastCheckTime, mixing them affects each other's drift checks.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public System.DateTime GetDateTimeMs()
    {
        System.DateTime dt = default;
        System.DateTime dt2 = default;

        dt = DateTime.Now.AddSeconds(ServerSnFarki);
        dt2 = DateTime.Now;

        if (ServerZamanAldi)
        {
            if (dt.Year != dt2.Year | dt.Month != dt2.Month | dt.Day != dt2.Day | dt.Hour != DateTime.Now.Hour)
            {
                SetServerSnFarki();
                SetServerSnFarki();
                dt = dt2.AddSeconds(ServerSnFarki);
            }
        }

        if (dt < lastCheckTime.AddSeconds(-10d))
        {
            WriteLog("GetDateTimeMs Parse ediliemedi :" + lastCheckTime.ToString() + " <> " + dt.ToString());
            SetServerSnFarki();
        }

        if (dt > lastCheckTime.AddSeconds(10d))
        {
            WriteLog("GetDateTimeMs Parse ediliemedi :" + lastCheckTime.ToString() + " <> " + dt.ToString());
            SetServerSnFarki();
        }

        lastCheckTime = dt;
        return dt;
    }
    /// <summary>
    /// Asks the server directly on every call; any exception, such as an empty or null result,
    /// falls back to the offset-based GetDateTime.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public System.DateTime GetRealSrvDate()
    {
        try
        {
            return Convert.ToDateTime(GetDataTableForTarih("Select convert(datetime,GetDate()) as Sonuc").Rows[0]["Sonuc"]);
        }
        catch
        {
            return GetDateTime();
        }
    }
    /// <summary>
    /// Stores server time minus local time in seconds; for example, server 12:00:30 against local
    /// 12:00:00 gives 30.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetServerSnFarki()
    {
        try
        {
            System.DateTime srv;
            srv = Convert.ToDateTime(GetDataTableForTarih("Select convert(datetime,GetDate()) as Sonuc").Rows[0]["Sonuc"]);
            // A server year of 2009 or earlier clears ServerZamanAldi but leaves the previous
            // offset in place, whereas an exception also resets the offset to 0.
            if (srv.Year > 2009)
            {
                ServerSnFarki = srv.Subtract(DateTime.Now).TotalSeconds;
                ServerZaman = srv;
                ServerZamanAldi = true;
            }
            else
            {
                ServerZamanAldi = false;
            }
        }
        catch
        {
            ServerZamanAldi = false;
            ServerSnFarki = 0.0d;
            ServerZaman = DateTime.Now;
        }
    }
}
