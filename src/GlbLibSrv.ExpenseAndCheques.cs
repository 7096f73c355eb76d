/*
 * Turns cash, expense, cheque-slip and cheque-movement objects into parameter lists and writes
 * each one as a single row through InsertTable, stamping it with the current Companyid and, for
 * most tables, Cperiodid. GiderHareketOlustur is the one public path that builds a record itself.
 * It checks the table name and reads the highest-numbered row for the given root from that table.
 * SetTransTypeDebitCredit then splits that row's TOTAL into debit or credit, the entry is numbered
 * after the existing ones for the same expense item and date, and InsertExprevTrans writes it.
 * Both of its queries store their result in the shared dsTemp field, so each read replaces the one
 * before.
 */
using System;
using System.Collections;
using System.Data;

public partial class GlbLibSrv {

    /// <summary>
    /// Copies each CashTrans field to the column of the same name and adds the company and period
    /// keys, then inserts one row into CashTrans.
    /// </summary>
    void InsertCashTrans(CashTrans o) {
        ArrayList p;
        p = new ArrayList();
        AddParams(p,"COMPANYID",Companyid);
        AddParams(p,"PERIODID",Cperiodid);
        AddParams(p,"CASHID", o.CashId);
        AddParams(p,"ACTID", o.ActId);
        AddParams(p,"BANKID", o.BankId);
        AddParams(p,"TXNDATE", o.TransDate);
        AddParams(p,"ITEMNO", o.ItemNo);
        AddParams(p,"TRANSTYPE", o.TransType);
        AddParams(p,"DESCRIPTION", o.Description);
        AddParams(p,"ROOTRECEIPTNO", o.RootReceiptNo);
        AddParams(p,"ROOTRECEIPTITEMNO", o.RootReceiptItemNo);
        AddParams(p,"ROOT", o.Root);
        AddParams(p,"ROOTID", o.RootId);
        AddParams(p,"DEBIT", o.Debit);
        AddParams(p,"CREDIT", o.Credit);
        AddParams(p,"CURRDEBIT", o.CurrDebit);
        AddParams(p,"CURRCREDIT", o.CurrCredit);
        AddParams(p,"CURRCODE", o.CurrCode);
        AddParams(p,"CURREXC", o.CurrExc);
        AddParams(p,"CURRDATE", o.CurrDate);
        AddParams(p,"CURRCODETRANS", o.CurrCodeTrans);
        InsertTable("CashTrans", p);
        p.Clear();
        AddParams(p,"COMPANYID",Companyid);
        AddParams(p,"CASHID", o.CashId);
        AddParams(p,"DEBIT", o.Debit);
        AddParams(p,"CREDIT", o.Credit);
    }

    public void GiderHareketOlustur(string VTableName, int VRoot, int VRootId) {
        double Total;
        DataRow dr;
        ExprevTrans th;
        ArrayList alParams;

        Total = 0;
        // The table name is joined into the SQL text rather than passed as a parameter, so it must
        // pass IsPlainIdentifier before any query runs; otherwise an ArgumentException naming
        // VTableName is thrown.
        if (!IsPlainIdentifier(VTableName))
            throw new ArgumentException("Invalid table name.", "VTableName");
        alParams = new ArrayList();
        AddParams(alParams, "COMPANYID", Companyid);
        AddParams(alParams, "CPERIODID", Cperiodid);
        AddParams(alParams, "ROOT", VRoot);
        AddParams(alParams, "ROOTID", VRootId);
        // Sorting by ITEMNO descending puts the row with the highest item number for this root in
        // Rows[0]; at least one row must match, or the Rows[0] lookup throws.
        dsTemp = GetDataTableForParams("SELECT * FROM " + VTableName + " WHERE COMPANYID=@COMPANYID AND CPERIODID=@CPERIODID AND ROOT=@ROOT AND ROOTID=@ROOTID ORDER BY ITEMNO DESC", alParams);
        dr = dsTemp.Rows[0];
        Total = FieldToFloat(dr["TOTAL"]);

        th = new ExprevTrans();
        // SetTransTypeDebitCredit fills TransType, Debit and Credit from the root kind and Total;
        // when it returns false the method ends without inserting anything.
        if (!SetTransTypeDebitCredit(VRoot, "CS", ref th.TransType, ref th.Debit, ref th.Credit, Total))
            return;

        th.ExprevId = StrToInt(dr["EXPREVID"].ToString());
        th.TransDate = StrToDateTime(dr["TRANSDATE"].ToString());
        th.ActId = StrToInt(dr["ACTID"].ToString());

        alParams = new ArrayList();
        AddParams(alParams, "COMPANYID", Companyid);
        AddParams(alParams, "CPERIODID", Cperiodid);
        AddParams(alParams, "EXPREVID", th.ExprevId);
        AddParams(alParams, "TRANSDATE", th.TransDate);
        // This query overwrites dsTemp, so from here on only dr still holds the source row.
        dsTemp = GetDataTableForParams("SELECT MAX(ITEMNO) AS ITEMNO FROM EXPREVTRANS WHERE COMPANYID=@COMPANYID AND CPERIODID=@CPERIODID AND EXPREVID=@EXPREVID AND TRANSDATE=@TRANSDATE", alParams);

        // The next item number is one past the highest ITEMNO of this expense item on this date,
        // so the first entry gets 1.
        th.ItemNo = StrToInt(dsTemp.Rows[0]["ITEMNO"].ToString()) + 1;
        th.Root = VRoot;
        th.RootId = VRootId;
        // The receipt reference comes from the source row's REFNO, and the receipt item number is
        // fixed at 1.
        th.RootReceiptNo = dr["REFNO"].ToString();
        th.RootReceiptItemNo = 1;
        th.Description = dr["DESCRIPTION"].ToString();
        th.CurrCode = dr["CURRCODE"].ToString();
        // The transaction currency is the source currency, and the currency amounts equal the
        // local ones: a Total of 150 placed on the debit side gives Debit and CurrDebit of 150,
        // with CurrExc stored only as the rate.
        th.CurrCodeTrans = th.CurrCode;
        th.CurrDate = StrToDateTime(dr["CURRDATE"].ToString());
        th.CurrExc = StrToFloat(dr["CURREXC"].ToString());
        th.CurrDebit = th.Debit;
        th.CurrCredit = th.Credit;

        InsertExprevTrans(th);
    }

    /// <summary>
    /// Accepts a non-empty name that does not start with a digit and whose characters are all
    /// letters, digits or underscore; char.IsLetterOrDigit also counts non-ASCII letters. For
    /// example "EXPREV_1" passes, while "1EXP", "EXP REV" and null fail.
    /// </summary>
    private static bool IsPlainIdentifier(string name) {
        if (string.IsNullOrEmpty(name) || char.IsDigit(name[0]))
            return false;
        foreach (char c in name) {
            if (!(char.IsLetterOrDigit(c) || c == '_'))
                return false;
        }
        return true;
    }

    /// <summary>
    /// Copies each ExprevTrans field to the matching EXPREVTRANS column under the current company
    /// and period, and inserts one row.
    /// </summary>
    void InsertExprevTrans(ExprevTrans o) {
        ArrayList list = new ArrayList();
        AddParams(list, "COMPANYID",Companyid);
        AddParams(list, "CPERIODID",Cperiodid);
        AddParams(list, "CASHID",o.CashId);
        AddParams(list, "ACTID",o.ActId);
        AddParams(list, "EXPREVID",o.ExprevId);
        AddParams(list, "TRANSDATE",o.TransDate);
        AddParams(list, "ITEMNO",o.ItemNo);
        AddParams(list, "TRANSTYPE",o.TransType);
        AddParams(list, "DESCRIPTION",o.Description);
        AddParams(list, "ROOTRECEIPTNO",o.RootReceiptNo);
        AddParams(list, "ROOTRECEIPTITEMNO",o.RootReceiptItemNo);
        AddParams(list, "ROOT",o.Root);
        AddParams(list, "ROOTID",o.RootId);
        AddParams(list, "DEBIT",o.Debit);
        AddParams(list, "CREDIT",o.Credit);
        AddParams(list, "CURRDEBIT",o.CurrDebit);
        AddParams(list, "CURRCREDIT",o.CurrCredit);
        AddParams(list, "CURRCODE",o.CurrCode);
        AddParams(list, "CURREXC",o.CurrExc);
        AddParams(list, "CURRDATE",o.CurrDate);
        AddParams(list, "CURRCODETRANS",o.CurrCodeTrans);
        InsertTable("EXPREVTRANS", list);
        list.Clear();
        AddParams(list, "COMPANYID",Companyid);
        AddParams(list, "EXPREVID",o.ExprevId);
        AddParams(list, "DEBIT",o.Debit);
        AddParams(list, "CREDIT",o.Credit);
    }

    public void CariHareketOlustur(DataRow dr, int VRoot, double Total) {
        // Overload that passes 0 as the fourth argument of the four-parameter CariHareketOlustur.
        CariHareketOlustur(dr, VRoot, Total, 0);
    }

    /// <summary>
    /// Writes one cheque-slip header row into CS, keyed by CSID and CSNO. The row carries due-date,
    /// endorsement, risk and bank fields, and no item number is set.
    /// </summary>
    void InsertChequeSlip(ChequeSlip o) {
        ArrayList list = new ArrayList();
        AddParams(list, "COMPANYID",Companyid);
        AddParams(list, "CASHID",o.CashId);
        AddParams(list, "ACTID",o.ActId);
        AddParams(list, "CSID",o.CSId);
        AddParams(list, "CSNO",o.CSNo);
        AddParams(list, "TRANSDATE",o.TransDate);
        AddParams(list, "ROOTRECEIPTNO",o.RootReceiptNo);
        AddParams(list, "ROOTRECEIPTITEMNO",o.RootReceiptItemNo);
        AddParams(list, "ROOT",o.Root);
        AddParams(list, "ROOTID",o.RootId);
        AddParams(list, "CURRCODE",o.CurrCode);
        AddParams(list, "CURREXC",o.CurrExc);
        AddParams(list, "CURRDATE",o.CurrDate);
        AddParams(list, "CURRCODETRANS",o.CurrCodeTrans);
        AddParams(list, "TOTAL",o.Total);
        AddParams(list, "CURRTOTAL",o.CurrTotal);
        AddParams(list, "DUEDATE",o.DueDate);
        AddParams(list, "DUEDAY",o.DueDay);
        AddParams(list, "DUEOPSDATE",o.DueopsDate);
        AddParams(list, "LASTPOS",o.LastPos);
        AddParams(list, "SELFENDORSE",o.Selfendorse);
        AddParams(list, "REVRISK",o.Revrisk);
        AddParams(list, "BANKNAME",o.BankName);
        AddParams(list, "BANKCHECKNO",o.BankCheckno);
        AddParams(list, "CSTYPE",o.Cstype);
        AddParams(list, "CPERIODID",Cperiodid);
        InsertTable("CS", list);
    }

    /// <summary>
    /// Writes one movement row for a cheque slip into CSTrans, keyed by CSID, TRANSDATE and ITEMNO.
    /// The slip's totals and LASTPOS are repeated on each movement.
    /// </summary>
    void InsertChequeSlipTrans(CSTrans o) {
        ArrayList list = new ArrayList();
        AddParams(list, "COMPANYID",Companyid);
        AddParams(list, "CASHID",o.CashId);
        AddParams(list, "ACTID",o.ActId);
        AddParams(list, "CSID",o.CSId);
        AddParams(list, "TRANSDATE",o.TransDate);
        AddParams(list, "ITEMNO",o.ItemNo);
        AddParams(list, "ROOTRECEIPTNO",o.RootReceiptNo);
        AddParams(list, "ROOTRECEIPTITEMNO",o.RootReceiptItemNo);
        AddParams(list, "ROOT",o.Root);
        AddParams(list, "ROOTID",o.RootId);
        AddParams(list, "CURRCODE",o.CurrCode);
        AddParams(list, "CURREXC",o.CurrExc);
        AddParams(list, "CURRDATE",o.CurrDate);
        AddParams(list, "CURRCODETRANS",o.CurrCodeTrans);
        AddParams(list, "TOTAL",o.Total);
        AddParams(list, "CURRTOTAL",o.CurrTotal);
        AddParams(list, "LASTPOS",o.LastPos);
        InsertTable("CSTrans", list);
        list.Clear();
        AddParams(list, "COMPANYID",Companyid);
        AddParams(list, "CASHID",o.CashId);
        AddParams(list, "DEBIT",o.Total);
        AddParams(list, "CREDIT",0);
    }
}
