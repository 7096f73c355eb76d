/*
 * Groups plain data types nested in GlbLibSrv: an empty partial StockLotTrans, a field-only
 * ActTrans record, a RootList of fixed integer codes, and a SYSTEMTIME struct. None of them has
 * methods, so other code fills and reads their fields directly. ActTrans and RootList are classes
 * and are shared by reference, while SYSTEMTIME is a value type copied on assignment.
 */
using System;
using System.Runtime.InteropServices;

public partial class GlbLibSrv
{
    public partial class StockLotTrans
    {
    }

    /// <summary>
    /// Mutable record with public fields and no constructor. A fresh instance holds 0 in its
    /// numbers, DateTime.MinValue in both dates and null in all three strings until they are set.
    /// </summary>
    public class ActTrans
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
        public string RootReceiptNo;
    }

    /// <summary>
    /// The codes are instance fields, not constants, so reading one needs a RootList instance, and
    /// any holder of that instance can overwrite it. Each value equals the number ending its name;
    /// for example, StokSayim_325 is 325. Declaration order is not numeric order, so code should
    /// not rely on it.
    /// </summary>
    public class RootList
    {
        public int SatisFatura_101 = 101;
        public int SatisIrsaliye_102 = 102;
        public int SatisSiparis_103 = 103;
        public int SatisIadeFat_104 = 104;
        public int SatisIadeIrs_120 = 120;
        public int SatinalmaFatura_201 = 201;
        public int SatinalmaIrs_202 = 202;
        public int SatinalmaSip_203 = 203;
        public int SatinalmaIadeFat_204 = 204;
        public int StokKarti_301 = 301;
        public int StokGiris_302 = 302;
        public int StokCikis_303 = 303;
        public int StokTransfer_304 = 304;
        public int StokSayim_325 = 325;
        public int StokTalep_315 = 315;
        public int NakitOdeme_403 = 403;
        public int CariGidenHavale_404 = 404;
        public int NakitTahsilat_406 = 406;
        public int CariGelenHavale_407 = 407;
        public int CariVirman_408 = 408;
        public int BankaGelenHavale_602 = 602;
        public int BankaGidenHavale_603 = 603;
        public int BankaVirman_604 = 604;
        public int KrediKartiTahsilat_605 = 605;
        public int KrediKartiOdeme_606 = 606;
        public int BankaGider_611 = 611;
        public int Bankagelir_613 = 613;
        public int KasaNakitOdeme_703 = 703;
        public int KasaNakitTahsilat_707 = 707;
        public int GelirFisi_802 = 802;
        public int GiderFisi_803 = 803;
        public int MusteriCekGiris_503 = 503;
        public int MusteriCekHareket_504 = 504;
        public int FirmaCekGiris_507 = 507;
        public int FirmaCekHareket_508 = 508;
        public int MusteriSenetGiris_511 = 511;
        public int MusteriSenetHareket_512 = 512;
        public int FirmaSenetGiris_515 = 515;
        public int KasaOdemeBanka_704 = 704;
        public int FirmaSenetHareket_516 = 516;
    }

    /// <summary>
    /// Sequential layout keeps the eight 16-bit fields in their declared order, 16 bytes in all.
    /// This matches the Win32 SYSTEMTIME structure, so it can be marshalled to native calls as is.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct SYSTEMTIME
    {
        public short wYear;
        public short wMonth;
        public short wDayOfWeek;
        public short wDay;
        public short wHour;
        public short wMinute;
        public short wSecond;
        public short wMilliseconds;
    }
}
