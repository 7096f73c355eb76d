/*
 * Exercises the database library end to end against the server run by the shared StandIn fixture:
 * reading settings and connecting, plain and parameterised queries, inserts and updates from
 * parameter lists, transactions, bulk copy, adapters, schema checks, number generators and error
 * logging. Each test receives a library that StandIn.Connect has connected to a freshly named
 * database. Parameters are built as ArrayLists through AddParams and handed to the insert, update
 * and query helpers. Each test then reads the table back with GetDataTable or GetScalarValue to
 * check the effect.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DataAccess;
using Xunit;

/// <summary>
/// Joining the "db" collection makes xUnit share one StandIn server across these tests instead of
/// starting a process per test.
/// </summary>
[Collection("db")]
public class DataAccessTests
{
    private readonly StandIn standIn;
    private readonly GlbLibSrv lib;

    /// <summary>
    /// xUnit builds a new instance for every test, so Connect runs per test and each test works in
    /// its own database, unaffected by rows another test wrote.
    /// </summary>
    public DataAccessTests(StandIn standIn)
    {
        this.standIn = standIn;
        lib = standIn.Connect();
    }

    /// <summary>
    /// GetScalarValue hands back the value as an object, so the count is converted before it is
    /// compared with an int.
    /// </summary>
    private int Count(string sql)
    {
        return Convert.ToInt32(lib.GetScalarValue(sql));
    }

    [Fact]
    public void SettingsFileConnectsAndReadsThePeriod()
    {
        // Restores the shipped OTOMATIK file, then overwrites only its encrypted SERVERNAME entry
        // with this server's loopback "host,port" address. GetSystemIni therefore reads the
        // shipped database name, password, company and root but connects to the running server.
        StandIn.ResetSettings();
        new DataSetConfigStore().WriteEncryptedValue("OTOMATIK", "SERVERNAME", "127.0.0.1," + standIn.Port);
        GlbLibSrv app = new GlbLibSrv { ProgramPath = Application.StartupPath + Path.DirectorySeparatorChar };
        Assert.True(app.GetSystemIni());
        Assert.Equal("VelnoVik", app.DatabaseName);
        Assert.Equal("velnovik", app.Sqlpass);
        Assert.Equal(1, app.Companyid);
        Assert.Equal(101, app.VRoot);
        // ConHata is passed as the failure message, so a failed connection reports the library's
        // own error text.
        Assert.True(app.Connectdb(), app.ConHata);
        Assert.Equal(1, app.Cperiodid);
        Assert.Equal("TL", app.SystemDoviz);
    }

    [Fact]
    public void QueriesWithAndWithoutParameters()
    {
        // Two INSERT statements travel in one command. The second row belongs to company 2 and
        // keeps its lower-case number, which the ordered DataSet check below relies on.
        lib.RunCommand("INSERT INTO ACTS (ACT_ID, COMPANY_ID, ACT_NO) VALUES (7, 1, 'A-7'); INSERT INTO ACTS (ACT_ID, COMPANY_ID, ACT_NO) VALUES (8, 2, 'a-8')", null);
        Assert.Equal(2, lib.GetDataTable("select * from ACTS").Rows.Count);
        ArrayList p = new ArrayList();
        // The name is given without "@" while the query uses @No, so AddParams supplies the
        // prefix, as the @STOCK_NO name from DataTableToArrayList further down also shows.
        lib.AddParams(p, "No", "A-7");
        DataTable t = lib.GetDataTableForParams("SELECT ACT_ID FROM ACTS WHERE ACT_NO = @No", p);
        Assert.Equal(7, t.Rows[0]["ACT_ID"]);
        Assert.Equal(2, Count("select count(*) from ACTS"));
        DataSet ds = new DataSet();
        Assert.True(lib.BuildDataSet("select * from ACTS order by ACT_ID", "acts", ds));
        // Ordering by ACT_ID puts 7 at row 0 and 8 at row 1, and BuildDataSet stores the result
        // under the given table name "acts".
        Assert.Equal("a-8", ds.Tables["acts"].Rows[1]["ACT_NO"]);
    }

    [Fact]
    public void InsertAndUpdateTables()
    {
        // The float and datetime columns let the later checks cover number and date handling in
        // InsertTable and UpdateTable.
        lib.RunCommand("CREATE TABLE RecAccountingItem (ID int NOT NULL PRIMARY KEY, Amount float, ItemDate datetime)", null);
        ArrayList p = new ArrayList();
        lib.AddParams(p, "ID", 1);
        lib.AddParams(p, "Amount", 12.5);
        lib.AddParams(p, "ItemDate", new DateTime(2024, 5, 6, 7, 8, 9));
        lib.InsertTable("RecAccountingItem", p);
        p = new ArrayList();
        lib.AddParams(p, "Amount", 20.25);
        // UpdateTable takes the WHERE clause as raw text, keyword included, and sets only the
        // listed columns, so ItemDate keeps its inserted value.
        lib.UpdateTable("RecAccountingItem", p, "WHERE ID = 1");
        DataRow row = lib.GetDataTable("select * from RecAccountingItem").Rows[0];
        Assert.Equal(20.25, row["Amount"]);
        Assert.Equal(new DateTime(2024, 5, 6, 7, 8, 9), row["ItemDate"]);
        p = new ArrayList();
        // A day-first string is given for a datetime column; the expected 13 May 2024 shows it is
        // read as day/month/year.
        lib.AddParams(p, "ItemDate", "13/05/2024");
        lib.UpdateTable("RecAccountingItem", p, "WHERE ID = 1");
        Assert.Equal(new DateTime(2024, 5, 13), lib.GetDataTable("select * from RecAccountingItem").Rows[0]["ItemDate"]);
        p = new ArrayList();
        lib.AddParams(p, "ACT_NO", "X");
        // InsertTable also accepts ready SqlParameter objects whose names already carry "@"; p was
        // filled beforehand and drives the update that follows.
        lib.InsertTable("ACTS", new ArrayList { new SqlParameter("@ACT_ID", 3), new SqlParameter("@ACT_NO", "Y") });
        lib.UpdateTable("ACTS", p, "WHERE ACT_ID = 3");
        // Only one ACTS row exists in this test's database, so the unfiltered scalar read sees row
        // 3.
        Assert.Equal("X", lib.GetScalarValue("select ACT_NO from ACTS"));
        // Assert.Throws matches the exact type, so an unknown table must raise System.Exception
        // itself rather than a SqlException.
        Assert.Throws<Exception>(() => lib.InsertTable("NoSuchTable", p));
    }

    [Fact]
    public void TransactionsCommitAndRollBack()
    {
        // Each BeginTransaction is closed by one commit or rollback; the rolled-back insert of
        // bank 2 must leave only the committed bank 1.
        lib.BeginTransaction();
        lib.RunCommand("INSERT INTO BANKS (BANK_ID, COMPANY_ID, BANK_NAME) VALUES (1, 1, 'kept')", null);
        lib.CommitTransaction();
        lib.BeginTransaction();
        lib.RunCommand("INSERT INTO BANKS (BANK_ID, COMPANY_ID, BANK_NAME) VALUES (2, 1, 'dropped')", null);
        lib.RollBackTransaction();
        Assert.Equal("kept", lib.GetScalarValue("select BANK_NAME from BANKS"));
        Assert.Equal(1, Count("select count(*) from BANKS"));
    }

    [Fact]
    public void BulkInsertCopiesEveryRow()
    {
        // The always-false filter returns no rows but the full STOCKS column set, so Rows.Add can
        // fill values in column order: id, company, number.
        DataTable t = lib.GetDataTable("select * from STOCKS where 0 = 1");
        t.Rows.Add(1, 1, "S1");
        t.Rows.Add(2, 1, "S2");
        Assert.True(lib.BulkInsert(t, "STOCKS", lib.dbGlobal));
        Assert.Equal("S2", lib.GetScalarValue("select STOCK_NO from STOCKS where STOCK_ID = 2"));
        // A failed copy reports false instead of throwing, and the unchanged count of 2 shows it
        // added nothing.
        Assert.False(lib.BulkInsert(t, "NoSuchTable", lib.dbGlobal));
        Assert.Equal(2, lib.GetDataTable("select * from STOCKS").Rows.Count);
        // A schema-qualified name and TimeSpan values check that bulk copy handles another schema
        // and time columns; 8.5 hours must come back as 08:30.
        DataTable shifts = lib.GetDataTable("select * from Data2.cbShiftDefinition where 0 = 1");
        shifts.Rows.Add(1, 1, "S1", TimeSpan.FromHours(8.5), TimeSpan.FromHours(16), 5, "", 1, 1);
        Assert.True(lib.BulkInsert(shifts, "Data2.cbShiftDefinition", lib.dbGlobal));
        Assert.Equal(TimeSpan.FromHours(8.5), lib.GetDataTable("select N1Time from Data2.cbShiftDefinition").Rows[0][0]);
    }

    [Fact]
    public void AdapterWritesChangesBack()
    {
        lib.RunCommand("INSERT INTO STOCKS (STOCK_ID, COMPANY_ID, STOCK_NO) VALUES (1, 1, 'old'); INSERT INTO STOCKS (STOCK_ID, COMPANY_ID, STOCK_NO) VALUES (2, 1, 'gone')", null);
        // CreateDataAdaptor receives an empty adapter plus a select and must return it with
        // commands able to write changes back.
        SqlDataAdapter da = lib.CreateDataAdaptor(new SqlDataAdapter(), "select * from STOCKS");
        DataTable t = new DataTable();
        da.Fill(t);
        t.Rows[0]["STOCK_NO"] = "new";
        t.Rows[1].Delete();
        t.Rows.Add(3, 1, "added");
        // Three changes are pending (one edited row, one deleted, one added), and Update returns
        // that count; afterwards ids 1 and 3 remain.
        Assert.Equal(3, da.Update(t));
        Assert.Equal("new", lib.GetScalarValue("select STOCK_NO from STOCKS where STOCK_ID = 1"));
        Assert.Equal("1,3", string.Join(",", lib.GetDataTable("select STOCK_ID from STOCKS order by STOCK_ID").Select().Select(r => r[0].ToString())));
    }

    [Fact]
    public void TablesAndColumnsAreFoundAndAdded()
    {
        // The lower-case name still finds STOCKS, so the lookup ignores case.
        Assert.True(lib.TabloVarmi("stocks"));
        Assert.False(lib.TabloVarmi("NoSuchTable"));
        lib.AddColumn("STOCKS", "WEIGHT", "float");
        // Adding the same column twice must neither fail nor duplicate it: three schema columns
        // plus WEIGHT give four.
        lib.AddColumn("STOCKS", "WEIGHT", "float");
        Assert.Equal(4, lib.GetDataTable("select * from STOCKS").Columns.Count);
    }

    [Fact]
    public void ComboIsFilledFromQuery()
    {
        lib.RunCommand("INSERT INTO BANKS (BANK_ID, COMPANY_ID, BANK_NAME) VALUES (5, 1, 'Five')", null);
        ComboBox cb = new ComboBox();
        // The test expects ComboDoldur to bind the query's first column as the value and the
        // second as the display text.
        lib.ComboDoldur(cb, "select BANK_ID, BANK_NAME from BANKS");
        Assert.Equal("BANK_NAME", cb.DisplayMember);
        Assert.Equal("BANK_ID", cb.ValueMember);
        Assert.Single(((DataTable)cb.DataSource).Rows.Cast<DataRow>());
    }

    [Fact]
    public void ParametersFromRowsAndDefaults()
    {
        ArrayList p = new ArrayList();
        lib.AddParams(p, "STOCK_ID", 4);
        // ParamVarsayilanDegerAt fills in the STOCKS columns not yet given, bringing the list to
        // three, with the text column STOCK_NO set to an empty string.
        lib.ParamVarsayilanDegerAt(p, "STOCKS");
        Assert.Equal(3, p.Count);
        Assert.Equal("", ((SqlParameter)p[2]).Value);
        lib.InsertTable("STOCKS", p);
        DataTable t = lib.GetDataTable("select * from STOCKS");
        // DataTableToArrayList turns row 0 into one parameter per column, in column order and with
        // "@"-prefixed names.
        ArrayList fromRow = lib.DataTableToArrayList(t, "STOCKS", 0);
        Assert.Equal(4, ((SqlParameter)fromRow[0]).Value);
        Assert.Equal("@STOCK_NO", ((SqlParameter)fromRow[2]).ParameterName);
        DataTable single = new DataTable();
        single.Columns.Add("RATE", typeof(float));
        single.Rows.Add(1.5f);
        // A float column holding 1.5f is expected back as the double 1.5.
        Assert.Equal(1.5, ((SqlParameter)lib.DataTableToArrayList(single, "T", 0)[0]).Value);
    }

    [Fact]
    public void NextNumbers()
    {
        lib.RunCommand("INSERT INTO STOCKS (STOCK_ID, COMPANY_ID, STOCK_NO) VALUES (9, 1, 'STOCKS009'); INSERT INTO STOCKS (STOCK_ID, COMPANY_ID, STOCK_NO) VALUES (4, 1, 'STOCKS004')", null);
        // GetTableMaxValue_ reads the current highest STOCK_ID, 9, and GetNextMaxValue returns one
        // above it, 10.
        Assert.Equal(9, lib.GetTableMaxValue_("STOCKS", "STOCK_ID"));
        Assert.Equal(10, lib.GetNextMaxValue("STOCKS", "STOCK_ID"));
        lib.RunCommand("INSERT INTO xMAXID (TableName, FieldName, MaxID) VALUES ('STOCKS', 'STOCK_ID', 5)", null);
        // With an xMAXID counter row for this table and field, GetTableMaxValue returns 11, and
        // the test expects that value written back into the counter row.
        Assert.Equal(11, lib.GetTableMaxValue("STOCKS", "STOCK_ID", ""));
        Assert.Equal(11, lib.GetScalarValue("select MaxID from xMAXID where TableName = 'STOCKS' and FieldName = 'STOCK_ID'"));
        // GetTableMaxNo derives the next STOCK_NO text from the numbers already stored; adding
        // STOCKS099 moves the expected result to STOCKS100.
        Assert.Equal("STOCKS10", lib.GetTableMaxNo("STOCKS", "STOCK_NO", ""));
        lib.RunCommand("INSERT INTO STOCKS (STOCK_ID, COMPANY_ID, STOCK_NO) VALUES (5, 1, 'STOCKS099')", null);
        Assert.Equal("STOCKS100", lib.GetTableMaxNo("STOCKS", "STOCK_NO", ""));
        // With BANKS empty, the first number is expected as 001.
        Assert.Equal("001", lib.GetTableMaxNo("BANKS", "BANK_NAME", ""));
    }

    [Fact]
    public void DocumentNumbersKeepPrefixAndZeros()
    {
        lib.Cperiodid = 1;
        // Stores document FT0099 for company 1, period 1, type 5 and root 101, then the type row
        // and root row that keep the last issued number.
        lib.RunCommand("INSERT INTO EVRAK (COMPANY_ID, CPERIODID, RECEIPTYPE, ROOT, DEBITORCREDIT, EVRAKNO) VALUES (1, 1, 5, 101, 0, 'FT0099')", null);
        lib.RunCommand("INSERT INTO EVRAKTIPI (COMPANY_ID, RECEIPTYPE) VALUES (1, 5); INSERT INTO EVRAKROOT (COMPANY_ID, CPERIODID, ROOT, DEBITORCREDIT) VALUES (1, 1, 101, 0)", null);
        // The next number keeps the FT prefix and four-digit width: FT0099 becomes FT0100, which
        // is also saved as SONEVRAKNO on the EVRAKTIPI row.
        Assert.Equal("FT0100", lib.GetLastEvrakFisNo_(101, 5));
        Assert.Equal("FT0100", lib.GetScalarValue("select SONEVRAKNO from EVRAKTIPI"));
        // For type 6, which has no EVRAKTIPI row, the test expects the number to be kept on the
        // EVRAKROOT row for root 101 instead.
        Assert.Equal("FT0100", lib.GetLastEvrakFisNo_(101, 6));
        Assert.Equal("FT0100", lib.GetScalarValue("select SONEVRAKNO from EVRAKROOT"));
    }

    [Fact]
    public void BadSqlIsLoggedAndGivesNull()
    {
        // A failing query makes GetDataTable return null and append the error, naming the table,
        // to Log/Log.txt under ProgramPath, whose Log folder NewProgramPath creates.
        Assert.Null(lib.GetDataTable("select * from NoSuchTable"));
        Assert.Contains("NoSuchTable", File.ReadAllText(lib.ProgramPath + "Log/Log.txt"));
        // RunCommand, unlike GetDataTable, raises the failure, and it must be exactly
        // System.Exception.
        Assert.Throws<Exception>(() => lib.RunCommand("delete from NoSuchTable", null));
    }
}
