/*
 * Thin wrappers around single .NET calls, plus plain record classes that carry transaction data
 * between the program's routines. Each wrapper takes its targets as object, casts them to the
 * concrete framework type and makes one call, so a wrong type throws InvalidCastException and a
 * null target throws NullReferenceException at the member access. The database wrappers are used
 * together in a fixed order: open a transaction, bind it and the connection to a command, add
 * parameters, execute, then commit or roll back. The record classes only hold public fields and
 * have no behaviour.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

public partial class GlbLibSrv
{
	/// <summary>
	/// NoInlining keeps every wrapper a real call, so each one shows up as its own frame in stack
	/// traces. Returns a StackFrame[] boxed as object, whose elements are meant for the GetFrame*
	/// wrappers below.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	internal static object GetStackFrames(object o)
	{
		return ((StackTrace)o).GetFrames();
	}

	/// <summary>
	/// Returns null when the frame has no debug symbols to supply a file name.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	internal static object GetFrameFileName(object o)
	{
		return ((StackFrame)o).GetFileName();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	internal static object GetFrameMethod(object o)
	{
		return ((StackFrame)o).GetMethod();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	internal static object GetMemberName(object o)
	{
		return ((MemberInfo)o).Name;
	}

	/// <summary>
	/// Returns 0 when no symbol information is available, and the same holds for the column number
	/// below.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	internal static int GetFrameLineNumber(object o)
	{
		return ((StackFrame)o).GetFileLineNumber();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	internal static int GetFrameColumnNumber(object o)
	{
		return ((StackFrame)o).GetFileColumnNumber();
	}

	/// <summary>
	/// Accepts "True" or "False" in any letter case, with surrounding white space allowed. Any
	/// other text throws FormatException.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	internal static bool ParseBoolean(object o)
	{
		return Convert.ToBoolean((string)o);
	}

	/// <summary>
	/// The builder derives the INSERT from the adapter's SelectCommand, so that select must be set
	/// first. Pass the result to SetInsertCommand so the adapter uses it. The update and delete
	/// pairs below work the same way.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	internal static object GetInsertCommand2(object o)
	{
		return ((SqlCommandBuilder)o).GetInsertCommand();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	internal static void SetInsertCommand(object o, object p)
	{
		((SqlDataAdapter)o).InsertCommand = (SqlCommand)p;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	internal static object GetUpdateCommand2(object o)
	{
		return ((SqlCommandBuilder)o).GetUpdateCommand();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	internal static void SetUpdateCommand(object o, object p)
	{
		((SqlDataAdapter)o).UpdateCommand = (SqlCommand)p;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	internal static object GetDeleteCommand2(object o)
	{
		return ((SqlCommandBuilder)o).GetDeleteCommand();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	internal static void SetDeleteCommand(object o, object p)
	{
		((SqlDataAdapter)o).DeleteCommand = (SqlCommand)p;
	}

	/// <summary>
	/// Fills or creates the table named v inside the DataSet and returns the number of rows added,
	/// which is 0 for an empty result.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	internal static int FillDataSet(object o, object p, object v)
	{
		return ((DbDataAdapter)o).Fill((DataSet)p, (string)v);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	internal static void CloseConnection(object o)
	{
		((DbConnection)o).Close();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	internal static bool StringContains(object o, object p)
	{
		return ((string)o).Contains((string)p);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	internal static void SetParameterName(object o, object p)
	{
		((DbParameter)o).ParameterName = (string)p;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	internal static void SetParameterValue(object o, object p)
	{
		((DbParameter)o).Value = p;
	}

	/// <summary>
	/// Returns the zero-based index of the new item. For example, adding to a list of 3 items
	/// returns 3.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	internal static int ListAdd(object o, object p)
	{
		return ((ArrayList)o).Add(p);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	internal static void SetParameterSize(object o, int p)
	{
		((DbParameter)o).Size = p;
	}

	/// <summary>
	/// While this SqlTransaction is pending, every command run on the connection must have it set
	/// through SetCommandTransaction, or SqlClient throws. Finish it with CommitTransaction or
	/// RollbackTransaction.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	internal static object BeginTransaction2(object o)
	{
		return ((SqlConnection)o).BeginTransaction();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	internal static void CommitTransaction(object o)
	{
		((DbTransaction)o).Commit();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	internal static void RollbackTransaction(object o)
	{
		((DbTransaction)o).Rollback();
	}

	/// <summary>
	/// The timeout is in seconds, and 0 means wait without limit.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	internal static void SetCommandTimeout(object o, int p)
	{
		((DbCommand)o).CommandTimeout = p;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	internal static void SetCommandType(object o, CommandType p)
	{
		((DbCommand)o).CommandType = p;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	internal static void SetCommandConnection(object o, object p)
	{
		((SqlCommand)o).Connection = (SqlConnection)p;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	internal static void SetCommandTransaction(object o, object p)
	{
		((SqlCommand)o).Transaction = (SqlTransaction)p;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	internal static void SetCommandText(object o, object p)
	{
		((DbCommand)o).CommandText = (string)p;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	internal static object GetCommandParameters(object o)
	{
		return ((SqlCommand)o).Parameters;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	internal static void ClearParameters(object o)
	{
		((DbParameterCollection)o).Clear();
	}

	/// <summary>
	/// Call MoveNextEnumerator before the first GetEnumeratorCurrent. Current is not valid until
	/// MoveNext returns true. The enumerator throws if the list is changed during iteration.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	internal static object GetListEnumerator(object o)
	{
		return ((ArrayList)o).GetEnumerator();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	internal static object GetEnumeratorCurrent(object o)
	{
		return ((IEnumerator)o).Current;
	}

	/// <summary>
	/// Returns the same parameter object that was added, so it can still be changed through
	/// SetParameterValue.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	internal static object AddSqlParameter(object o, object p)
	{
		return ((SqlParameterCollection)o).Add((SqlParameter)p);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	internal static bool MoveNextEnumerator(object o)
	{
		return ((IEnumerator)o).MoveNext();
	}

	/// <summary>
	/// Returns the number of rows affected for INSERT, UPDATE and DELETE, and -1 for other
	/// statements.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	internal static int ExecuteNonQuery2(object o)
	{
		return ((DbCommand)o).ExecuteNonQuery();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	internal static object GetCommandTransaction(object o)
	{
		return ((SqlCommand)o).Transaction;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	internal static bool FileExists(object o)
	{
		return File.Exists((string)o);
	}

	/// <summary>
	/// Returns the XmlReadMode actually used, for example whether the schema was inferred from the
	/// data.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	internal static XmlReadMode ReadXmlIntoDataSet(object o, object p)
	{
		return ((DataSet)o).ReadXml((string)p);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	internal static object AddDataTable(object o, object p)
	{
		return ((DataTableCollection)o).Add((string)p);
	}

	/// <summary>
	/// Turns a typeof token into the Type that AddDataColumn needs as its column type.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	internal static Type GetTypeFromHandle(RuntimeTypeHandle o)
	{
		return Type.GetTypeFromHandle(o);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	internal static object AddDataColumn(object o, object p, Type v)
	{
		return ((DataColumnCollection)o).Add((string)p, v);
	}

	/// <summary>
	/// Returns null rather than throwing when no table has that name.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	internal static object GetDataTableByName(object o, object p)
	{
		return ((DataTableCollection)o)[(string)p];
	}

	/// <summary>
	/// p is a DataTable filter expression. The result is a DataRow[] that may be empty.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	internal static object SelectRows(object o, object p)
	{
		return ((DataTable)o).Select((string)p);
	}

	/// <summary>
	/// The new row has the table's schema but stays detached until AddDataRow puts it into the
	/// table's Rows collection.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	internal static object NewDataRow(object o)
	{
		return ((DataTable)o).NewRow();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	internal static void AddDataRow(object o, object p)
	{
		((DataRowCollection)o).Add((DataRow)p);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	internal static void WriteXmlFromDataSet(object o, object p)
	{
		((DataSet)o).WriteXml((string)p);
	}

	/// <summary>
	/// Throws ArgumentOutOfRangeException for an index below 0 or at or above GetListCount.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	internal static object GetListItem(object o, int p)
	{
		return ((ArrayList)o)[p];
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	internal static object GetParameterName(object o)
	{
		return ((DbParameter)o).ParameterName;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	internal static int GetListCount(object o)
	{
		return ((ArrayList)o).Count;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	internal static object GetNewLine()
	{
		return Environment.NewLine;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	internal static object GetRowTable(object o)
	{
		return ((DataRow)o).Table;
	}

	/// <summary>
	/// Pair with WaitForPendingFinalizers, called after it, so that finalizers queued by this
	/// collection finish before the caller goes on.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	internal static void CollectGarbage()
	{
		GC.Collect();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	internal static void WaitForPendingFinalizers()
	{
		GC.WaitForPendingFinalizers();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	internal static void SuppressFinalize(object o)
	{
		GC.SuppressFinalize(o);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	internal static bool FileSystemExists(object o)
	{
		return ((FileSystemInfo)o).Exists;
	}

	/// <summary>
	/// CreateText overwrites an existing file. AppendText below creates the file if it is missing
	/// and otherwise writes at its end, so FileSystemExists can decide which one to use.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	internal static object CreateTextFile(object o)
	{
		return ((FileInfo)o).CreateText();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	internal static object AppendTextFile(object o)
	{
		return ((FileInfo)o).AppendText();
	}

	/// <summary>
	/// Text can stay buffered until FlushWriter or CloseWriter runs.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	internal static void WriteLine2(object o, object p)
	{
		((TextWriter)o).WriteLine((string)p);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	internal static void FlushWriter(object o)
	{
		((TextWriter)o).Flush();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	internal static void CloseWriter(object o)
	{
		((TextWriter)o).Close();
	}

	/// <summary>
	/// Set DisplayMember and ValueMember to column or property names of this source. Both are
	/// looked up on the bound items.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	internal static void SetComboBoxDataSource(object o, object p)
	{
		((ComboBox)o).DataSource = p;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	internal static void SetDisplayMember(object o, object p)
	{
		((ListControl)o).DisplayMember = (string)p;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	internal static void SetValueMember(object o, object p)
	{
		((ListControl)o).ValueMember = (string)p;
	}

	/// <summary>
	/// Returns the first column of the first row. Returns null when there are no rows, and
	/// DBNull.Value when that cell is NULL.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	internal static object ExecuteScalar2(object o)
	{
		return ((DbCommand)o).ExecuteScalar();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	internal static object GetConnectionString(object o)
	{
		return ((DbConnection)o).ConnectionString;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	internal static object IntToString(int o)
	{
		return Convert.ToString(o);
	}

	/// <summary>
	/// The string must be exactly one character long. Otherwise the call throws FormatException, or
	/// ArgumentNullException for null.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	internal static char ToChar(object o)
	{
		return Convert.ToChar((string)o);
	}

	/// <summary>
	/// This is a strict comparison. Two equal dates give false both here and in IsDateAfter, so
	/// neither wrapper alone detects equality.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	internal static bool IsDateBefore(DateTime o, DateTime p)
	{
		return (o < p);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	internal static bool IsDateAfter(DateTime o, DateTime p)
	{
		return (o > p);
	}

	/// <summary>
	/// A null argument gives DateTime.MinValue, and a string that cannot be parsed throws
	/// FormatException.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	internal static DateTime ToDateTime(object o)
	{
		return Convert.ToDateTime(o);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	internal static Type GetColumnDataType(object o)
	{
		return ((DataColumn)o).DataType;
	}

	/// <summary>
	/// DataSet, DataTable and DataColumn all derive from MarshalByValueComponent, so any of them
	/// can be passed here.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	internal static void DisposeComponent(object o)
	{
		((MarshalByValueComponent)o).Dispose();
	}

	/// <summary>
	/// Field holder with no behaviour. Unset int and double fields read 0, strings read null and
	/// DateTime fields read DateTime.MinValue. The same defaults apply to every record class below.
	/// </summary>
	public class ChequeSlip
	{
		public int ActId;

		public int CashId;

		public int CSId;

		public int Root;

		public int RootId;

		public int RootReceiptItemNo;

		public int DueDay;

		public DateTime TransDate;

		/// <summary>
		/// Each record pairs TransDate with a separate CurrDate. Amounts prefixed Curr sit beside
		/// unprefixed amounts such as Total.
		/// </summary>
		public DateTime CurrDate;

		public DateTime DueDate;

		public DateTime DueopsDate;

		public double CurrTotal;

		public double CurrExc;

		public double Total;

		public string CurrCode;

		public string CurrCodeTrans;

		public string RootReceiptNo;

		public string BankCheckno;

		public string BankName;

		public string CSNo;

		public int LastPos;

		public int Selfendorse;

		public int Revrisk;

		public int Cstype;
	}

	/// <summary>
	/// Shares the Root, RootId, RootReceiptNo and RootReceiptItemNo fields with the other
	/// transaction records, but adds ItemNo and drops the due-date and bank fields of ChequeSlip.
	/// </summary>
	public class CSTrans
	{
		public int ActId;

		public int CashId;

		public int CSId;

		public int ItemNo;

		public int Root;

		public int RootId;

		public int RootReceiptItemNo;

		public int LastPos;

		public DateTime TransDate;

		public DateTime CurrDate;

		public double CurrTotal;

		public double CurrExc;

		public double Total;

		public string CurrCode;

		public string CurrCodeTrans;

		public string RootReceiptNo;
	}

	/// <summary>
	/// Has the same field layout as CashTrans except that it has no CashId field.
	/// </summary>
	public class BankTrans
	{
		public int ActId;

		public int BankId;

		public int ItemNo;

		public int TransType;

		public int Root;

		public int RootId;

		public int RootReceiptItemNo;

		public DateTime TransDate;

		public DateTime CurrDate;

		public double Debit;

		public double Credit;

		public double CurrDebit;

		public double CurrCredit;

		public double CurrPrice;

		public double CurrTotal;

		public double CurrExc;

		public string Description;

		public string CurrCode;

		public string CurrCodeTrans;

		public string RootReceiptNo;
	}

	public class CashTrans
	{
		public int ActId;

		public int BankId;

		public int CashId;

		public int ItemNo;

		public int TransType;

		public int Root;

		public int RootId;

		public int RootReceiptItemNo;

		public DateTime TransDate;

		public DateTime CurrDate;

		public double Debit;

		public double Credit;

		public double CurrDebit;

		public double CurrCredit;

		public double CurrPrice;

		public double CurrTotal;

		public double CurrExc;

		public string Description;

		public string CurrCode;

		public string CurrCodeTrans;

		public string RootReceiptNo;
	}

	/// <summary>
	/// Uses ExprevId where CashTrans has BankId, and is otherwise laid out the same.
	/// </summary>
	public class ExprevTrans
	{
		public int ActId;

		public int ExprevId;

		public int CashId;

		public int ItemNo;

		public int TransType;

		public int Root;

		public int RootId;

		public int RootReceiptItemNo;

		public DateTime TransDate;

		public DateTime CurrDate;

		public double Debit;

		public double Credit;

		public double CurrDebit;

		public double CurrCredit;

		public double CurrPrice;

		public double CurrTotal;

		public double CurrExc;

		public string Description;

		public string CurrCode;

		public string CurrCodeTrans;

		public string RootReceiptNo;
	}

	/// <summary>
	/// Unlike the other records, this one has three quantity fields and no amounts.
	/// </summary>
	public class OrdersTrans
	{
		public int ReceiptId;

		public int ItemNo;

		public int TransItemNo;

		public int Root;

		public int RootId;

		public DateTime TransDate;

		public double Quantity;

		public double Quantity2;

		public double Quantity3;

		public string RootReceiptNo;

		/// <summary>
		/// This field is a string here, while every other record declares RootReceiptItemNo as int,
		/// so copying it between records needs a conversion.
		/// </summary>
		public string RootReceiptItemNo;
	}

	/// <summary>
	/// Carries both quantities (QEntry and QExit) and money amounts (Debit, Credit and Vat fields)
	/// for a single stock line.
	/// </summary>
	public class StockTrans
	{
		public int StockId;

		public int ActId;

		public int TransType;

		public int ItemNo;

		public int EmployeeId;

		public int Root;

		public int RootId;

		public int RootReceiptItemNo;

		public int DepotId;

		public int StockLotsId;

		public DateTime TransDate;

		public DateTime CurrDate;

		public double QEntry;

		public double Debit;

		public double QExit;

		public double Credit;

		public double Price;

		public double Total;

		public double CurrPrice;

		public double CurrTotal;

		public double CurrExc;

		public double Vat;

		public double VatTotal;

		public string Description;

		public string CurrCode;

		public string RootReceiptNo;
	}

	public partial class StockLotTrans
	{
		public int Root;

		public int RootId;

		public int RootReceiptItemNo;

		public int DepotId;

		public int StockLotsId;

		/// <summary>
		/// Unlike StockTrans, which has separate QEntry and QExit fields, this record has one
		/// Quantity and this int field.
		/// </summary>
		public int entryexit;

		public DateTime TransDate;

		public double Quantity;

		public double Quantity2;

		public double Quantity3;

		public string RootReceiptNo;
	}
}
