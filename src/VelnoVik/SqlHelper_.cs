using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;

namespace VelnoVik
{
    // Writes a table's rows as an SQL script.
    public static class SqlHelper_
    {
        // One INSERT statement a row into the table's own name, every column written, each ending
        // with a semicolon and a line break.
        public static List<string> GenerateInsert(DataTable table, string[] columns, string tableName, string terminator)
        {
            string[] names = table.Columns.Cast<DataColumn>().Select(c => c.ColumnName).ToArray();
            string head = "INSERT INTO [" + table.TableName + "] (" + string.Join(", ", names.Select(n => "[" + n + "]")) + ") VALUES (";
            return table.Rows.Cast<DataRow>()
                .Select(row => head + string.Join(", ", names.Select(n => Literal(row[n]))) + ");" + Environment.NewLine)
                .ToList();
        }

        private static string Literal(object value)
        {
            if (value == null || value == DBNull.Value) return "NULL";
            if (value is bool b) return b ? "1" : "0";
            if (value is DateTime d) return "'" + d.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture) + "'";
            if (value is string || value is Guid) return "N'" + value.ToString().Replace("'", "''") + "'";
            if (value is byte[] bytes) return "0x" + BitConverter.ToString(bytes).Replace("-", "");
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }
    }
}
