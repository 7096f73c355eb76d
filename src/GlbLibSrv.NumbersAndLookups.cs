/*
 * Provides numeric helpers for rounding, percentages, VAT removal and tolerant comparison, plus
 * lookups that turn codes or names into database ids, and loaders that fill the shared connection
 * and company settings. The arithmetic helpers build on each other: Frac feeds RoundHalfUpText and
 * TruncateToDigits, and ApplyChainedRates finishes through RoundCurrency. Both GetSystemIni and
 * getsystemini set Companyid, which SetServerPeriodID and GetNameByCode put into their queries, so
 * one of the two loaders must run first. Lookups read only the first matching row and return 0 or
 * an empty string when nothing matches.
 */
using System;
using System.Data;
using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;

public partial class GlbLibSrv
{
    /// <summary>
    /// Takes the fractional part by subtracting the value cast to long, which truncates toward
    /// zero. So 3.75 gives 0.75, and -3.75 gives -0.75: the sign follows the input.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public double Frac(double value)
    {
        return value - ((long)value);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public double Bolme(double pay, double payda)
    {
        // A zero divisor would give infinity or NaN, so 0 is returned when either operand is zero.
        // A zero numerator would give 0 anyway.
        if (pay == 0 || payda == 0)
        {
            return 0;
        }
        return pay / payda;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public double Power(double value1, double value2)
    {
        return Math.Pow(value1, value2);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public double RoundTo(double value, int digit)
    {
        return Math.Round(value, digit);
    }

    /// <summary>
    /// Rounds money to two decimals through the "KuruşYazı3" branch of RoundHalfUpText.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal double RoundCurrency(double value)
    {
        return RoundHalfUpText(value, "KuruşYazı3");
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal double RoundHalfUpText(double value, string mode)
    {
        double current = value;
        string text;
        double result;
        try
        {
            // Round-trips the value through its current-culture text. If that fails, text becomes
            // "0", and outside the mode branch this makes the final result 0.
            current = Convert.ToDouble(current.ToString());
            text = current.ToString();
        }
        catch
        {
            text = "0";
        }
        if (mode == "KuruşYazı3")
        {
            current = current * 100;
            // The threshold sits just under 0.5 so that values stored slightly below a half still
            // round up. 12.345 is held as a little less than that, so times 100 it is about
            // 1234.4999999; that fraction passes the test, giving 1235 and then 12.35.
            if (Frac(current) >= 0.49999)
            {
                current = current - Frac(current) + 1;
            }
            else
            {
                current = ToInt(current);
            }
            current = current / 100;
            text = current.ToString();
        }
        // Text without the culture's decimal separator is a whole number, so it is parsed back.
        // Otherwise the computed double is returned as is.
        if (text.IndexOf(DecimalSeperator()) <= -1)
        {
            result = Convert.ToDouble(text);
        }
        else
        {
            result = current;
        }
        return result;
    }

    /// <summary>
    /// Needs Companyid loaded first. It takes the first PERIOD row for the company, setting
    /// Cperiodid from ID and SystemDoviz from System_Doviz, and leaves both unchanged when there is
    /// no row. Both reads overwrite the shared dsTemp field.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetServerPeriodID()
    {
        dsTemp = GetDataTable("SELECT * FROM [PERIOD] WHERE COMPANY_ID = " + Companyid.ToString());
        if (KayıtVarmi(dsTemp) == true)
        {
            Cperiodid = FieldToInt(dsTemp.Rows[0]["ID"]);
        }
        dsTemp = GetDataTable("SELECT * FROM [PERIOD] WHERE COMPANY_ID = " + Companyid.ToString());
        if (KayıtVarmi(dsTemp) == true)
        {
            SystemDoviz = dsTemp.Rows[0]["System_Doviz"].ToString();
        }
    }

    /// <summary>
    /// Reads the "OTOMATIK" section. The connection, key, path and theme strings come from the
    /// encrypted store, and the numeric ids come from XmlDegerAl through StrToInt. Cperiodid is not
    /// set here; SetServerPeriodID sets it from the database.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool GetSystemIni()
    {
        DataAccess.DataSetConfigStore store = new DataAccess.DataSetConfigStore();
        ServerName = store.ReadEncryptedValue("OTOMATIK", "SERVERNAME");
        DatabaseName = store.ReadEncryptedValue("OTOMATIK", "DATABASENAME");
        Sqluser = store.ReadEncryptedValue("OTOMATIK", "SQLUSER");
        Sqlpass = store.ReadEncryptedValue("OTOMATIK", "SQLPASS");
        ApiKey = store.ReadEncryptedValue("OTOMATIK", "ApiKey");
        xlspath = store.ReadEncryptedValue("OTOMATIK", "XLSPATH");
        tema = store.ReadEncryptedValue("OTOMATIK", "TEMA");
        VCashID = StrToInt(XmlDegerAl("OTOMATIK", "VCASHID"));
        VDepotID = StrToInt(XmlDegerAl("OTOMATIK", "VDEPOTID"));
        Companyid = StrToInt(XmlDegerAl("OTOMATIK", "ID"));
        RECEIPTYPETUBORG = StrToInt(XmlDegerAl("OTOMATIK", "RECEIPTYPETUBORG"));
        RECEIPTYPEULUDAG = StrToInt(XmlDegerAl("OTOMATIK", "RECEIPTYPEULUDAG"));
        RECEIPTYPENESTLE = StrToInt(XmlDegerAl("OTOMATIK", "RECEIPTYPENESTLE"));
        RECEIPTYPETAHSILAT = StrToInt(XmlDegerAl("OTOMATIK", "RECEIPTYPETAHSILAT"));
        RECEIPTYPEIADE = StrToInt(XmlDegerAl("OTOMATIK", "RECEIPTYPEIADE"));
        // VRoot depends only on whether the COMPANYID key is empty. That key is separate from the
        // ID key read into Companyid above.
        if (XmlDegerAl("OTOMATIK", "COMPANYID") == "")
        {
            VRoot = rootList.SatisSiparis_103;
        }
        else
        {
            VRoot = rootList.SatisFatura_101;
        }
        return true;
    }

    /// <summary>
    /// Follows the current culture, so the separator is "," under Turkish settings and "." under
    /// invariant or English ones.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public string DecimalSeperator()
    {
        return CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
    }

    /// <summary>
    /// Rounds rather than cuts. The value is scaled by 10^digits, and its fraction, rounded to one
    /// decimal, decides whether to drop the fraction or move up by one. With digits 2, 2.346
    /// becomes 234.6, which gives 235 and so 2.35; 2.344 gives 234.4 and so 2.34. Negative values
    /// have negative fractions, so they always take the first branch and are truncated.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal double TruncateToDigits(double value, int digits)
    {
        double current = value * Power(10, digits);
        if (RoundTo(Frac(current), 1) < 0.5)
        {
            current = current - Frac(current);
        }
        else
        {
            current = current - Frac(current) + 1;
        }
        current = current / Power(10, digits);
        return current;
    }

    /// <summary>
    /// Applies the rates in sequence, each to what remains after the earlier ones. An amount of 100
    /// with rates 10 and 5 gives 10, then 5 percent of 90 adds 4.5, for a total of 14.5, which is
    /// then rounded to two decimals. An empty array returns 0.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal double ApplyChainedRates(double amount, double[] rates)
    {
        double total = 0;
        for (int index = 0; index < rates.Length; index++)
        {
            total += (amount - total) * rates[index] / 100;
        }
        total = RoundCurrency(total);
        return total;
    }

    /// <summary>
    /// Compares by relative difference with a tolerance of 1e-7, dividing by second unless second
    /// is zero. For example, 100 and 100.000001 differ relatively by 1e-8, so they count as equal.
    /// When second is zero, any nonzero first gives a ratio of 0 and so false, which means only an
    /// exact zero matches zero.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal bool ApproximatelyEqual(double first, double second)
    {
        bool result = false;
        try
        {
            if (second == 0)
            {
                if (first == second)
                {
                    result = true;
                }
                else
                {
                    result = Math.Abs(1 - (second / first)) <= 0.0000001;
                }
            }
            else
            {
                if (first == second)
                {
                    result = true;
                }
                else
                {
                    result = Math.Abs(1 - (first / second)) <= 0.0000001;
                }
            }
        }
        catch
        {
            result = false;
        }
        return result;
    }

    /// <summary>
    /// Removes VAT that is already included by dividing by 1 plus rate/100, so 118 at a rate of 18
    /// gives 100. A zero or negative rate returns the amount unchanged.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal double ExcludeVatPercent(double amount, double vatRate)
    {
        double result;
        if (vatRate > 0)
        {
            result = amount / ((100 + vatRate) / 100);
        }
        else
        {
            result = amount;
        }
        return result;
    }

    /// <summary>
    /// Returns rate percent of amount, for example 36 for 200 at 18. It returns 0 when either value
    /// is zero or negative, so a negative amount never yields a negative result.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal double CalculatePercent(double amount, double rate)
    {
        double result;
        if (amount > 0 && rate > 0)
        {
            result = (amount * rate / 100);
        }
        else
        {
            result = 0;
        }
        return result;
    }

    /// <summary>
    /// Converts the object through its text with StrToFloat before taking the percentage. A null
    /// amount fails at ToString.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal double CalculatePercentFromText(object amount, double rate)
    {
        return CalculatePercent(StrToFloat((amount).ToString()), rate);
    }

    /// <summary>
    /// Finds the ACT_ID for the act number within the CompanyWhere filter. Single quotes in the
    /// number are doubled so they stay inside the SQL literal, null is treated as empty, and 0
    /// means no match. The finally block disposes the table on every path, including a failed
    /// conversion.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public int GetActId(string VActNo)
    {
        DataTable dsTemp = GetDataTable("SELECT ACT_ID FROM ACTS WHERE 1 = 1 AND " + CompanyWhere() + " AND ACT_NO = '" + (VActNo ?? "").Replace("'", "''") + "'");
        try
        {
            int i = 0;
            if (KayıtVarmi(dsTemp) == true)
            {
                i = FieldToInt(dsTemp.Rows[0]["ACT_ID"].ToString());
            }
            else
            {
                i = 0;
            }
            return i;
        }
        finally
        {
            if (dsTemp != null)
            {
                dsTemp.Dispose();
            }
        }
    }

    /// <summary>
    /// Follows the same pattern as GetActId, over BANKS by BANK_NAME.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public int GetBankId(string VBankName)
    {
        DataTable dsTemp = GetDataTable("SELECT BANK_ID FROM BANKS WHERE 1 = 1 AND " + CompanyWhere() + " AND BANK_NAME = '" + (VBankName ?? "").Replace("'", "''") + "'");
        try
        {
            int i = 0;
            if (KayıtVarmi(dsTemp) == true)
            {
                i = FieldToInt(dsTemp.Rows[0]["BANK_ID"].ToString());
            }
            else
            {
                i = 0;
            }
            return i;
        }
        finally
        {
            if (dsTemp != null)
            {
                dsTemp.Dispose();
            }
        }
    }

    /// <summary>
    /// Follows the same pattern but returns the EMPLOYEE_NO text, with an empty string when there
    /// is no match.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public string GetEmployeeNO(string VEmployeName)
    {
        DataTable dsTemp = GetDataTable("SELECT EMPLOYEE_NO FROM EMPLOYEES WHERE 1 = 1 AND " + CompanyWhere() + " AND EMPLOYEE_NAME = '" + (VEmployeName ?? "").Replace("'", "''") + "'");
        try
        {
            string s = "";
            if (KayıtVarmi(dsTemp) == true)
            {
                s = dsTemp.Rows[0]["EMPLOYEE_NO"].ToString();
            }
            else
            {
                s = "";
            }
            return s;
        }
        finally
        {
            if (dsTemp != null)
            {
                dsTemp.Dispose();
            }
        }
    }

    /// <summary>
    /// Follows the same pattern as GetActId, over STOCKS by STOCK_NO.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public int GetStockId(string VStokNo)
    {
        DataTable dsTemp = GetDataTable("SELECT STOCK_ID FROM STOCKS WHERE 1 = 1 AND " + CompanyWhere() + " AND STOCK_NO = '" + (VStokNo ?? "").Replace("'", "''") + "'");
        try
        {
            int i = 0;
            if (KayıtVarmi(dsTemp) == true)
            {
                i = FieldToInt(dsTemp.Rows[0]["STOCK_ID"].ToString());
            }
            else
            {
                i = 0;
            }
            return i;
        }
        finally
        {
            if (dsTemp != null)
            {
                dsTemp.Dispose();
            }
        }
    }

    /// <summary>
    /// Returns the TEMPLATE column of the company's DOVIZ row named by code, or an empty string. It
    /// filters on Companyid directly rather than through CompanyWhere.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private string GetNameByCode(string code)
    {
        DataTable dsTemp = GetDataTable("SELECT * FROM DOVIZ WHERE COMPANY_ID = " + Companyid.ToString() + " AND DOVIZ_NAME = '" + (code ?? "").Replace("'", "''") + "'");
        if (KayıtVarmi(dsTemp) == true)
        {
            return dsTemp.Rows[0]["TEMPLATE"].ToString();
        }
        return "";
    }

    /// <summary>
    /// Returns the first column of the stock's row flagged MAIN_UNIT = 1, or 0 when the stock has
    /// no main unit.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public int GetUnitId(int StockID)
    {
        DataTable dsTemp = GetDataTable("SELECT STOCK_UNITS_ID FROM STOCK_UNITS WHERE STOCK_ID = " + StockID.ToString() + " AND MAIN_UNIT = 1 AND " + CompanyWhere());
        if (dsTemp.Rows.Count > 0)
        {
            return FieldToInt(dsTemp.Rows[0][0]);
        }
        return 0;
    }

    /// <summary>
    /// Reads system.ini from ProgramPath as plain lines in a fixed order: server, database, user,
    /// password, company id, period id. Reordering the file shifts every value. Unlike
    /// GetSystemIni, it also sets Cperiodid, and it keeps the reader in the iniReader field.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool getsystemini()
    {
        iniReader = new StreamReader(ProgramPath + "\\system.ini");
        ServerName = iniReader.ReadLine();
        DatabaseName = iniReader.ReadLine();
        Sqluser = iniReader.ReadLine();
        Sqlpass = iniReader.ReadLine();
        Companyid = StrToInt(iniReader.ReadLine());
        Cperiodid = StrToInt(iniReader.ReadLine());
        return true;
    }
}
