/*
 * Holds the program's shared settings and small data helpers in one partial class. Public fields
 * carry the connection, server and database names, company and period ids, receipt type codes,
 * price column names and shift ids, which the methods read directly. Queries go through the shared
 * dbGlobal connection, which must be open before GetDataTableForParams returns rows. Cperiodid is
 * appended to the CompanyWhere filter to scope document queries, and dsTemp is reused as a scratch
 * result by the numbering routine. Read failures are turned into null or false results instead of
 * exceptions.
 */
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Principal;
using System.Windows.Forms;
using System.Drawing.Imaging;
using System.Reflection;
using Microsoft.Win32;

public partial class GlbLibSrv
{
    /// <summary>
    /// Shared connection; GetDataTableForParams checks its state before filling and returns null
    /// while it is Closed.
    /// </summary>
    public SqlConnection dbGlobal;
    public string SystemDoviz;
    private StreamReader iniReader;
    public StreamWriter WriteIniFile;
    public StreamWriter WriteIniSay;
    public string ServerName;
    public string DatabaseName;
    public string Sqluser;
    public string Sqlpass;
    public string ConHata;
    public string ApiKey;
    public string tema;
    public string xlspath;
    public int VCashID;
    public int VDepotID;
    public string WeBEvrakTuru;
    public string WeBEvrakTuruHavale;
    public string WeBEvrakTuruKK;
    public string WebSaticiId;
    public string cbindgb;
    public string cbindgb1;
    public string cbindgb2;
    public string cbindgb3;
    public string cbindgb4;
    public string cbindgb5;
    public string strcon;
    public string anakategori;
    public string Kategori;
    public string AltKategori;
    public string Marka;
    public string fiyat_kdvsiz;
    public string fiyat1_kdvsiz;
    public string fiyat2_kdvsiz;
    public string fiyat3_kdvsiz;
    public string fiyat4_kdvsiz;
    public string fiyat5_kdvsiz;
    public string fiyat_kdvsizsifir;
    public string fiyat_kdvsiz1sifir;
    public string fiyat_kdvsiz2sifir;
    public string fiyat_kdvsiz3sifir;
    public string fiyat_kdvsiz4sifir;
    public string fiyat_kdvsiz5sifir;
    public string WebLink;
    public string WebPassWord;
    public int PWorkCenterId;
    public int PWorkStationId;
    public bool Demo;

    public int NoShiftId;
    private int shift1SearchId;
    private int shift2SearchId;
    private int shift3SearchId;
    private int shift4SearchId;
    private int shift5SearchId;

    /// <summary>
    /// Each VardiyaNAraId property only wraps its private shift field; NoInlining keeps the
    /// accessors as real calls.
    /// </summary>
    public int Vardiya1AraId
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return shift1SearchId; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        set { shift1SearchId = value; }
    }

    public int Vardiya2AraId
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return shift2SearchId; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        set { shift2SearchId = value; }
    }

    public int Vardiya3AraId
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return shift3SearchId; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        set { shift3SearchId = value; }
    }

    public int Vardiya4AraId
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return shift4SearchId; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        set { shift4SearchId = value; }
    }

    public int Vardiya5AraId
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return shift5SearchId; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        set { shift5SearchId = value; }
    }

    /// <summary>
    /// Shifts every character code up by 128 when Islem is "Sifrele" and down by 128 for any other
    /// value, so the two modes reverse each other; for example 'A' (65) becomes char 193 and back.
    /// An empty input returns "" at once.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public string GetSifre(string PassWord, string Islem)
    {
        string Sifre;
        int i;

        if (PassWord == "")
        {
            return "";
        }

        Sifre = "";
        for (i = 0; i < PassWord.Length; i++)
        {
            if (Islem == "Sifrele")
            {
                Sifre = Sifre + ((char)(PassWord[i] + 128)).ToString();
            }
            else
            {
                Sifre = Sifre + ((char)(PassWord[i] - 128)).ToString();
            }
        }

        return Sifre;
    }

    /// <summary>
    /// Win32 call that stops drawing for the given window handle; passing IntPtr.Zero releases the
    /// lock.
    /// </summary>
    [DllImport("user32.dll", EntryPoint = "LockWindowUpdate")]
    private static extern bool LockWindowUpdate(IntPtr hWndLock);

    /// <summary>
    /// Reads a public property by name through reflection. A null src, a property name that does
    /// not exist (GetProperty yields null) or a getter that throws all end in the catch and give
    /// null.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public object GetPropertyValue(object src, string propName)
    {
        try
        {
            return src.GetType()
                        .GetProperty(propName)
                        .GetValue(src, null);
        }
        catch (Exception)
        {
            return null;
        }
    }

    /// <summary>
    /// Extends the CompanyWhere filter string with the current Cperiodid, so callers get a
    /// company-and-period filter.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public string CompPeriodWhere()
    {
        return CompanyWhere() + " and cperiodid = " + Cperiodid + "";
    }

    public int Companyid;
    public int Cperiodid;
    public int VRoot;
    public int RECEIPTYPETUBORG;
    public int RECEIPTYPEULUDAG;
    public int RECEIPTYPETAHSILAT;
    public int RECEIPTYPEIADE;
    public int RECEIPTYPENESTLE;
    public string AppName;
    public bool inOtherForm;
    public string MirrorServer;
    public double ServerSnFarki;
    public bool MirroraGec;
    private DateTime lastCheckTime;
    private bool writingLog;
    public string Deviceid;
    public string PworkstationNo;
    public DateTime ServerZaman;
    public bool ServerZamanAldi;
    public DataTable dsPStC;
    public string ProgramPath;
    public string gstrDateFormat = "dmy";
    public DataTable dsTemp;
    private bool inTransaction;
    private SqlTransaction activeTransaction;
    /// <summary>
    /// Left unassigned in this class; nothing shown here reads it.
    /// </summary>
    private GlbLibSrv.RootList rootList;

    /// <summary>
    /// Returns true only for a non-null table with at least one row.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool KayıtVarmi(DataTable VData)
    {
        if (VData == null)
        {
            return false;
        }

        return VData.Rows.Count > 0;
    }

    private DataTable shiftTable;

    /// <summary>
    /// Builds the command from the SQL text and parameter list, then fills a DataSet and returns
    /// its first table. A closed connection gives null without querying, and any exception is
    /// logged together with the SQL text and also gives null, so callers must check for null.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public DataTable GetDataTableForParams(string sqlCommand, ArrayList SqlParams)
    {
        using (DataSet dsResult = new DataSet())
        using (SqlDataAdapter daControl = new SqlDataAdapter())
        using (SqlCommand cmdSql = CreateCommand(sqlCommand, SqlParams))
            try
            {
                daControl.SelectCommand = cmdSql;
                if (dbGlobal.State != ConnectionState.Closed)
                {
                    daControl.Fill(dsResult);
                    return dsResult.Tables[0];
                }
                else
                {
                    return null;
                }
            }
            catch (System.Data.SqlClient.SqlException ex)
            {
                WriteLog("SQL : " + sqlCommand + " - Hata : " + ex.Message);
                return null;
            }
            catch (InvalidOperationException ex)
            {
                WriteLog("SQL : " + sqlCommand + " - Hata : " + ex.Message);
                return null;
            }
            catch (Exception ex)
            {
                WriteLog("SQL : " + sqlCommand + " - Hata : " + ex.Message);
                return null;
            }
    }

    /// <summary>
    /// Works out the next document number, first from the highest EVRAKNO for this receipt type,
    /// then, if that is empty, from the highest one for the given root in the current period.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public string GetLastEvrakFisNo_(int Root, int VReceiptType)
    {
        string Evrakno;
        string str_Result, str_ResultTemp, str_Prefix;
        bool ByRoot;
        int i, LastEvrakFisNo;
        str_Result = "";
        Evrakno = "";
        str_Prefix = "";
        str_ResultTemp = "";
        ByRoot = false;

        dsTemp = GetDataTable("select MAX(EVRAKNO) as EVRAKNO from EVRAK where (" + CompanyWhere() + ")and  RECEIPTYPE = " + VReceiptType + "");

        if (dsTemp != null)
        {
            if (dsTemp.Rows.Count > 0)
            {
                Evrakno = dsTemp.Rows[0]["EVRAKNO"].ToString();
            }
        }

        if (Evrakno == "")
        {
            // MAX always returns one row, so whenever this query returns a table ByRoot becomes
            // true, even if the value read back is empty.
            dsTemp = GetDataTable("select MAX(EVRAKNO) as EVRAKNO from EVRAK where (" + CompPeriodWhere() + ") and ROOT = " + Root + " and DEBITORCREDIT = 0");
            if (dsTemp.Rows.Count > 0)
            {
                Evrakno = dsTemp.Rows[0]["EVRAKNO"].ToString();
                ByRoot = true;
            }
        }

        // Splits the number into its digits and every other character. For "AB0099" the prefix is
        // "AB" and the digits are "0099".
        for (i = 0; i < Evrakno.Length; i++)
        {
            str_Result = Evrakno.Substring(i, 1);
            if (str_Result == "0" | str_Result == "1" | str_Result == "2" | str_Result == "3" | str_Result == "4" | str_Result == "5" | str_Result == "6" | str_Result == "7" | str_Result == "8" | str_Result == "9")
                str_ResultTemp = str_ResultTemp + str_Result;
            else
                str_Prefix = str_Prefix + str_Result;
        }

        Evrakno = str_ResultTemp;
        // Continuing the example, 99 + 1 gives "100", the loop pads it to the old width as "0100",
        // and the result is "AB0100". When the count grows past the width, such as 999 to 1000, no
        // padding is added and the number simply gets longer.
        LastEvrakFisNo = StrToInt(Evrakno) + 1;
        Evrakno = LastEvrakFisNo.ToString();

        while (Evrakno.Length < str_ResultTemp.Length)
        {
            Evrakno = "0" + Evrakno;
        }

        Evrakno = str_Prefix + Evrakno;

        // Stores the new number in the same table the value came from: EVRAKROOT for the
        // root-based lookup, EVRAKTIPI for the receipt-type lookup.
        if (ByRoot == true)
        {
            RunCommand("update EVRAKROOT set SONEVRAKNO = '" + Evrakno + "' where (" + CompPeriodWhere() + ") and ROOT = " + Root + " and DEBITORCREDIT = 0", null);
        }
        else
        {
            RunCommand("update EVRAKTIPI set SONEVRAKNO = '" + Evrakno + "' where (" + CompanyWhere() + ")and  RECEIPTYPE = " + VReceiptType, null);
        }

        return Evrakno;
    }

    /// <summary>
    /// Returns true only when the value's text is exactly "True", which is what a boolean true
    /// gives. DBNull and empty text give false, and a null argument throws inside the try and also
    /// gives false.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool FieldToBoolean(object dt)
    {
        bool FieldToBoolean = false;
        try
        {
            if (dt.ToString() == "")
                FieldToBoolean = false;
            else
                FieldToBoolean = dt.ToString() == "True";
        }
        catch
        {
            FieldToBoolean = false;
        }
        return FieldToBoolean;
    }
}
