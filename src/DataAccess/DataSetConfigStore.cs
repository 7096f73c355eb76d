/*
 * Keeps string values in an XML file in the application's startup folder, one row per Filter key
 * in a table named "datos", with each value encrypted by StringCrypEnCryp under the key set in the
 * constructor. Reading and writing each load the file into a new DataSet, or build an empty
 * two-column table when the file is absent, and then select the row whose Filter matches. Writing
 * updates or appends that row and saves the whole DataSet back.
 */
using System;
using System.Data;
using System.IO;
using System.Windows.Forms;
using System.Runtime.CompilerServices;

namespace DataAccess
{
    partial class DataSetConfigStore
    {
        private string key;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public String ReadEncryptedValue(string file, string Filter)
        {
            String Response = string.Empty;
            DataSet ds = new DataSet();
            DataTable dt;
            if (File.Exists(Application.StartupPath + "/" + file))
            {
                ds.ReadXml(Application.StartupPath + "/" + file);
            }
            else
            {
                dt = ds.Tables.Add("datos");
                dt.Columns.Add("Filter", typeof(string));
                dt.Columns.Add("Response", typeof(string));
            }

            // A value is read only from exactly one match. Zero or several matches leave Response
            // empty.
            DataRow[] Datos = ds.Tables["datos"].Select("Filter = '" + EscapeFilterValue(Filter) + "'");

            if (Datos.Length == 1)
            {
                Response = Datos[0]["Response"].ToString();
            }

            try
            {
                // If decryption throws, the stored text is returned unchanged, so plain values
                // still come back.
                return StringCrypEnCryp.Decrypt(Response, key);
            }
            catch (Exception)
            {
                return Response;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void WriteEncryptedValue(string file, string Filter, string Response)
        {
            Response = StringCrypEnCryp.Encrypt(Response, key);

            DataSet ds = new DataSet();
            DataTable dt;

            if (File.Exists(Application.StartupPath + "/" + file))
            {
                ds.ReadXml(Application.StartupPath + "/" + file);
            }
            else
            {
                dt = ds.Tables.Add("datos");
                dt.Columns.Add("Filter", typeof(string));
                dt.Columns.Add("Response", typeof(string));
            }

            DataRow[] OldRow = ds.Tables["datos"].Select("Filter = '" + EscapeFilterValue(Filter) + "'");
            // When several rows match, no existing row is updated and a new one is appended.
            if (OldRow.Length == 1)
            {
                OldRow[0]["Response"] = Response;
            }
            else
            {
                DataRow Row = ds.Tables["datos"].NewRow();
                // The raw Filter is stored. The doubled quotes exist only in the Select
                // expression, so O'Brien is matched as O''Brien.
                Row["Filter"] = Filter;
                Row["Response"] = Response;
                ds.Tables["datos"].Rows.Add(Row);
            }

            ds.WriteXml(Application.StartupPath + "/" + file);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public DataSetConfigStore()
        {
            key = "YOUR-ENCRYPTION-KEY";
        }

        private static string EscapeFilterValue(string value)
        {
            return (value ?? string.Empty).Replace("'", "''");
        }
    }
}
