using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using Xunit;

[Collection("db")]
public class PostingTests
{
    private readonly GlbLibSrv lib;

    /// <summary>
    /// Seeds form 602 with a transaction type and track for each posting kind: 16 gives 11/D, 500
    /// gives 12/C, CS gives 13/D, CREFKOD gives 14/C and StockTrans gives 15/D. The expected types
    /// below come from these pairs.
    /// </summary>
    public PostingTests(StandIn standIn)
    {
        lib = standIn.Connect();
        lib.Cperiodid = 1;
        lib.RunCommand("INSERT INTO _Document (FrmCode, [16TxnTypeId], [16Track], [500TxnTypeId], [500Track], CSTxnTypeId, CSTrack, CREFKODTxnTypeId, CREFKODTrack, StockTransTxnTypeId, StockTransTrack) " +
                       "VALUES (602, 11, 'D', 12, 'C', 13, 'D', 14, 'C', 15, 'D')", null);
    }

    /// <summary>
    /// Fails the test unless the query returns exactly one row, then returns that row.
    /// </summary>
    private DataRow One(string sql)
    {
        DataTable t = lib.GetDataTable(sql);
        Assert.Single(t.Rows);
        return t.Rows[0];
    }

    [Fact]
    public void TransTypeAndSideFollowRootAndDocument()
    {
        int type = 0;
        double debit = 0, credit = 0;
        // A zero amount (first call) or a zero root (second call) is expected to give false; only
        // the return value is checked.
        Assert.False(lib.SetTransTypeDebitCredit(602, "16", ref type, ref debit, ref credit, 0));
        Assert.False(lib.SetTransTypeDebitCredit(0, "16", ref type, ref debit, ref credit, 5));
        lib.RunCommand("INSERT INTO _Document (FrmCode, [16TxnTypeId], [16Track]) VALUES (304, 21, 'C')", null);
        // Track 'C' puts the amount on the credit side, so root 304 with amount 5 gives (21, 0,
        // 5). Track 'D', as for 602/16 below, gives the debit side instead: (11, 9, 0).
        Assert.True(lib.SetTransTypeDebitCredit(304, "16", ref type, ref debit, ref credit, 5));
        Assert.Equal((21, 0.0, 5.0), (type, debit, credit));
        // No _Document row is inserted for roots 852, 503 and 511, yet they are expected to yield
        // types 3562, 3514 and 3533, with only 511 on the debit side.
        Assert.True(lib.SetTransTypeDebitCredit(852, "16", ref type, ref debit, ref credit, 5));
        Assert.Equal((3562, 0.0, 5.0), (type, debit, credit));
        Assert.True(lib.SetTransTypeDebitCredit(503, "550", ref type, ref debit, ref credit, 6));
        Assert.Equal((3514, 0.0, 6.0), (type, debit, credit));
        Assert.True(lib.SetTransTypeDebitCredit(511, "500", ref type, ref debit, ref credit, 7));
        Assert.Equal((3533, 7.0, 0.0), (type, debit, credit));
        Assert.True(lib.SetTransTypeDebitCredit(602, "500", ref type, ref debit, ref credit, 8));
        Assert.Equal((12, 0.0, 8.0), (type, debit, credit));
        Assert.True(lib.SetTransTypeDebitCredit(602, "16", ref type, ref debit, ref credit, 9));
        Assert.Equal((11, 9.0, 0.0), (type, debit, credit));
        // Clearing the track makes the same call return false, so an empty track counts as not
        // set.
        lib.RunCommand("UPDATE _Document SET [16Track] = ''", null);
        Assert.False(lib.SetTransTypeDebitCredit(602, "16", ref type, ref debit, ref credit, 9));
    }

    [Fact]
    public void BankAndCashEntriesAreNumberedPerDay()
    {
        lib.RunCommand("CREATE TABLE BankDocs (ID int, COMPANY_ID int, Root int, RootId int, Total float, CyAmount float, IsCancel bit, BankId int, CashId int, " +
                       "TxnDate datetime, ActId int, [No] nvarchar(20), Description nvarchar(50), CurrCode nvarchar(5), CurrDate datetime, CurrExc float)", null);
        lib.RunCommand("INSERT INTO BankDocs VALUES (5, 1, 602, 5, 100, 30, 0, 2, 3, '2024-05-06 00:00:00', 9, 'B-5', 'pay', 'TL', '2024-05-06 00:00:00', 1.5)", null);
        // Posting the same document twice should leave the newer BankTrans row with ItemNo 2. That
        // row takes Total 100 as debit under type 11, the 16 pair (11, D).
        lib.BankaHareketOlustur("BankDocs", 602, 5);
        lib.BankaHareketOlustur("BankDocs", 602, 5);
        DataRow bank = lib.GetDataTable("select * from BankTrans order by ItemNo desc").Rows[0];
        Assert.Equal((2, 100.0, 0.0, 11, "B-5", 5, 1.5), ((int)bank["ItemNo"], (double)bank["Debit"], (double)bank["Credit"], (int)bank["TxnTypeId"], (string)bank["RootReceiptNo"], (int)bank["RootID"], (double)bank["CurrExc"]));
        // The cash entry expects credit 70, which is Total 100 minus CyAmount 30. It takes type 12
        // from the 500 pair with track C, and CASHID 3 from the document's CashId.
        lib.KasaHareketOlustur("BankDocs", 602, 5);
        lib.KasaHareketOlustur("BankDocs", 602, 5);
        DataRow cash = lib.GetDataTable("select * from CashTrans order by ITEMNO desc").Rows[0];
        Assert.Equal((0.0, 70.0, 12, 3, 2, 1.5), ((double)cash["DEBIT"], (double)cash["CREDIT"], (int)cash["TRANSTYPE"], (int)cash["CASHID"], (int)cash["ITEMNO"], (double)cash["CURREXC"]));
        // Once the document is marked cancelled, further calls are expected to add nothing, so
        // both tables keep their two rows.
        lib.RunCommand("UPDATE BankDocs SET IsCancel = 1", null);
        lib.BankaHareketOlustur("BankDocs", 602, 5);
        lib.KasaHareketOlustur("BankDocs", 602, 5);
        Assert.Equal(2, lib.GetDataTable("select * from BankTrans").Rows.Count);
        Assert.Equal(2, lib.GetDataTable("select * from CashTrans").Rows.Count);
    }

    [Fact]
    public void ExpenseEntryFollowsChequeSlip()
    {
        // Sets the period to 2, the CPERIODID that the CS row below carries.
        lib.Cperiodid = 2;
        lib.RunCommand("INSERT INTO CS (COMPANYID, CPERIODID, ROOT, ROOTID, ITEMNO, TOTAL, EXPREVID, TRANSDATE, ACTID, REFNO, DESCRIPTION, CURRCODE, CURRDATE, CURREXC) " +
                       "VALUES (1, 2, 602, 8, 7, 40, 4, '2024-05-06 00:00:00', 9, 'R-8', 'fee', 'TL', '2024-05-06 00:00:00', 1.25)", null);
        // Two calls again give ITEMNO 2 on the newest row, with TOTAL 40 as debit under type 13,
        // the CS pair (13, D).
        lib.GiderHareketOlustur("CS", 602, 8);
        lib.GiderHareketOlustur("CS", 602, 8);
        DataRow e = lib.GetDataTable("select * from EXPREVTRANS order by ITEMNO desc").Rows[0];
        Assert.Equal((2, 40.0, 13, 4, "R-8", 1.25), ((int)e["ITEMNO"], (double)e["DEBIT"], (int)e["TRANSTYPE"], (int)e["EXPREVID"], (string)e["ROOTRECEIPTNO"], (double)e["CURREXC"]));
        // A table name containing a semicolon is expected to be refused with ArgumentException.
        Assert.Throws<ArgumentException>(() => lib.GiderHareketOlustur("CS;drop", 602, 8));
    }

    [Fact]
    public void AccountEntriesFromBothForms()
    {
        lib.SystemDoviz = "TL";
        lib.RunCommand("CREATE TABLE ActDocs (FIRMAID int, IFATIRSTABLO int, IFATIRSTABLOID int, PESIN_2 float, DTLALACAKTUTAR float, DTLBORCTUTAR float, " +
                       "IDEKONTMAIN int, DEKONTTARIH datetime, ACIKLAMA nvarchar(50), IACTTRANSTYPE int, IRSALIYENO nvarchar(20))", null);
        lib.RunCommand("INSERT INTO ActDocs VALUES (1, 602, 3, 250, 0, 0, 21, '2024-05-06 00:00:00', 'sale', 602, 'IR-3')", null);
        // This document has root 0 and holds its 150 in DTLBORCTUTAR, yet it is posted under root
        // 852 and expected back in DTLALACAKTUTAR.
        lib.RunCommand("INSERT INTO ActDocs VALUES (1, 0, 4, 0, 0, 150, 21, '2024-05-07 00:00:00', 'virman', 1, 'IR-4')", null);
        lib.CariHareketOlustur("ActDocs", 602, 3);
        lib.CariHareketOlustur("ActDocs", 852, 4);
        // Id 99 has no ActDocs row, so this call should add nothing. The table ends with three
        // rows: two postings of id 3 and one of id 4.
        lib.CariHareketOlustur("ActDocs", 602, 99);
        lib.CariHareketOlustur("ActDocs", 602, 3);
        // Rows are ordered by id, then counter descending: rows 0 and 1 are the second and first
        // postings of id 3, and row 2 is id 4.
        DataTable t = lib.GetDataTable("select * from ACT_DEKONT order by IFATIRSTABLOID, IRSRRECORDCOUNTER desc");
        Assert.Equal(3, t.Rows.Count);
        // Id 3 takes type 14, the CREFKOD pair with track C, so PESIN_2 250 lands as credit. Its
        // IRSALIYENO becomes IDEKONTNO, and IDEKONTMAIN keeps the source value 21.
        Assert.Equal((14, 0.0, 250.0, "IR-3", 21), ((int)t.Rows[0]["IACTTRANSTYPE"], (double)t.Rows[0]["DTLBORCTUTAR"], (double)t.Rows[0]["DTLALACAKTUTAR"], (string)t.Rows[0]["IDEKONTNO"], (int)t.Rows[0]["IDEKONTMAIN"]));
        // For root 852, IDEKONTMAIN is expected to be 4, the document id, not the 21 stored in the
        // source row.
        Assert.Equal((3562, 852, 4, 150.0), ((int)t.Rows[2]["IACTTRANSTYPE"], (int)t.Rows[2]["IFATIRSTABLO"], (int)t.Rows[2]["IDEKONTMAIN"], (double)t.Rows[2]["DTLALACAKTUTAR"]));
        Assert.Equal((2, 1), ((int)t.Rows[0]["IRSRRECORDCOUNTER"], (int)t.Rows[2]["IRSRRECORDCOUNTER"]));
    }

    /// <summary>
    /// Builds one stock document for the given root, registered in RootDefinitions as 'StkDocs' and
    /// given type 15/D. Its header has in-depot 10 and out-depot 20. Its one line is for stock 33
    /// in depot 30, with Price 3, UnitPrice 2.5 and Amount 10. The existing StockTrans row with
    /// ItemNo 4 means the next item number is expected to be 5.
    /// </summary>
    private void StockDocument(int root)
    {
        lib.RunCommand("CREATE TABLE StkDocs (CompanyId int, CPeriodId int, Root int, RootId int, RootReceiptNo nvarchar(20), InDepotId int, OutDepotId int)", null);
        lib.RunCommand("CREATE TABLE StkDocsTrans (RootId int, RootItemNo int, IsService bit, StockId int, ActId int, TransDate datetime, Description nvarchar(80), " +
                       "EmployeeId int, DepotId int, Price float, UnitPrice float, Amount float, Vat float)", null);
        lib.RunCommand("INSERT INTO RootDefinitions (Root, TableName, IsEntry) VALUES (" + root + ", 'StkDocs', 1)", null);
        lib.RunCommand("INSERT INTO _Document (FrmCode, StockTransTxnTypeId, StockTransTrack) VALUES (" + root + ", 15, 'D')", null);
        lib.RunCommand("INSERT INTO StkDocs VALUES (1, 1, " + root + ", 6, 'S-6', 10, 20)", null);
        lib.RunCommand("INSERT INTO StkDocsTrans VALUES (6, 1, 0, 33, 9, '2024-05-06 00:00:00', 'line', 2, 30, 3, 2.5, 10, 18)", null);
        lib.RunCommand("INSERT INTO StockTrans (ItemNo) VALUES (4)", null);
    }

    [Fact]
    public void StockEntryWithAndWithoutLots()
    {
        StockDocument(302);
        lib.StokHareketOlustur(302, 6, 1, false);
        // The first posting is expected as ItemNo 5 with QEntry 10 and CurrTotal 25 (Amount 10 ×
        // UnitPrice 2.5). It should use the line's depot 30 rather than the header's, and type 15.
        DataRow s = One("select * from StockTrans where Root = 302");
        Assert.Equal((5, 10.0, 25.0, 30, 18.0, 15), ((int)s["ItemNo"], (double)s["QEntry"], (double)s["CurrTotal"], (int)s["DepotId"], (double)s["Vat"], (int)s["TransType"]));
        // Two lot rows ending in 4 and 6 split the reposting into entries ItemNo 6 and 7, with
        // CurrTotal 4 × 2.5 = 10 and 6 × 2.5 = 15.
        lib.RunCommand("INSERT INTO StockLotsTrans VALUES (1, 1, 302, 6, 33, 4); INSERT INTO StockLotsTrans VALUES (2, 1, 302, 6, 33, 6)", null);
        lib.StokHareketOlustur(302, 6, 1, false);
        DataTable lots = lib.GetDataTable("select * from StockTrans where StockLotsId > 0 order by ItemNo");
        Assert.Equal(2, lots.Rows.Count);
        Assert.Equal((6, 10.0, 7, 15.0), ((int)lots.Rows[0]["ItemNo"], (double)lots.Rows[0]["CurrTotal"], (int)lots.Rows[1]["ItemNo"], (double)lots.Rows[1]["CurrTotal"]));
        // A second line for stock 34 with no lots is expected as one plain entry with CurrTotal 4
        // × 2.5 = 10.
        lib.RunCommand("INSERT INTO StkDocsTrans VALUES (6, 1, 0, 34, 9, '2024-05-06 00:00:00', 'second', 2, 30, 3, 2.5, 4, 18)", null);
        lib.StokHareketOlustur(302, 6, 1, false);
        Assert.Equal(10.0, One("select * from StockTrans where StockId = 34")["CurrTotal"]);
    }

    [Fact]
    public void TransferPostsToBothDepots()
    {
        StockDocument(304);
        // After calls with the flag true and then false, the root should hold two entries of 10
        // units at CurrTotal 30 (10 × Price 3). One is type 3549 into in-depot 10, as QEntry; the
        // other is type 3550 from out-depot 20, as QExit.
        lib.StokHareketOlustur(304, 6, 1, true);
        lib.StokHareketOlustur(304, 6, 1, false);
        DataTable t = lib.GetDataTable("select * from StockTrans where Root = 304 order by TransType");
        Assert.Equal((3549, 10, 10.0, 30.0), ((int)t.Rows[0]["TransType"], (int)t.Rows[0]["DepotId"], (double)t.Rows[0]["QEntry"], (double)t.Rows[0]["CurrTotal"]));
        Assert.Equal((3550, 20, 10.0, 30.0), ((int)t.Rows[1]["TransType"], (int)t.Rows[1]["DepotId"], (double)t.Rows[1]["QExit"], (double)t.Rows[1]["CurrTotal"]));
    }
}

[Collection("db")]
public class ReferenceDataTests
{
    private readonly GlbLibSrv lib;

    public ReferenceDataTests(StandIn standIn)
    {
        lib = standIn.Connect();
    }

    [Fact]
    public void GradesLotsAndUnits()
    {
        // Adding grade 'A' again, even for another stock, returns the same id, leaving one grade
        // row and two grade-stock links.
        int grade = lib.GradeEkle(33, "A");
        Assert.Equal(grade, lib.GradeEkle(33, "A"));
        Assert.Equal(grade, lib.GradeEkle(34, "A"));
        Assert.Single(lib.GetDataTable("select * from STK_StockGrade").Rows);
        Assert.Equal(2, lib.GetDataTable("select * from STK_StockGradeStock").Rows.Count);
        int lot = lib.StokLotEkle(33, grade, "L1", "", "B1", DateTime.Today, "first", 1);
        // The same lot number L1 returns the first lot's id even though the other arguments
        // differ, and no second make row appears.
        Assert.Equal(lot, lib.StokLotEkle(33, grade, "L1", "x", "x", DateTime.Today, "again", 0));
        Assert.Single(lib.GetDataTable("select * from STK_StockMake").Rows);
        // GetUnitId(33) should give 6, stock 33's row with 1 in its last column. Stock 34's only
        // row has 2 in its second column, where the others have 1, and gives 0.
        lib.RunCommand("INSERT INTO STOCK_UNITS VALUES (5, 1, 33, 0); INSERT INTO STOCK_UNITS VALUES (6, 1, 33, 1); INSERT INTO STOCK_UNITS VALUES (7, 2, 34, 1)", null);
        Assert.Equal(6, lib.GetUnitId(33));
        Assert.Equal(0, lib.GetUnitId(34));
    }

    [Fact]
    public void LookUpsByCode()
    {
        // The doubled quote stores Z's bank, which GetBankId is expected to match with a plain
        // apostrophe.
        lib.RunCommand("INSERT INTO ACTS VALUES (7, 1, 'A7'); INSERT INTO ACTS VALUES (8, 2, 'A8'); INSERT INTO BANKS VALUES (3, 1, 'Z''s bank'); " +
                       "INSERT INTO EMPLOYEES VALUES ('E1', 1, 'Ali'); INSERT INTO STOCKS (STOCK_ID, COMPANY_ID, STOCK_NO) VALUES (4, 1, 'S4'); " +
                       "INSERT INTO PSTOPCAUSE VALUES (12, 1, 'P1', 1, 'C1', 'Broken'); INSERT INTO PSTOPCAUSE VALUES (13, 2, 'P2', 2, 'C2', 'Idle')", null);
        Assert.Equal(7, lib.GetActId("A7"));
        // A8, whose row carries 2 in its second column, is not found. Misses give 0 for ids and an
        // empty string for names, except GetPSTOPCAUSEID, which gives -999.
        Assert.Equal(0, lib.GetActId("A8"));
        Assert.Equal(3, lib.GetBankId("Z's bank"));
        Assert.Equal("E1", lib.GetEmployeeNO("Ali"));
        Assert.Equal("", lib.GetEmployeeNO("Veli"));
        Assert.Equal(4, lib.GetStockId("S4"));
        Assert.Equal(12, lib.GetTblId("PSTOPCAUSE", "CODE", "C1", "PSTOPCAUSE_ID"));
        Assert.Equal(0, lib.GetTblId("PSTOPCAUSE", "CODE", "C9", "PSTOPCAUSE_ID"));
        Assert.Equal(12, lib.GetPSTOPCAUSEID("P1"));
        Assert.Equal(-999, lib.GetPSTOPCAUSEID("P9"));
        Assert.Equal("Broken", lib.GetPSTOPCAUSENAME("C1"));
        Assert.Equal("", lib.GetPSTOPCAUSENAME("C9"));
        // With Companyid 2, P2 is found and P1 no longer is, so these lookups follow Companyid.
        lib.Companyid = 2;
        Assert.Equal((13, -999), (lib.GetPSTOPCAUSEID("P2"), lib.GetPSTOPCAUSEID("P1")));
    }

    [Fact]
    public void DashboardMessageNeedsKnownWorkstation()
    {
        lib.RunCommand("INSERT INTO PWORKSTATION VALUES (4, 1, 'W4'); INSERT INTO da_MESSAGE (MSG_ID) VALUES (2)", null);
        // For workstation 4, which exists, the call should add a da_MESSAGE row with PID 77 and
        // PID_REFRESH set, plus a da_DASHBOARDMESSAGE row holding the text under the same MSG_ID.
        Assert.True(lib.DcasMesajEkle(4, "stop", true, 77));
        DataRow msg = lib.GetDataTable("select * from da_MESSAGE where PWORKSTATION_ID = 4").Rows[0];
        Assert.Equal("stop", lib.GetScalarValue("select [TEXT] from da_DASHBOARDMESSAGE where MSG_ID = " + msg["MSG_ID"]));
        Assert.Equal((77, true), ((int)msg["PID"], (bool)msg["PID_REFRESH"]));
        // Workstation 5 has no PWORKSTATION row, so the call returns false and writes no second
        // dashboard message.
        Assert.False(lib.DcasMesajEkle(5, "none", false, 1));
        Assert.Single(lib.GetDataTable("select * from da_DASHBOARDMESSAGE").Rows);
    }

    [Fact]
    public void RowsCopyAndBecomeParameters()
    {
        DataTable src = new DataTable();
        src.Columns.Add("A", typeof(int));
        src.Columns.Add("B", typeof(string));
        src.Columns.Add("Last", typeof(string));
        src.Rows.Add(1, "b", "z");
        DataTable dest = src.Clone();
        dest.Rows.Add(9, "old", "keep");
        // All three destination columns are expected to be overwritten with the source row's
        // values of the same name.
        lib.KarsilikliAlanYaz(src, dest, src.Rows[0], dest.Rows[0]);
        Assert.Equal((1, "b", "z"), ((int)dest.Rows[0]["A"], (string)dest.Rows[0]["B"], (string)dest.Rows[0]["Last"]));
        // Each column becomes a SqlParameter named with an @ prefix and holding the row's value;
        // index 1 is column B.
        ArrayList p = lib.DataTableToArrayList(src, "T");
        Assert.Equal(("@B", (object)"b"), (((SqlParameter)p[1]).ParameterName, ((SqlParameter)p[1]).Value));
    }
}

[Collection("db")]
public class ShiftTests
{
    private readonly GlbLibSrv lib;

    public ShiftTests(StandIn standIn)
    {
        lib = standIn.Connect();
    }

    // The time of day the given hours away from now, on the given day.
    private static string At(DateTime day, double hours)
    {
        // Adding a full day before the modulo keeps negative offsets above -24 hours in range. For
        // example, at 00:30 with hours -1: (0.5 - 1 + 24) mod 24 = 23.5, which gives 23:30 on the
        // given day.
        long ticks = (DateTime.Now.TimeOfDay.Ticks + TimeSpan.FromHours(hours).Ticks + TimeSpan.TicksPerDay) % TimeSpan.TicksPerDay;
        return day.AddTicks(ticks).ToString("yyyy-MM-dd HH:mm:ss");
    }

    [Fact]
    public void CurrentShiftIsFoundAcrossMidnight()
    {
        // Both DEVTIME times are put on this one day, so only their times of day differ.
        DateTime day = new DateTime(1900, 1, 1);
        // Shift A started an hour ago and ends an hour before that, so it covers the current time
        // and crosses midnight; B never covers it.
        lib.RunCommand("INSERT INTO SHIFTDAY VALUES (1, 10, 1); INSERT INTO SHIFTDAY VALUES (1, 11, 2)", null);
        lib.RunCommand("INSERT INTO DEVTIME VALUES (1, 10, 'A', 0, 1, '" + At(day, -1) + "', '" + At(day, -2) + "')", null);
        lib.RunCommand("INSERT INTO DEVTIME VALUES (1, 11, 'B', 0, 2, '" + At(day, 3) + "', '" + At(day, 4) + "')", null);
        // GetVardiya(1) should find A, while 3 appears in no inserted row and gives an empty
        // string. GetVardiyaDogrumu should accept A as current and reject B.
        Assert.Equal("A", lib.GetVardiya(1));
        Assert.Equal("", lib.GetVardiya(3));
        Assert.True(lib.GetVardiyaDogrumu("A", ""));
        Assert.False(lib.GetVardiyaDogrumu("B", ""));
    }

    [Fact]
    public void ShiftDefinitionsGiveCodeAndChange()
    {
        // The server's clock is put between 01:00 and 02:00, so the hour around it stays in one day.
        using (StandIn night = new StandIn("UTC" + (DateTime.UtcNow.Hour - 1).ToString("+0;-0"), true))
        {
            // The zone string is the current UTC hour minus one, with the sign kept by "+0;-0": at
            // 14:20 UTC it is "UTC+13", at 00:20 UTC "UTC-1". Read with the sign convention that
            // ServerClockOffsetIsFollowed expects of "UTC-3", both put the server at 01:20.
            GlbLibSrv app = night.Connect();
            app.SetServerSnFarki();
            // ServerSnFarki is the server's lead over local time in seconds, so adding it gives
            // the server's present time for the HH:mm values below.
            DateTime now = DateTime.Now.AddSeconds(app.ServerSnFarki);
            app.RunCommand("INSERT INTO Data2.cbShiftDefinition (tableId, CompanyId, Code, N1Time, N2Time) VALUES (5, 1, 'S1', '" +
                           now.AddMinutes(-30).ToString("HH:mm") + "', '" + now.AddMinutes(30).ToString("HH:mm") + "')", null);
            // With the server at 01:20, S1 runs from 00:50 to 01:50 and covers now. GetVardiyaRef
            // should give its tableId 5, an unknown code 0, and GetYeniVardiya should name S1.
            Assert.Equal(5, app.GetVardiyaRef("S1", ""));
            Assert.Equal(0, app.GetVardiyaRef("S9", ""));
            Assert.Equal("S1", app.GetYeniVardiya("", ""));
            // Expected false for S1, the running shift, and true for S2.
            Assert.False(app.VardiyaDegisimZamanimi("S1"));
            Assert.True(app.VardiyaDegisimZamanimi("S2"));
            // Crossing midnight: started before now, and not yet ended after midnight.
            app.RunCommand("UPDATE Data2.cbShiftDefinition SET N2Time = '" + now.AddMinutes(-60).ToString("HH:mm") + "'", null);
            // At 01:20, N1 stays 00:50 and N2 becomes 00:20, so S1 spans 23.5 hours and still
            // covers now.
            app.GetVardiyaRef("", "");
            Assert.True(app.VardiyaDegisimZamanimi("S2"));
            // N1 becomes 02:20 and N2 01:50, so S1 runs from 02:20 across midnight to 01:50. 01:20
            // falls inside it, so S1 is still expected as current.
            app.RunCommand("UPDATE Data2.cbShiftDefinition SET N1Time = '" + now.AddMinutes(60).ToString("HH:mm") + "', N2Time = '" + now.AddMinutes(30).ToString("HH:mm") + "'", null);
            app.GetVardiyaRef("", "");
            Assert.Equal("S1", app.GetYeniVardiya("", ""));
        }
    }

    [Fact]
    public void ServerClockOffsetIsFollowed()
    {
        using (StandIn ahead = new StandIn("UTC-3", true))
        {
            GlbLibSrv app = ahead.Connect();
            app.SetServerSnFarki();
            // The server is 3 hours ahead of UTC, so the expected lead is 3 hours minus the local
            // UTC offset. On a machine at UTC+1, that is 10800 - 3600 = 7200 seconds, with ±5
            // seconds allowed.
            double expected = 3 * 3600 - TimeZoneInfo.Local.GetUtcOffset(DateTime.Now).TotalSeconds;
            Assert.InRange(app.ServerSnFarki, expected - 5, expected + 5);
            Assert.InRange((app.GetDateTime() - DateTime.Now).TotalSeconds, expected - 5, expected + 5);
            Assert.InRange((app.GetDateTimeMs() - DateTime.Now).TotalSeconds, expected - 5, expected + 5);
            Assert.InRange((app.GetRealSrvDate() - DateTime.Now).TotalSeconds, expected - 5, expected + 5);
            // GetDate is expected to be the date part of GetDateTime, so it follows the server
            // clock too.
            Assert.Equal(app.GetDateTime().Date, app.GetDate());
        }
    }
}
