/*
 * Writes stock movement records into StockTrans for one line item of a document, identified by
 * root type, root id and item number, and provides two left-padding string helpers.
 * StokHareketOlustur looks up the document's header table in RootDefinitions and joins it with the
 * matching "Trans" detail table. For each detail row it refills a single reused StockTrans object
 * and passes it to InsertStockTransaction, which turns the fields into parameters and inserts one
 * row. If lot rows exist, one record is written per lot with consecutive item numbers; otherwise
 * one record per detail row. The shared dsTemp field holds the lookup results, and Companyid and
 * Cperiodid scope both the queries and the inserts.
 */
using System;
using System.Collections;
using System.Data;
using System.Runtime.CompilerServices;

public partial class GlbLibSrv
{
    /// <summary>
    /// Prepends EklenecekChar until Deger reaches Adet characters, e.g. ("42", "0", 5) gives ECAdet
    /// 3 and "00042". A value already Adet long or longer is returned unchanged because the loop
    /// does not run. Length counts single characters, so a multi-character EklenecekChar
    /// overshoots.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public string BasaKarakterEkle(string Deger, string EklenecekChar, int Adet)
    {
        int I;
        int ECAdet;
        ECAdet = Adet - Deger.Length;
        for (I = 1; I < ECAdet + 1; I++)
        {
            Deger = EklenecekChar + Deger;
        }
        return Deger;
    }
    /// <summary>
    /// Same padding as BasaKarakterEkle with the pad character fixed to "0", e.g. ("7", 3) becomes
    /// "007".
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public string BasaSifirEkle(string Sayi, int Adet)
    {
        int I;
        int ECAdet;
        ECAdet = Adet - Sayi.Length;
        for (I = 1; I < ECAdet + 1; I++)
        {
            Sayi = "0" + Sayi.ToString();
        }
        return Sayi;
    }
    /// <summary>
    /// Posts entry or exit stock movements for item VRootItemNo of document VRootId of type VRoot.
    /// Giris is only used as passed in for stock transfers. For every other root it is replaced by
    /// the root's IsEntry flag.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void StokHareketOlustur(int VRoot, int VRootId, int VRootItemNo, bool Giris)
    {
        System.Data.DataRow DBRow;
        string TabloAdi;
        string DetayTabloAdi;
        string Alanlar;
        StockTrans Stk;
        System.Data.DataTable dtRoot;
        System.Data.DataTable dtLots;
        System.Data.DataTable dtItemNo;
        ArrayList ParamList;
        int RowsCounter;
        int LotsCounter;

        if ((VRoot == this.rootList.SatisSiparis_103 | VRoot == this.rootList.SatinalmaSip_203))
        {// Sipariş imnalarınde Tüm sipariş akışını kapayacağız
            return;
        }

        // Transfers have no single direction, so the caller's Giris decides whether this call
        // writes the incoming or the outgoing side.
        if (VRoot != this.rootList.StokTransfer_304)
        {
            dtRoot = GetDataTable("select IsEntry from RootDefinitions where Root = " + VRoot.ToString());
            Giris = FieldToBoolean(dtRoot.Rows[0]["IsEntry"]);
        }

        // dsTemp is a class field and is reused. Here it holds the table name, and below it is
        // overwritten by the detail rows. Both lookups read Rows[0], so VRoot must exist in
        // RootDefinitions.
        dsTemp = GetDataTable("select TableName from RootDefinitions where Root = " + VRoot.ToString());
        TabloAdi = dsTemp.Rows[0]["TableName"].ToString();
        DetayTabloAdi = TabloAdi + "Trans";

        // Only transfer headers carry the two depot columns the loop reads for them.
        if (VRoot == this.rootList.StokTransfer_304)
            Alanlar = "b.*, a.RootReceiptNo, a.InDepotId, a.OutDepotId";
        else
            Alanlar = "b.*, a.RootReceiptNo";

        dsTemp = GetDataTable("select " + Alanlar + " from " + TabloAdi + " a inner join " + DetayTabloAdi + " b on a.RootId = b.RootId" +
            " where a.CompanyId = " + Companyid.ToString() + " and a.CPeriodId = " + Cperiodid.ToString() +
            " and a.Root = " + VRoot.ToString() + " and a.RootId = " + VRootId.ToString() + " and b.RootItemNo = " + VRootItemNo.ToString());

        Stk = new StockTrans();
        // A false result means no stock movement is written for this root. The TransType it sets
        // is later replaced for transfers.
        if (!SetTransTypeDebitCredit(VRoot, "StockTrans", ref Stk.TransType, ref Stk.Debit, ref Stk.Credit, -1.0))
            return;

        // Stok Giriş-Çıkış hareketlerini yaz..
        for (RowsCounter = 0; RowsCounter < dsTemp.Rows.Count; RowsCounter++)
        {
            // At the first row marked as a service, processing stops and no later rows are posted.
            if (dsTemp.Rows[RowsCounter]["IsService"].ToString() == "True")
                break;

            DBRow = ((System.Data.DataRow)(dsTemp.Rows[RowsCounter]));
            Stk.StockId = StrToInt(DBRow["StockId"].ToString());
            Stk.ActId = StrToInt(DBRow["ActId"].ToString());
            Stk.TransDate = FieldToDateTime(DBRow["TransDate"].ToString());

            ParamList = new ArrayList();
            AddParams(ParamList, "@CompanyId", Companyid);
            AddParams(ParamList, "@CPeriodId", Cperiodid);
            AddParams(ParamList, "StockId", Stk.StockId);
            AddParams(ParamList, "TransDate", Stk.TransDate);
            // The ItemNo of the first returned row, plus one, starts the numbering for this stock
            // and date. Every record written after it increments ItemNo.
            dtItemNo = GetDataTableForParams("StockTrans_Del_VRoot", ParamList);
            Stk.ItemNo = StrToInt(dtItemNo.Rows[0]["ItemNo"].ToString()) + 1;

            Stk.Debit = 0d;
            Stk.Credit = 0d;
            Stk.QEntry = 0d;
            Stk.QExit = 0d;
            Stk.Description = DBRow["Description"].ToString();
            Stk.EmployeeId = StrToInt(DBRow["EmployeeId"].ToString());
            Stk.Root = VRoot;
            Stk.RootId = StrToInt(DBRow["RootId"].ToString());
            Stk.RootReceiptNo = DBRow["RootReceiptNo"].ToString();
            Stk.RootReceiptItemNo = VRootItemNo;

            // Transfers take the incoming or outgoing depot and a fixed transaction type per
            // direction. Other roots use the detail row's own DepotId.
            if (VRoot == rootList.StokTransfer_304 & Giris)
            {
                Stk.DepotId = StrToInt(DBRow["InDepotId"].ToString());
                Stk.TransType = 3549;
            }
            else if (VRoot == rootList.StokTransfer_304 & !Giris)
            {
                Stk.DepotId = StrToInt(DBRow["OutDepotId"].ToString());
                Stk.TransType = 3550;
            }
            else
            {
                Stk.DepotId = StrToInt(DBRow["DepotId"].ToString());
            }

            // Transfer detail rows store the price as Price, other detail tables as UnitPrice.
            if (VRoot == rootList.StokTransfer_304)
                Stk.Price = StrToFloat(DBRow["Price"].ToString());
            else
                Stk.Price = StrToFloat(DBRow["UnitPrice"].ToString());

            Stk.Total = Stk.Price * StrToFloat(DBRow["Amount"].ToString());
            Stk.CurrPrice = Stk.Price;
            // Amounts are recorded in the system currency at rate 1, so CurrPrice equals Price.
            Stk.CurrCode = SystemDoviz;
            Stk.CurrExc = 1;
            Stk.CurrDate = GetDate();
            Stk.Vat = 0;
            Stk.VatTotal = 0;
            // Vat and VatTotal are read only if the joined detail table has those columns, since
            // reading a missing column throws. Otherwise they stay 0.
            if (DBRow.Table.Columns.IndexOf("Vat") > -1)
                Stk.Vat = FieldToFloat(DBRow["Vat"]);
            if (DBRow.Table.Columns.IndexOf("VatTotal") > -1)
                Stk.VatTotal = FieldToFloat(DBRow["VatTotal"]);
            Stk.CurrDate = GetDate();
            Stk.StockLotsId = 0;
            Stk.QEntry = 0d;
            Stk.Debit = 0d;
            Stk.QExit = 0d;
            Stk.Credit = 0d;
            // Only one side is filled. For an entry of Amount 4 at Price 2.5, QEntry is 4, Debit
            // is 10, Credit is 0, and CurrTotal is 10.
            if (Giris)
            {
                Stk.QEntry = StrToFloat(DBRow["Amount"].ToString());
                Stk.Debit = Stk.QEntry * Stk.Price;
            }
            else
            {
                Stk.QExit = StrToFloat(DBRow["Amount"].ToString());
                Stk.Credit = Stk.QExit * Stk.Price;
            }
            Stk.CurrTotal = Stk.Debit + Stk.Credit;

            // Lot rows for the whole document and this stock are fetched, not only those for
            // VRootItemNo.
            dtLots = GetDataTable("select * from StockLotsTrans where " + CompanyWhere() + " AND Root = " + VRoot.ToString() +
                " AND RootId = " + VRootId.ToString() + " AND StockId = " + Stk.StockId.ToString());

            // Each lot overwrites the quantity and the debit or credit with its own Amount, and
            // ItemNo advances after each insert. Other fields carry over from the detail row.
            for (LotsCounter = 0; LotsCounter < dtLots.Rows.Count; LotsCounter++)
            {
                DBRow = ((System.Data.DataRow)(dtLots.Rows[LotsCounter]));
                Stk.StockLotsId = StrToInt(DBRow["StockLotsId"].ToString());
                if (Giris)
                {
                    Stk.QEntry = StrToFloat(DBRow["Amount"].ToString());
                    Stk.Debit = Stk.QEntry * Stk.Price;
                }
                else
                {
                    Stk.QExit = StrToFloat(DBRow["Amount"].ToString());
                    Stk.Credit = Stk.QExit * Stk.Price;
                }
                Stk.CurrTotal = Stk.Debit + Stk.Credit;
                InsertStockTransaction(Stk);
                Stk.ItemNo = Stk.ItemNo + 1;
            }

            // When the stock has no lots, the detail row's own quantity is written once with
            // StockLotsId 0.
            if (dtLots.Rows.Count == 0)
                InsertStockTransaction(Stk);
        }
    }
    /// <summary>
    /// Maps every StockTrans field to an insert parameter for the StockTrans table. Status is
    /// always 0 and CreateDate is the current date from GetDate.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void InsertStockTransaction(StockTrans Stk)
    {
        ArrayList ParamList;
        ParamList = new ArrayList();
        AddParams(ParamList, "@CompanyId", Companyid);
        AddParams(ParamList, "@CPeriodId", Cperiodid);
        AddParams(ParamList, "StockId", Stk.StockId);
        AddParams(ParamList, "ActId", Stk.ActId);
        AddParams(ParamList, "TransDate", Stk.TransDate);
        AddParams(ParamList, "ItemNo", Stk.ItemNo);
        AddParams(ParamList, "@TransType", Stk.TransType);
        // Descriptions longer than 50 characters are cut to their first 50, e.g. 60 characters
        // become 50.
        if (Stk.Description.Length > 50)
            AddParams(ParamList, "Description", Stk.Description.Substring(0, 50));
        else
            AddParams(ParamList, "Description", Stk.Description);
        AddParams(ParamList, "EmployeeId", Stk.EmployeeId);
        AddParams(ParamList, "@Root", Stk.Root);
        AddParams(ParamList, "@RootId", Stk.RootId);
        AddParams(ParamList, "@Status", 0);
        AddParams(ParamList, "StockLotsId", Stk.StockLotsId);
        AddParams(ParamList, "@RootReceiptNo", Stk.RootReceiptNo);
        AddParams(ParamList, "@RootReceiptItemNo", Stk.RootReceiptItemNo);
        AddParams(ParamList, "DepotId", Stk.DepotId);
        AddParams(ParamList, "@QExit", Stk.QExit);
        AddParams(ParamList, "@QEntry", Stk.QEntry);
        AddParams(ParamList, "Price", Stk.Price);
        AddParams(ParamList, "@Total", Stk.Total);
        AddParams(ParamList, "Vat", Stk.Vat);
        AddParams(ParamList, "VatTotal", Stk.VatTotal);
        AddParams(ParamList, "@CurrPrice", Stk.CurrPrice);
        AddParams(ParamList, "@CurrTotal", Stk.CurrTotal);
        AddParams(ParamList, "@CurrCode", Stk.CurrCode);
        AddParams(ParamList, "@CurrExc", Stk.CurrExc);
        AddParams(ParamList, "@CurrDate", Stk.CurrDate);
        AddParams(ParamList, "@CreateDate", GetDate());
        InsertTable("StockTrans", ParamList);
    }
}
