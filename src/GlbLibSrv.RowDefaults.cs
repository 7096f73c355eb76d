/*
 * Fills in defaults and builds SQL parameter lists from a table's column schema. Two methods read
 * an empty schema of a named table and give zero to numeric columns and an empty string to string
 * columns: one writes the defaults into a DataRow, and the other appends parameters to an
 * ArrayList for columns that lack one. DataTableToArrayList goes the other way, turning one row of
 * a DataTable into a parameter list by converting each cell's text to its column's type. AlanVarmi
 * reports whether a query built from a table name and a field name returns any rows.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using System.Runtime.CompilerServices;

public partial class GlbLibSrv
{
    #region Private
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void DataRowVarSayilanDegerAt(DataRow drSend, string tblname)
{
    // The condition 0 = 1 matches no rows, so dt carries only the column schema of tblname. Each
    // column is then looked up in drSend by name, so drSend needs a column with every such name or
    // the indexer throws.
    DataTable dt = GetDataTable("Select * From " + tblname + " Where 0 = 1");
    int i;
    string AlanAdi;
    for (i = 0; i < dt.Columns.Count; i++)
    {
        AlanAdi = dt.Columns[i].ColumnName;
        // Only cells whose runtime type name equals this string are overwritten, and other cells
        // keep their values. The checks below are separate ifs, but a column has one DataType, so
        // at most one assignment runs per column.
        if (drSend[AlanAdi].GetType().Name == "<unreadable>")
        {
            if (dt.Columns[i].DataType.Name == "SByte")
            {
                drSend[AlanAdi] = 0;
            }

            if (dt.Columns[i].DataType.Name == "Int16")
            {
                drSend[AlanAdi] = 0;
            }

            if (dt.Columns[i].DataType.Name == "Int32")
            {
                drSend[AlanAdi] = 0;
            }

            if (dt.Columns[i].DataType.Name == "Int64")
            {
                drSend[AlanAdi] = 0;
            }

            if (dt.Columns[i].DataType.Name == "Byte")
            {
                drSend[AlanAdi] = 0;
            }

            if (dt.Columns[i].DataType.Name == "Decimal")
            {
                drSend[AlanAdi] = 0;
            }

            if (dt.Columns[i].DataType.Name == "Double")
            {
                drSend[AlanAdi] = 0;
            }

            if (dt.Columns[i].DataType.Name == "Single")
            {
                drSend[AlanAdi] = 0;
            }

            // Boolean, DateTime and other types not listed get no default and stay as they were.
            if (dt.Columns[i].DataType.Name == "String")
            {
                drSend[AlanAdi] = "";
            }
        }
    }

    return;
}

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool AlanVarmi(string DosyaAdi, string AlanAdi)
{
    DataTable dt;
    // dt is disposed on both return paths. The result is true when the query returns at least one
    // row and false when it returns none.
    dt = GetDataTable("<unreadable>" + DosyaAdi + "<unreadable>" + AlanAdi + "<unreadable>");
    if (dt.Rows.Count <= 0)
{
        dt.Dispose();
                return false;
}
      dt.Dispose();
      return true;
}
    #endregion 
    #region Public Functions

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ParamVarsayilanDegerAt(ArrayList VarParam, string tblName)
{
    bool Bulundu;
    // The same schema-only query as in DataRowVarSayilanDegerAt, so dt has columns but no rows.
    DataTable dt = GetDataTable("Select * From " + tblName + " Where 0 = 1");
    Bulundu = false;
    for (int i = 0; i < dt.Columns.Count; i++)
    {
        Bulundu = false;
        for (int j = 0; j < VarParam.Count; j++)
        {
            // Names are compared with the "@" prefix using string ==, which is exact and
            // case-sensitive, so a parameter "@id" does not match a column "Id".
            if (((SqlParameter)VarParam[j]).ParameterName ==  "@" + dt.Columns[i].ColumnName)
            {
                Bulundu = true;
                break;
            }
        }

        // Only columns with no matching parameter get a default. For example, with columns Id
        // (Int32), Ad (String) and Tarih (DateTime) and VarParam holding only @Id, Ad is added
        // with "" and Tarih gets nothing.
        if (Bulundu == false)
        {
            if (dt.Columns[i].DataType.Name == "SByte")
            {
                AddParams(VarParam, dt.Columns[i].ColumnName, 0);
            }

            if (dt.Columns[i].DataType.Name == "Int16")
            {
                AddParams(VarParam, dt.Columns[i].ColumnName, 0);
            }

            if (dt.Columns[i].DataType.Name == "Int32")
            {
                AddParams(VarParam, dt.Columns[i].ColumnName, 0);
            }

            if (dt.Columns[i].DataType.Name == "Int64")
            {
                AddParams(VarParam, dt.Columns[i].ColumnName, 0);
            }

            if (dt.Columns[i].DataType.Name == "Byte")
            {
                AddParams(VarParam, dt.Columns[i].ColumnName, 0);
            }

            if (dt.Columns[i].DataType.Name == "Decimal")
            {
                AddParams(VarParam, dt.Columns[i].ColumnName, 0);
            }

            if (dt.Columns[i].DataType.Name == "Double")
            {
                AddParams(VarParam, dt.Columns[i].ColumnName, 0);
            }

            if (dt.Columns[i].DataType.Name == "Single")
            {
                AddParams(VarParam, dt.Columns[i].ColumnName, 0);
            }

            if (dt.Columns[i].DataType.Name == "String")
            {
                AddParams(VarParam, dt.Columns[i].ColumnName, "");
            }
        }
    }

    return;
}

    /// <summary>
    /// RowNo must be a valid index into SendData.Rows, or the row lookup throws. Each cell is read
    /// as text through ToString and then converted back to its column's type.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public ArrayList DataTableToArrayList(DataTable SendData, string TblName, int RowNo)
{
    ArrayList VarParam = new ArrayList();
    DateTime tar;
    int i;
    for (i = 0; i < SendData.Columns.Count; i++)
    {
        if (SendData.Columns[i].DataType.Name == "SByte")
        {
            AddParams(VarParam, SendData.Columns[i].ColumnName, StrToInt(SendData.Rows[RowNo][SendData.Columns[i].ColumnName].ToString()));
        }

        if (SendData.Columns[i].DataType.Name == "Int16")
        {
            AddParams(VarParam, SendData.Columns[i].ColumnName, StrToInt(SendData.Rows[RowNo][SendData.Columns[i].ColumnName].ToString()));
        }

        if (SendData.Columns[i].DataType.Name == "Int32")
        {
            AddParams(VarParam, SendData.Columns[i].ColumnName, StrToInt(SendData.Rows[RowNo][SendData.Columns[i].ColumnName].ToString()));
        }

        if (SendData.Columns[i].DataType.Name == "Int64")
        {
            // Int64 cells go through StrToDecimal and a cast to long, while the smaller integer
            // types go through StrToInt.
            AddParams(VarParam, SendData.Columns[i].ColumnName, (long)StrToDecimal(SendData.Rows[RowNo][SendData.Columns[i].ColumnName].ToString()));
        }

        if (SendData.Columns[i].DataType.Name == "Byte")
        {
            AddParams(VarParam, SendData.Columns[i].ColumnName, StrToInt(SendData.Rows[RowNo][SendData.Columns[i].ColumnName].ToString()));
        }

        if (SendData.Columns[i].DataType.Name == "Double")
        {
            AddParams(VarParam, SendData.Columns[i].ColumnName, StrToFloat(SendData.Rows[RowNo][SendData.Columns[i].ColumnName].ToString()));
        }

        if (SendData.Columns[i].DataType.Name == "Single")
        {
            AddParams(VarParam, SendData.Columns[i].ColumnName, StrToFloat(SendData.Rows[RowNo][SendData.Columns[i].ColumnName].ToString()));
        }

        if (SendData.Columns[i].DataType.Name == "Decimal")
        {
            AddParams(VarParam, SendData.Columns[i].ColumnName, StrToDecimal(SendData.Rows[RowNo][SendData.Columns[i].ColumnName].ToString()));
        }

        if (SendData.Columns[i].DataType.Name == "String")
        {
            AddParams(VarParam, SendData.Columns[i].ColumnName, SendData.Rows[RowNo][SendData.Columns[i].ColumnName].ToString());
        }

        if (SendData.Columns[i].DataType.Name == "Boolean")
        {
            AddParams(VarParam, SendData.Columns[i].ColumnName, StrToBool(SendData.Rows[RowNo][SendData.Columns[i].ColumnName].ToString()));
        }

        if (SendData.Columns[i].DataType.Name == "DateTime")
        {
            tar = StrToDateTime(SendData.Rows[RowNo][SendData.Columns[i].ColumnName].ToString());
            // A DateTime cell whose parsed year is 2000 or earlier gets no parameter at all. For
            // example, a value in 1999 is skipped and a value in 2005 is added. The text is parsed
            // a second time below rather than reusing tar.
            if (tar.Year > 2000)
            {
                AddParams(VarParam, SendData.Columns[i].ColumnName, StrToDateTime(SendData.Rows[RowNo][SendData.Columns[i].ColumnName].ToString()));
            }
        }
    }

    // Columns of any type not checked above produce no parameter, and the list follows column
    // order.
    return VarParam;
}

    #endregion
}
