/*
 * Helpers that turn strings and doubles into numbers or booleans, falling back to zero or false
 * when input is empty or won't parse, and that format a count of seconds as a day, hour and minute
 * phrase. GradeEkle and StokLotEkle look up a grade or a lot by name and insert it when missing,
 * returning the existing or new id. GetDataTable, GetTableMaxValue, AddParams, InsertTable,
 * WriteLog and Companyid come from elsewhere in the partial class. Many helpers here call
 * StrToInt, which itself goes through StrToFloat.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows.Forms;

public partial class GlbLibSrv
{

    /// <summary>
    /// Treats VSn as seconds and uses integer division to split it. For example, 90061 gives "1 gün
    /// 1 saat 1 dakika". Leftover seconds are dropped, so 45 gives "". Parts that are zero are left
    /// out, and the text starts with a space when there are no days: 3660 gives " 1 saat 1 dakika".
    /// </summary>
    public string GetTarihFormatliDk(string VSn)
    {
        string TBildir = "";
        int Gün = 0;
        int Saat = 0;
        int Dakika = 0;
        if (VSn == "")
        {

        }else
        {
            // StrToInt returns an int, so the division truncates. Passing the result back through
            // ToString and StrToInt leaves it unchanged.
            Gün = StrToInt((StrToInt(VSn) / 86400).ToString());
            Saat = StrToInt(((StrToInt(VSn) - Gün * 86400) / 3600).ToString());
            Dakika = StrToInt(((StrToInt(VSn) - Gün * 86400 - Saat * 3600) / 60).ToString());

            if (Gün > 0)
            {
                TBildir = Gün.ToString() + " gün";
            }

            if (Saat > 0)
            {
                TBildir = TBildir + " " + Saat.ToString() + " saat";
            }

            if (Dakika > 0)
            {
                TBildir = TBildir + " " + Dakika.ToString() + " dakika";
            }

        }



        return TBildir;
}





    /// <summary>
    /// Values count as equal when both round to the same text at HaneSayi decimals. For example,
    /// 0.1234 and 0.1239 match at 2 digits ("0.12") but not at 3 ("0.123" vs "0.124"). Only 1 to 8
    /// digits are handled; 0 or any other count returns false.
    /// </summary>
    public bool FloatKarsilastir(double Deger1, double Deger2, int HaneSayi)
    {
        switch (HaneSayi)
        {
            case 4:
                return Deger1.ToString("N4") == Deger2.ToString("N4");
            case 3:
                return Deger1.ToString("N3") == Deger2.ToString("N3");
            case 8:
                return Deger1.ToString("N8") == Deger2.ToString("N8");
            case 2:
                return Deger1.ToString("N2") == Deger2.ToString("N2");
            case 6:
                return Deger1.ToString("N6") == Deger2.ToString("N6");
            case 1:
                return Deger1.ToString("N1") == Deger2.ToString("N1");
            case 7:
                return Deger1.ToString("N7") == Deger2.ToString("N7");
            case 5:
                return Deger1.ToString("N5") == Deger2.ToString("N5");
            default:
                return false;
        }
    }

    public Byte[] imageToByteArray(System.Drawing.Image imageIn)
    {
        MemoryStream ms = new MemoryStream();
        // The image is always encoded as GIF, whatever its source format.
        imageIn.Save(ms, ImageFormat.Gif);
        return ms.ToArray();
    }

    /// <summary>
    /// Accepts either '.' or ',' by rewriting both to DecimalSeperator() before parsing with the
    /// current culture. Null, empty, "-" and text that won't parse all give 0.
    /// </summary>
    public double StrToFloatWithDesSep(string str)
    {
        double r;

        try
        {
            if (str == null)
            {
                str = "";
            }
            else if (str == "")
            {
                str = "";
            }
            else
            {
                str = str.Replace(".", DecimalSeperator());
                str = str.Replace(",", DecimalSeperator());
                str = str.Trim();
            }

            if (str == "")
            {
                str = "0";
            }

            if (str == "" | str == "-")
            {
                r = 0;
            }
            else
            {
                r = Convert.ToDouble(str);
            }
        }
        catch
        {
            r = 0;
        }


        return r;
    }

    /// <summary>
    /// Parses with the current culture. Empty or text that won't parse gives 0.
    /// </summary>
    public double StrToFloat(string str)
    {
        double r;

        try
        {
            if (str == "")
            {
                r = 0;
            }
            else
            {
                r = Convert.ToDouble(str);
            }
        }
        catch
        {
            r = 0;
        }

        return r;
    }

    /// <summary>
    /// Finds the grade by name within Companyid, or inserts it with the id from GetTableMaxValue.
    /// It then makes sure the stock–grade link row exists and returns the grade id. Calling it
    /// twice with the same arguments inserts nothing the second time.
    /// </summary>
    public int GradeEkle(int StockId, string GradeName)
    {

        int GradeId = 0;
        DataTable dt = null;

        ArrayList Params = null;
        // Doubling single quotes keeps the name inside the SQL string literal.
        dt = GetDataTable("Select isnull(GradeId,0) GradeId from STK_StockGrade Where CompanyId=" + Companyid + " and GradeName='" + (GradeName ?? "").Replace("'", "''") + "'");
        Params = new ArrayList();
        if (dt.Rows.Count == 0)
        {
            Params.Clear();
            GradeId = GetTableMaxValue("STK_StockGrade", "GradeId", "");
            AddParams(Params, "CompanyId", Companyid);
            AddParams(Params, "GradeId", GradeId);
            AddParams(Params, "GradeName", GradeName);
            AddParams(Params, "SystemRecordUser", -8);
            AddParams(Params, "SystemRecordDate", System.DateTime.Now);
            InsertTable("STK_StockGrade", Params);
        }
        else
        {
            GradeId = StrToInt(dt.Rows[0]["GradeId"].ToString());
        }

        dt = GetDataTable("Select isnull(GradeId,0) GradeId from STK_StockGradeStock Where CompanyId=" + Companyid + " and StockId=" + StockId.ToString() + " and GradeId=" + GradeId.ToString());
        if (dt.Rows.Count == 0)
        {
            Params.Clear();
            AddParams(Params, "CompanyId", Companyid);
            AddParams(Params, "StockId", StockId);
            AddParams(Params, "GradeId", GradeId);
            AddParams(Params, "ProductionSpecific", 0);
            AddParams(Params, "SystemRecordUser", -8);
            AddParams(Params, "SystemRecordDate", System.DateTime.Now);
            InsertTable("STK_StockGradeStock", Params);
        }
        else
        {
            // The link row was matched on this same GradeId, so the value does not change here.
            GradeId = StrToInt(dt.Rows[0]["GradeId"].ToString());
        }


        return GradeId;
    }



    /// <summary>
    /// Writes every row of dt to the named table through the caller's connection. With no column
    /// mappings set, columns are matched by position. A failed write returns false instead of
    /// throwing, and the bulk copy object is disposed in every case.
    /// </summary>
    public bool BulkInsert(DataTable dt, string KaydedilecekTAbloAdı, SqlConnection Connection)
    {

        SqlBulkCopy objbulk = new SqlBulkCopy(Connection);
        try
        {
            objbulk.DestinationTableName = KaydedilecekTAbloAdı;
            try
            {
                objbulk.WriteToServer(dt);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        finally
        {
            if (objbulk != null) { ((IDisposable)objbulk).Dispose(); }
        }
    }

    /// <summary>
    /// Returns the MakeNo of the lot that matches company, stock, grade and lot number. If there is
    /// none, it inserts a lot with zeroed measurements and empty venue codes and returns the new
    /// number.
    /// </summary>
    public int StokLotEkle(int StockId, int GradeId, string LotNo, string oppLotNo, string BatchNo, DateTime EntryDate, string Desc, int EntryExit)
    {

        ArrayList Params = null;

        try
        {
            DataTable dt = GetDataTable("Select ISNULL(MakeNo,0) MakeNo from STK_StockMake Where CompanyId=" + Companyid + " and StockId=" + StockId + " and GradeId=" + GradeId + " and LotNumber='" + (LotNo ?? "").Replace("'", "''") + "'");
            if (dt.Rows.Count == 0)
            {
                Params = new ArrayList();
                int Sno = GetTableMaxValue("STK_StockMake", "MakeNo", "");

                AddParams(Params, "CompanyId", Companyid);
                AddParams(Params, "MakeNo", Sno);
                AddParams(Params, "StockId", StockId);
                AddParams(Params, "LotNumber", LotNo);
                AddParams(Params, "GradeId", GradeId);
                AddParams(Params, "OppPlaceLotNumber", oppLotNo);
                AddParams(Params, "MakeBatchNumber", BatchNo);
                AddParams(Params, "MakeVenueCode", "");
                AddParams(Params, "MakeVenueCodeTransferDescription", "");

                AddParams(Params, "EntryDate", EntryDate);
                AddParams(Params, "EntryTime", 0);
                AddParams(Params, "MakeDescription", Desc);
                AddParams(Params, "SystemDetectionStockMakeEntryExit", EntryExit);

                AddParams(Params, "SystemDetectionStockMakeQuantity", 0);
                AddParams(Params, "SystemDetectionStockMakeWeight", 0);
                AddParams(Params, "SystemDetectionStockMakeWidth", 0);
                AddParams(Params, "SystemDetectionStockMakeLength", 0);
                AddParams(Params, "SystemDetectionStockMakeHeight", 0);
                AddParams(Params, "SystemDetectionStockMakeCoefficient", 0);
                AddParams(Params, "SystemDetectionStockMakeVolume", 0);

                AddParams(Params, "SystemRecordUser", -8);
                AddParams(Params, "SystemRecordDate", DateTime.Now);
                AddParams(Params, "SystemMakeStatus", 0);

                InsertTable("STK_StockMake", Params);
                return Sno;
            }
            else
            {
                return StrToInt(dt.Rows[0]["MakeNo"].ToString());
            }
        }
        catch (SqlException k)
        {
             // Only the message text is carried into the new exception, with a prefix that tells
             // SQL errors apart from other errors.
             throw new Exception("SQL Hata:" + k.Message);
        }
        catch (Exception ex)
        {
            throw new Exception("Genel Hata:" + ex.Message);
        }

    }

    /// <summary>
    /// Decimal version of StrToFloat: empty or text that won't parse gives 0.
    /// </summary>
    public decimal StrToDecimal(string str)
    {
        decimal r;

        try
        {
            if (str == "")
            {
                r = 0;
            }
            else
            {
                r = Convert.ToDecimal(str);
            }
        }
        catch
        {
            r = 0;
        }

        return r;
    }

    /// <summary>
    /// Values that decimal cannot hold, such as NaN, infinity or very large doubles, give 0 instead
    /// of throwing.
    /// </summary>
    public decimal FloatToDecimal(double str)
    {
        decimal r;

        try
        {
            r = Convert.ToDecimal(str);
        }
        catch
        {
            r = 0;
        }

        return r;
    }

    /// <summary>
    /// Logs UserMesaj, then writes one line per stack frame. Each line repeats ex.Message with the
    /// frame's number (counting from 1), method, file, line and column. Without debug symbols, the
    /// file name is empty and the line and column are 0.
    /// </summary>
    public void ExceptionLog(Exception ex, bool ShowMessage, string UserMesaj)
    {
        var st = new StackTrace(ex, true);
        var frames = st.GetFrames();
        int Sira = 0;

        WriteLog(UserMesaj);

        foreach (var frame in frames)
        {
            Sira = Sira + 1;
            string SatirBilgi = "";
            SatirBilgi = "Satır No:" + Sira.ToString() + ":Method:" + frame.GetMethod() + " Satır Bilgisi:" + Path.GetFileName(frame.GetFileName()) + " Satır:" + frame.GetFileLineNumber().ToString() + " Kolon:" + frame.GetFileColumnNumber().ToString();

            WriteLog("Sistem Çalışırken Hata İle Karşılaşıldı. Lütfen Program Geliştiricisiyle İrtibata Geçin.Hata Bilgisi:" + ex.Message + " Satır Bilgisi:" + SatirBilgi);
        }

    }


    /// <summary>
    /// Same per-frame logging as ExceptionLog, but UserMesaj is not written.
    /// </summary>
    public void SqlExceptionLog(Exception ex, bool ShowMessage, string UserMesaj)
    {
        var st = new StackTrace(ex, true);
        var frames = st.GetFrames();
        int Sira = 0;

        foreach (var frame in frames)
        {
            Sira = Sira + 1;
            string SatirBilgi = "";
            SatirBilgi = "Satır No:" + Sira.ToString() + ":Method:" + frame.GetMethod() + " Satır Bilgisi:" + Path.GetFileName(frame.GetFileName()) + " Satır:" + frame.GetFileLineNumber().ToString() + " Kolon:" + frame.GetFileColumnNumber().ToString();

            WriteLog("Sistem Çalışırken Hata İle Karşılaşıldı. Lütfen Program Geliştiricisiyle İrtibata Geçin.Hata Bilgisi:" + ex.Message + " Satır Bilgisi:" + SatirBilgi);
        }

    }

    /// <summary>
    /// Only "true" or "false" in any letter case gives a real value. Other text such as "1" or
    /// "yes" throws and falls back to false.
    /// </summary>
    public bool StrToBool(string str)
    {
        bool r;
        try
        {
            r = Convert.ToBoolean(str);
        }
        catch
        {
            r = false;
        }

        return r;
    }


    public int StrToInt(string str)
    {
        int r;

        try
        {
            if (str == "")
            {
                r = 0;
            }
            else
            {
                // Parses as a double first and then rounds, so "7.6" gives 8 under a '.' culture.
                // Text that won't parse becomes 0 through StrToFloat. Values beyond the int range
                // throw in Convert.ToInt32 and also give 0.
                r = Convert.ToInt32(StrToFloat(str).ToString("F0"));
            }
        }
        catch
        {
            r = 0;
        }

        return r;
    }

}
