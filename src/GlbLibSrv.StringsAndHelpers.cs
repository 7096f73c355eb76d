/*
 * Builds a GlbLibSrv instance and provides two data helpers: a stock unit converter and a
 * row-to-row field copier between DataTables. A long run of small static wrappers follows.
 * GetString looks up text by numeric id in StringConstants.Table. The constructor and both
 * instance methods get every SQL fragment, column name and type name they use through GetString.
 * Most wrappers cast their object arguments to one concrete framework type and make a single call,
 * so an argument of the wrong type fails with InvalidCastException inside the wrapper.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Windows.Forms;
using System.Reflection;
using System.Net.NetworkInformation;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using HtmlAgilityPack;
using System.Collections;//ArrayList
using System.Net.Sockets;
using System.Globalization;

public partial class GlbLibSrv
{
    /// <summary>
    /// Seeds the instance fields: three from the string table, and lastCheckTime and ServerZaman
    /// both from the same local clock reading pattern. The others start empty, and rootList starts
    /// as a fresh RootList.
    /// </summary>
    public GlbLibSrv()
    {
        SystemDoviz = GetString(15460);
        AppName = GetString(15468);
        MirrorServer = "";
        lastCheckTime = DateTime.Now;
        Deviceid = GetString(688);
        PworkstationNo = "";
        ServerZaman = DateTime.Now;
        ProgramPath = "";
        rootList = new RootList();
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public double StokBirimCevir(int StockId, int Birim, double Quantity)
    {
        double Sonuc;
        double CariCevrim;
        double AnaCevrim;
        DataTable DtUnits;
        int Z;

        Sonuc = 0;
        // The query text is built by joining table fragments with the instance's Companyid and the
        // given StockId, so both ids shape which unit rows come back.
        DtUnits = GetDataTable(GetString(15278) + Companyid.ToString() + GetString(6426) + StockId.ToString() + GetString(15386));

        for (Z = 0; Z < DtUnits.Rows.Count; Z++)
        {
            // Only the row at index Birim - 2 can match. For example, Birim 3 selects row 1 (the
            // second row), so Birim values below 2 or above Rows.Count + 1 match nothing.
            if (Z + 1 == Birim - 1)
            {
                CariCevrim = StrToFloat(DtUnits.Rows[Z][GetString(15422)].ToString());
                AnaCevrim = StrToFloat(DtUnits.Rows[Z][GetString(15442)].ToString());
                // A zero or negative main factor skips the division, which avoids a divide by zero
                // and leaves Sonuc at 0. For example, Quantity 10, CariCevrim 12 and AnaCevrim 4
                // give 30.
                if (AnaCevrim > 0)
                {
                    Sonuc = Quantity * CariCevrim / AnaCevrim;
                }
            }
        }
        // Returns 0 when no row matched or the main factor was not positive, so callers cannot
        // tell a failed lookup from a real zero.
        return Sonuc;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void KarsilikliAlanYaz(DataTable SrcDt, DataTable DestDt, DataRow Source, DataRow Dest)
    {
        int SrcAltKolon;
        int DestAltKolon;
        string DestAltKolonAdi;
        string SrcKolonAdi;
        string DestKolonTipi;

        // First pass: resets every destination column whose type name matches one of the table's
        // numeric type strings to 0, and string-typed columns to "". Columns of other types keep
        // their old values.
        for (DestAltKolon = 0; DestAltKolon < DestDt.Columns.Count; DestAltKolon++)
        {
            DestAltKolonAdi = DestDt.Columns[DestAltKolon].ColumnName;
            DestKolonTipi = DestDt.Columns[DestAltKolon].DataType + "";
            if (DestKolonTipi == GetString(13304)
                || DestKolonTipi == GetString(13318)
                || DestKolonTipi == GetString(13332)
                || DestKolonTipi == GetString(13346)
                || DestKolonTipi == GetString(13356)
                || DestKolonTipi == GetString(13370)
                || DestKolonTipi == GetString(13384)
                || DestKolonTipi == GetString(13400))
            {
                Dest[DestAltKolonAdi] = 0;
            }
            if (DestKolonTipi == GetString(13418))
            {
                Dest[DestAltKolonAdi] = "";
            }
        }

        // Second pass: overwrites destination fields whose column name exactly equals a source
        // column name (case-sensitive ==). Because this runs after the reset, destination columns
        // missing from the source end up holding the reset defaults. Source-only columns are
        // skipped.
        for (SrcAltKolon = 0; SrcAltKolon < SrcDt.Columns.Count; SrcAltKolon++)
        {
            SrcKolonAdi = SrcDt.Columns[SrcAltKolon].ColumnName;
            for (DestAltKolon = 0; DestAltKolon < DestDt.Columns.Count; DestAltKolon++)
            {
                if (DestDt.Columns[DestAltKolon].ColumnName == SrcKolonAdi)
                {
                    Dest[SrcKolonAdi] = Source[SrcKolonAdi];
                }
            }
        }
    }

    /// <summary>
    /// The cast expects the table entry for id to be a string; a non-string entry throws
    /// InvalidCastException.
    /// </summary>
    internal static string GetString(int id)
    {
        return (string)StringConstants.Table.Get(id);
    }

    /// <summary>
    /// Uses string ==, an ordinal value comparison. Two nulls compare equal, and a non-string
    /// argument throws on the cast.
    /// </summary>
    internal static bool AreStringsEqual(object first, object second)
    {
        return (string)first == (string)second;
    }

    internal static char GetCharAt(object text, int index)
    {
        return ((string)text)[index];
    }

    internal static object ConcatStrings(object first, object second)
    {
        return string.Concat((string)first, (string)second);
    }

    internal static int GetStringLength(object text)
    {
        return ((string)text).Length;
    }

    internal static object GetPropertyValue2(object property, object target, object index)
    {
        return ((PropertyInfo)property).GetValue(target, (object[])index);
    }

    internal static object ConcatThreeStrings(object first, object second, object third)
    {
        return string.Concat((string)first, (string)second, (string)third);
    }

    internal static object GetRows(object table)
    {
        return ((DataTable)table).Rows;
    }

    /// <summary>
    /// InternalDataCollectionBase is the base of the row, column and table collections, so this one
    /// helper counts any of them.
    /// </summary>
    internal static int GetCount(object collection)
    {
        return ((InternalDataCollectionBase)collection).Count;
    }

    internal static void SetSelectCommand(object adapter, object command)
    {
        ((SqlDataAdapter)adapter).SelectCommand = (SqlCommand)command;
    }

    internal static ConnectionState GetConnectionState(object connection)
    {
        return ((DbConnection)connection).State;
    }

    internal static int FillDataSet(object adapter, object dataSet)
    {
        // Returns the number of rows the adapter added to the DataSet.
        return ((DataAdapter)adapter).Fill((DataSet)dataSet);
    }

    internal static object GetTables(object dataSet)
    {
        return ((DataSet)dataSet).Tables;
    }

    internal static object GetTableAt(object tables, int index)
    {
        return ((DataTableCollection)tables)[index];
    }

    internal static object GetExceptionMessage(object exception)
    {
        return ((Exception)exception).Message;
    }

    internal static object ConcatFourStrings(object first, object second, object third, object fourth)
    {
        return string.Concat((string)first, (string)second, (string)third, (string)fourth);
    }

    internal static void DisposeObject(object item)
    {
        ((IDisposable)item).Dispose();
    }

    internal static object GetRowAt(object rows, int index)
    {
        return ((DataRowCollection)rows)[index];
    }

    internal static object GetFieldValue(object row, object columnName)
    {
        return ((DataRow)row)[(string)columnName];
    }

    internal static object JoinStrings(object parts)
    {
        return string.Concat((string[])parts);
    }

    internal static object GetSubstring(object text, int start, int length)
    {
        return ((string)text).Substring(start, length);
    }

    internal static void SetFieldValue(object row, object columnName, object value)
    {
        ((DataRow)row)[(string)columnName] = value;
    }

    internal static bool AreDatesEqual(DateTime first, DateTime second)
    {
        return first == second;
    }

    internal static TimeSpan SubtractDates(DateTime first, DateTime second)
    {
        return first - second;
    }

    internal static object GetColumns(object table)
    {
        return ((DataTable)table).Columns;
    }

    internal static int GetColumnIndex(object columns, object columnName)
    {
        // Returns -1 when no column has that name.
        return ((DataColumnCollection)columns).IndexOf((string)columnName);
    }

    internal static double PowerOf(double value, double power)
    {
        return Math.Pow(value, power);
    }

    internal static double RoundValue(double value, int digits)
    {
        // Math.Round without a MidpointRounding argument rounds halves to even, so 2.5 becomes 2
        // and 3.5 becomes 4 at zero digits.
        return Math.Round(value, digits);
    }

    internal static double ParseDouble(object text)
    {
        // Parses with the current culture, so the decimal separator depends on the machine's
        // regional settings; GetDecimalSeparator exposes that separator.
        return Convert.ToDouble((string)text);
    }

    internal static int ToInt(double value)
    {
        // Also rounds halves to even (2.5 gives 2), and throws OverflowException for values
        // outside the Int32 range.
        return Convert.ToInt32(value);
    }

    internal static int IndexOfText(object text, object value)
    {
        // This string overload compares with the current culture, and returns -1 when the value is
        // not found.
        return ((string)text).IndexOf((string)value);
    }

    internal static object GetCurrentCulture()
    {
        return CultureInfo.CurrentCulture;
    }

    internal static object GetNumberFormat(object culture)
    {
        return ((CultureInfo)culture).NumberFormat;
    }

    internal static object GetDecimalSeparator(object numberFormat)
    {
        return ((NumberFormatInfo)numberFormat).NumberDecimalSeparator;
    }

    internal static double AbsoluteValue(double value)
    {
        return Math.Abs(value);
    }

    internal static object GetItemAt(object row, int index)
    {
        return ((DataRow)row)[index];
    }

    internal static object ReadNextLine(object reader)
    {
        return ((TextReader)reader).ReadLine();
    }

    internal static DateTime ParseDateTime(object text)
    {
        return Convert.ToDateTime((string)text);
    }

    internal static int ParseInt(object text)
    {
        return Convert.ToInt32((string)text);
    }

    internal static void ClearList(object list)
    {
        ((ArrayList)list).Clear();
    }

    internal static DateTime GetNow()
    {
        return DateTime.Now;
    }

    internal static object GetInvariantCulture()
    {
        return CultureInfo.InvariantCulture;
    }

    internal static TimeSpan ParseTimeSpan(object text, object format, object provider)
    {
        // The text must match the format exactly, otherwise FormatException is thrown; callers
        // pair this with GetInvariantCulture as the provider.
        return TimeSpan.ParseExact((string)text, (string)format, (IFormatProvider)provider);
    }

    internal static object ReplaceText(object text, object oldValue, object newValue)
    {
        return ((string)text).Replace((string)oldValue, (string)newValue);
    }

    internal static bool IsLessThan(TimeSpan first, TimeSpan second)
    {
        return first < second;
    }

    internal static bool IsAtLeast(TimeSpan first, TimeSpan second)
    {
        return first >= second;
    }

    internal static bool IsAtMost(TimeSpan first, TimeSpan second)
    {
        return first <= second;
    }

    internal static bool IsOnOrAfter(DateTime first, DateTime second)
    {
        return first >= second;
    }

    internal static bool IsOnOrBefore(DateTime first, DateTime second)
    {
        return first <= second;
    }

    internal static bool AreStringsDifferent(object first, object second)
    {
        return (string)first != (string)second;
    }

    internal static object GetColumnAt(object columns, int index)
    {
        return ((DataColumnCollection)columns)[index];
    }

    internal static object GetColumnName(object column)
    {
        return ((DataColumn)column).ColumnName;
    }

    internal static object FormatString(object format, object args)
    {
        // args must be an object array whose length covers every placeholder index in the format,
        // or FormatException is thrown.
        return string.Format((string)format, (object[])args);
    }

    internal static void ClearConnectionPool(object connection)
    {
        // Empties the pool for this connection's connection string, so later opens create new
        // physical connections.
        SqlConnection.ClearPool((SqlConnection)connection);
    }

    internal static void OpenConnection(object connection)
    {
        ((DbConnection)connection).Open();
    }

    internal static object GetGifFormat()
    {
        return ImageFormat.Gif;
    }

    /// <summary>
    /// Writes the image in the given format to the stream at its current position; GetGifFormat
    /// supplies the GIF format.
    /// </summary>
    internal static void SaveImage(object image, object stream, object format)
    {
        ((Image)image).Save((Stream)stream, (ImageFormat)format);
    }

    internal static object ToByteArray(object stream)
    {
        // ToArray copies the whole buffer regardless of the stream's current position.
        return ((MemoryStream)stream).ToArray();
    }

    internal static object TrimText(object text)
    {
        return ((string)text).Trim();
    }

    internal static void SetDestinationTableName(object bulkCopy, object tableName)
    {
        ((SqlBulkCopy)bulkCopy).DestinationTableName = (string)tableName;
    }

    internal static void WriteTableToServer(object bulkCopy, object table)
    {
        ((SqlBulkCopy)bulkCopy).WriteToServer((DataTable)table);
    }

    internal static decimal ParseDecimal(object text)
    {
        // Like ParseDouble, uses the current culture's number format.
        return Convert.ToDecimal((string)text);
    }

    internal static decimal ConvertToDecimal(double value)
    {
        // Throws OverflowException for NaN, infinity or magnitudes beyond decimal's range.
        return Convert.ToDecimal(value);
    }
}
