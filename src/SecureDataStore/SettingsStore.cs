/*
 * Stores string settings as rows in an XML DataSet file under the application's startup folder.
 * Values are encrypted on write and decrypted on read with a key fetched once in the constructor.
 * ReadValue and WriteValue each build the file path, then either load the file or build an empty
 * table with two string columns. Next they look up a single row with a filter built around the
 * caller's key, and read, update or append it. The static helpers each wrap one DataSet, file or
 * crypto call, take object arguments and cast them.
 */
using Stimulsoft.Base.Encryption;
using System;
using System.Data;
using System.IO;

namespace SecureDataStore
{
	internal class SettingsStore
	{
		/// <summary>
		/// Key passed to every Encrypt and Decrypt call; it is set only in the constructor.
		/// </summary>
		private object encryptionKey;

		public SettingsStore()
		{
			encryptionKey = LookupString(90);
		}

		internal static object GetStartupPath()
		{
			return global::System.Windows.Forms.Application.StartupPath;
		}

		internal static object LookupString(int o)
		{
			// Every path fragment, table name, column name and filter piece in this class comes
			// from here by index, so changing an index changes the stored file's layout.
			return jkEgX6Dll0Ydoit2Nb.juqkq1hGegn4ofd4EO.ITC9bmgsbN(o);
		}

		internal static object ConcatPath(object o, object p, object v)
		{
			// Each argument is cast to string, so a non-string throws InvalidCastException, while
			// a null string adds nothing to the result.
			return (string)o + (string)p + (string)v;
		}

		internal static bool FileExists(object o)
		{
			return File.Exists((string)o);
		}

		internal static XmlReadMode ReadXmlFile(object o, object p)
		{
			return ((DataSet)o).ReadXml((string)p);
		}

		internal static object GetTables(object o)
		{
			return ((DataSet)o).Tables;
		}

		internal static object AddTable(object o, object p)
		{
			return ((DataTableCollection)o).Add((string)p);
		}

		internal static object GetTableAt(object o, int p)
		{
			return ((DataTableCollection)o)[p];
		}

		internal static object GetColumns(object o)
		{
			return ((DataTable)o).Columns;
		}

		internal static Type ToRuntimeType(RuntimeTypeHandle o)
		{
			return Type.GetTypeFromHandle(o);
		}

		internal static object AddColumn(object o, object p, Type v)
		{
			return ((DataColumnCollection)o).Add((string)p, v);
		}

		internal static object GetTableByName(object o, object p)
		{
			return ((DataTableCollection)o)[(string)p];
		}

		internal static object SelectRows(object o, object p)
		{
			return ((DataTable)o).Select((string)p);
		}

		internal static object GetRowValue(object o, object p)
		{
			return ((DataRow)o)[(string)p];
		}

		internal static object Decrypt(object o, object p)
		{
			return StringCrypEnCryp.Decrypt((string)o, (string)p);
		}

		internal static object Encrypt(object o, object p)
		{
			return StringCrypEnCryp.Encrypt((string)o, (string)p);
		}

		internal static void SetRowValue(object o, object p, object v)
		{
			((DataRow)o)[(string)p] = v;
		}

		internal static object CreateRow(object o)
		{
			return ((DataTable)o).NewRow();
		}

		internal static object GetRows(object o)
		{
			return ((DataTable)o).Rows;
		}

		internal static void AddRow(object o, object p)
		{
			((DataRowCollection)o).Add((DataRow)p);
		}

		internal static void WriteXmlFile(object o, object p)
		{
			((DataSet)o).WriteXml((string)p);
		}

		public string ReadValue(string o, string p)
		{
			string result = string.Empty;
			DataSet dataSet = new DataSet();
			// The path is the startup folder, then a looked-up fragment, then the caller's file
			// name o.
			if (FileExists(ConcatPath(GetStartupPath(), LookupString(16), o)))
			{
				ReadXmlFile(dataSet, ConcatPath(GetStartupPath(), LookupString(16), o));
			}
			else
			{
				AddTable(GetTables(dataSet), LookupString(22));
				AddColumn(GetColumns(GetTableAt(GetTables(dataSet), 0)), LookupString(42), ToRuntimeType(typeof(string).TypeHandle));
				AddColumn(GetColumns(GetTableAt(GetTables(dataSet), 0)), LookupString(52), ToRuntimeType(typeof(string).TypeHandle));
			}
			// The key p goes verbatim between two looked-up fragments to form the DataTable.Select
			// filter expression.
			DataRow[] array = (DataRow[])SelectRows(GetTableByName(GetTables(dataSet), LookupString(22)), ConcatPath(LookupString(66), p, LookupString(84)));
			// Only an exact single match is read; with zero or several matches, result stays
			// empty.
			if (array.Length == 1)
			{
				result = GetRowValue(array[0], LookupString(52)).ToString();
			}
			try
			{
				// If Decrypt throws, for example on text it did not produce, the stored text or
				// empty string is returned unchanged.
				return (string)Decrypt(result, this.encryptionKey);
			}
			catch (Exception)
			{
				return result;
			}
		}

		public void WriteValue(string o, string p, string v)
		{
			// The value is encrypted before anything else, so the file only ever receives
			// ciphertext from this method.
			v = (string)Encrypt(v, this.encryptionKey);
			DataSet dataSet = new DataSet();
			if (!FileExists(ConcatPath(GetStartupPath(), LookupString(16), o)))
			{
				AddTable(GetTables(dataSet), LookupString(22));
				AddColumn(GetColumns(GetTableAt(GetTables(dataSet), 0)), LookupString(42), ToRuntimeType(typeof(string).TypeHandle));
				AddColumn(GetColumns(GetTableAt(GetTables(dataSet), 0)), LookupString(52), ToRuntimeType(typeof(string).TypeHandle));
			}
			else
			{
				ReadXmlFile(dataSet, ConcatPath(GetStartupPath(), LookupString(16), o));
			}
			// The search uses the first table, but the insert below finds the table by name; in a
			// file built by this class they are the same table.
			DataRow[] array = (DataRow[])SelectRows(GetTableAt(GetTables(dataSet), 0), ConcatPath(LookupString(66), p, LookupString(84)));
			// With no match, or with several, a new row is appended rather than updating an
			// existing one.
			if (array.Length != 1)
			{
				DataRow dataRow = (DataRow)CreateRow(GetTableByName(GetTables(dataSet), LookupString(22)));
				SetRowValue(dataRow, LookupString(42), p);
				SetRowValue(dataRow, LookupString(52), v);
				AddRow(GetRows(GetTableByName(GetTables(dataSet), LookupString(22))), dataRow);
			}
			else
			{
				SetRowValue(array[0], LookupString(52), v);
			}
			// The whole DataSet is written back, replacing the file's previous contents.
			WriteXmlFile(dataSet, ConcatPath(GetStartupPath(), LookupString(16), o));
		}
	}
}
