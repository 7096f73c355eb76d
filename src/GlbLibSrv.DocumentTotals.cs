/*
 * Computes a document's totals from a header row and its detail table, writing results back into
 * both. The first pass over the detail rows sums the gross field, the six-rate line discounts and
 * up to four distinct KDV rates. The header discounts are then spread over each line, and per-line
 * net, extra amount and KDV are set while per-rate bases are collected. Later passes move one cent
 * at a time between rows so that line sums match the header figures. The header's final totals
 * come last, in the document and the converted currency.
 */
using System;
using Newtonsoft.Json;
using System.Data;

using System.Runtime.CompilerServices;
using System.Data.SqlClient;
using System.Windows.Forms;
using static GlbLibSrv;



public partial class GlbLibSrv
{

        /// <summary>
        /// Both parameters are passed by ref, but the method never reassigns them. It only reads
        /// and writes fields of the given header row and of each detail row, so callers see the
        /// results in the objects they passed in.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void BaslikHesapla( ref DataRow drBaslik,  ref DataTable dtFisDetay)
        {
            // These four arrays are parallel and share the same slot index. Slot i holds the KDV
            // rate in KdvOranlari and that rate's base, net, header-level KDV and line-level KDV
            // sum in the others.
            double[] MatrahTutarlari = new double[4];
            double[] NetTutarlari = new double[4];
            double[] KdvOranlari = new double[4];
            double[] HesaplananKdvTutarlari = new double[4];
            double[] SatirKdvTutarlari = new double[4];
            // This array is rebuilt for each row from that row's six discount-rate fields.
            double[] IskontoOranlari;

            double KdvToplami = 0;
            double BrutToplam = 0;
            double ToplamIskonto = 0;
            double SatirIskonto = 0;
            double SatirIskontoToplami = 0;
            double SatirKdv = 0;
            double KalemIskonto = 0;
            double Tutar = 0;
            double EkIskontoOrani = 0;
            double EkTutarToplami = 0;
            double SatirEkTutar = 0;
            double IskontoToplamiHam = 0;
            double DovizToplami = 0;
            double KalanTutar = 0;
            double SatirNet = 0;
            double IsaretliKdvToplami = 0;
            double NetToplam = 0;
            double DovizliToplam = 0;
            double Fark = 0;
            bool SistemDovizi;
            bool OranVar;
            string KolonAdi;
            DataRow curDataRow;
            int intIndis;
            int i;
            int gecis;

            // SistemDovizi decides the currency path at the end of the method. It also decides
            // whether each row's GetString(1508) field is rounded and summed into DovizToplami.
            SistemDovizi = AreStringsEqual(SystemDoviz, GetFieldValue(drBaslik, GetString(934)).ToString());

            // brut toplam, kalem iskontolari ve kdv oranlari
            for (intIndis = 0; intIndis < dtFisDetay.Rows.Count; intIndis++)
            {
                curDataRow = dtFisDetay.Rows[intIndis];
                OranVar = false;
                // Every detail row adds its GetString(954) field to BrutToplam. Nothing is
                // filtered here, so an empty table leaves the gross at zero.
                Tutar = StrToFloat(GetFieldValue(curDataRow, GetString(954)).ToString());
                BrutToplam += Tutar;
                IskontoOranlari = new double[]
                {
                    FieldToFloat(GetFieldValue(curDataRow, GetString(968))),
                    FieldToFloat(GetFieldValue(curDataRow, GetString(990))),
                    FieldToFloat(GetFieldValue(curDataRow, GetString(1012))),
                    FieldToFloat(GetFieldValue(curDataRow, GetString(1034))),
                    FieldToFloat(GetFieldValue(curDataRow, GetString(1056))),
                    FieldToFloat(GetFieldValue(curDataRow, GetString(1078)))
                };
                // ApplyChainedRates turns the row's six rates into one discount amount for this
                // line. The running total is used below as the line-discount part of the header
                // discount.
                KalemIskonto = ApplyChainedRates(Tutar, IskontoOranlari);
                ToplamIskonto += KalemIskonto;

                // Finds the slot already holding this row's KDV rate. A zero rate matches any
                // still-empty slot, so it never takes a slot of its own.
                for (i = 0; i < 4; i++)
                {
                    if (KdvOranlari[i] == FieldToFloat(GetFieldValue(curDataRow, GetString(1100))))
                    {
                        OranVar = true;
                        break;
                    }
                }

                // A new nonzero rate takes the first empty slot. Once all four slots are used, a
                // fifth distinct rate gets no slot, and its rows add nothing to the per-rate
                // arrays below.
                if (!OranVar)
                {
                    for (i = 0; i < 4; i++)
                    {
                        if (KdvOranlari[i] == 0)
                        {
                            KdvOranlari[i] = FieldToFloat(GetFieldValue(curDataRow, GetString(1100)));
                            break;
                        }
                    }
                }
            }

            // The gross is stored in the header here because the loops below read it back through
            // GetString(1110).
            SetFieldValue(drBaslik, GetString(1110), BrutToplam);

            // genel iskontolar
            ToplamIskonto = RoundCurrency(ToplamIskonto);
            // Keep the rounded line-discount total before the header discounts are added. The
            // proportional spread over the lines below divides by gross minus this value.
            KalemIskonto = ToplamIskonto;
            // KalanTutar is what remains after line discounts and the header amount in
            // GetString(1134). Each header rate applies to what is left. Example: gross 1000, line
            // discounts 100, amount 50 and rate 10% give 850, then 85, then 765, and the discount
            // total reaches 235.
            KalanTutar = BrutToplam - ToplamIskonto - FieldToFloat(GetFieldValue(drBaslik, GetString(1134)));
            ToplamIskonto = RoundCurrency(ToplamIskonto + FieldToFloat(GetFieldValue(drBaslik, GetString(1134))));
            Tutar = RoundCurrency(KalanTutar * FieldToFloat(GetFieldValue(drBaslik, GetString(968))) / 100d);
            KalanTutar -= Tutar;
            ToplamIskonto += Tutar;
            // The second header rate applies to KalanTutar after the first. It is followed by the
            // fixed amount in GetString(1166). Continuing the example, 5% of 765 is 38.25, and an
            // amount of 20 brings the total to 293.25. KalanTutar itself is not reduced by this
            // step.
            Tutar = RoundCurrency(KalanTutar * FieldToFloat(GetFieldValue(drBaslik, GetString(990))) / 100d);
            ToplamIskonto = ToplamIskonto + Tutar + FieldToFloat(GetFieldValue(drBaslik, GetString(1166)));
            SetFieldValue(drBaslik, GetString(1198), RoundCurrency(ToplamIskonto));

            // satirlarin hesaplanmasi
            for (intIndis = 0; intIndis < dtFisDetay.Rows.Count; intIndis++)
            {
                // The second pass rebuilds the line discount from the same six rates and stores
                // the post-line-discount amount in GetString(1224). That field is overwritten
                // again further down.
                curDataRow = dtFisDetay.Rows[intIndis];
                Tutar = FieldToFloat(GetFieldValue(curDataRow, GetString(954)));
                IskontoOranlari = new double[]
                {
                    FieldToFloat(GetFieldValue(curDataRow, GetString(968))),
                    FieldToFloat(GetFieldValue(curDataRow, GetString(990))),
                    FieldToFloat(GetFieldValue(curDataRow, GetString(1012))),
                    FieldToFloat(GetFieldValue(curDataRow, GetString(1034))),
                    FieldToFloat(GetFieldValue(curDataRow, GetString(1056))),
                    FieldToFloat(GetFieldValue(curDataRow, GetString(1078)))
                };
                SatirIskonto = ApplyChainedRates(Tutar, IskontoOranlari);
                Tutar -= SatirIskonto;
                SetFieldValue(curDataRow, GetString(1224), Tutar);

                if (FieldToFloat(GetFieldValue(drBaslik, GetString(1110))) - ToplamIskonto > 0)
                {
                    SatirIskonto += Tutar * FieldToFloat(GetFieldValue(drBaslik, GetString(1134)).ToString()) / (FieldToFloat(GetFieldValue(drBaslik, GetString(1110))) - KalemIskonto);
                }
                else if (dtFisDetay.Rows.Count == 1 && !ApproximatelyEqual(FieldToFloat(GetFieldValue(drBaslik, GetString(1110))), KalemIskonto))
                {
                    SatirIskonto += Tutar * FieldToFloat(GetFieldValue(drBaslik, GetString(1134))) / (FieldToFloat(GetFieldValue(drBaslik, GetString(1110))) - KalemIskonto);
                }

                // The two header rates apply in turn to what remains of this line after the
                // discounts so far. Example: 500 with 140 already taken leaves 360, and 10% adds
                // 36; then 324 at 5% adds 16.2, leaving 307.8.
                Tutar = FieldToFloat(GetFieldValue(curDataRow, GetString(954))) - SatirIskonto;
                SatirIskonto += Tutar * FieldToFloat(GetFieldValue(drBaslik, GetString(968))) / 100d;
                Tutar = FieldToFloat(GetFieldValue(curDataRow, GetString(954))) - SatirIskonto;
                SatirIskonto += Tutar * FieldToFloat(GetFieldValue(drBaslik, GetString(990))) / 100d;
                Tutar = FieldToFloat(GetFieldValue(curDataRow, GetString(954))) - SatirIskonto;

                // The fixed header amount GetString(1166) becomes a ratio over what remained
                // before it. In the header example this is 20 / (1000 − 273.25), about 0.0275.
                // When nothing positive is left, the ratio is 1, so the whole remainder of the
                // line is discounted.
                if (FieldToFloat(GetFieldValue(drBaslik, GetString(1110))) - ToplamIskonto > 0)
                    EkIskontoOrani = FieldToFloat(GetFieldValue(drBaslik, GetString(1166))) / (FieldToFloat(GetFieldValue(drBaslik, GetString(1110))) - (ToplamIskonto - FieldToFloat(GetFieldValue(drBaslik, GetString(1166)))));
                else
                    EkIskontoOrani = 1;

                if (EkIskontoOrani > 0)
                    SatirIskonto += Tutar * EkIskontoOrani;

                SatirNet = FieldToFloat(GetFieldValue(curDataRow, GetString(954))) - SatirIskonto;

                // A positive GetString(1244) takes the per-unit route. GetString(1284) is derived
                // from the net and the GetString(1244) value, with KDV removed first when the
                // GetString(1264) flag is set. GetString(1224) then becomes that result times the
                // GetString(1244) value, rounded.
                if (FieldToFloat(GetFieldValue(curDataRow, GetString(1244))) > 0)
                {
                    if (FieldToBoolean(GetFieldValue(curDataRow, GetString(1264))))
                        SetFieldValue(curDataRow, GetString(1284), ExcludeVatPercent(SatirNet / FieldToFloat(GetFieldValue(curDataRow, GetString(1244))), FieldToFloat(GetFieldValue(curDataRow, GetString(1100)))));
                    else
                        SetFieldValue(curDataRow, GetString(1284), Bolme(SatirNet, FieldToFloat(GetFieldValue(curDataRow, GetString(1244)))));

                    SetFieldValue(curDataRow, GetString(1224), RoundCurrency(FieldToFloat(GetFieldValue(curDataRow, GetString(1284))) * FieldToFloat(GetFieldValue(curDataRow, GetString(1244)))));
                    SatirEkTutar = RoundCurrency(CalculatePercentFromText(GetFieldValue(curDataRow, GetString(1224)), FieldToFloat(GetFieldValue(curDataRow, GetString(1304)))));

                    // This test uses the unrounded product of GetString(1284) and GetString(1244),
                    // not the rounded GetString(1224). The KDV amount itself is computed from
                    // GetString(1224) plus the extra amount.
                    if ((FieldToFloat(GetFieldValue(curDataRow, GetString(1284))) * FieldToFloat(GetFieldValue(curDataRow, GetString(1244))) + SatirEkTutar) * FieldToFloat(GetFieldValue(curDataRow, GetString(1100))) < 0.5)
                        SatirKdv = 0;
                    else
                        SatirKdv = RoundCurrency((FieldToFloat(GetFieldValue(curDataRow, GetString(1224))) + SatirEkTutar) * FieldToFloat(GetFieldValue(curDataRow, GetString(1100))) / 100d);
                }
                else
                {
                    // Without a positive GetString(1244) value, the net is stored directly, or
                    // with KDV removed when the GetString(1264) flag is set. Line KDV then comes
                    // from it plus the extra amount, with no lower limit.
                    if (FieldToBoolean(GetFieldValue(curDataRow, GetString(1264))))
                        SetFieldValue(curDataRow, GetString(1224), ExcludeVatPercent(SatirNet, FieldToFloat(GetFieldValue(curDataRow, GetString(1100)))));
                    else
                        SetFieldValue(curDataRow, GetString(1224), SatirNet);

                    SatirEkTutar = RoundCurrency(CalculatePercentFromText(GetFieldValue(curDataRow, GetString(1224)), FieldToFloat(GetFieldValue(curDataRow, GetString(1304)))));
                    SatirKdv = RoundCurrency((FieldToFloat(GetFieldValue(curDataRow, GetString(1224))) + SatirEkTutar) * FieldToFloat(GetFieldValue(curDataRow, GetString(1100))) / 100d);
                }

                SetFieldValue(curDataRow, GetString(1328), SatirEkTutar);
                SetFieldValue(curDataRow, GetString(1362), RoundCurrency(SatirKdv));
                SetFieldValue(curDataRow, GetString(1382), RoundCurrency(SatirIskonto));
                // SatirIskontoToplami sums the rounded line discounts, while IskontoToplamiHam
                // sums the unrounded ones. The loop after the pass compares the two.
                SatirIskontoToplami += FieldToFloat(GetFieldValue(curDataRow, GetString(1382)));

                // GetString(1430) is the rounded line discount divided by GetString(1412). It is
                // written only when that divisor is positive, and otherwise left as it was.
                if (FieldToFloat(GetFieldValue(curDataRow, GetString(1412))) > 0)
                    SetFieldValue(curDataRow, GetString(1430), FieldToFloat(GetFieldValue(curDataRow, GetString(1382))) / FieldToFloat(GetFieldValue(curDataRow, GetString(1412))));

                IskontoToplamiHam += SatirIskonto;

                // A row whose date equals TarihBos() inherits the header's date.
                if (FieldToDateTime(GetFieldValue(curDataRow, GetString(1468))) == TarihBos())
                    SetFieldValue(curDataRow, GetString(1468), FieldToDateTime(GetFieldValue(drBaslik, GetString(1468))));

                if (SistemDovizi)
                {
                    SetFieldValue(curDataRow, GetString(1508), RoundCurrency(FieldToFloat(GetFieldValue(curDataRow, GetString(1508)))));
                    DovizToplami += FieldToFloat(GetFieldValue(curDataRow, GetString(1508)));
                }

                // KDV of flagged rows is tracked on its own. It is subtracted again in the header
                // total, and the cent steps below keep it in step.
                if (FieldToBoolean(GetFieldValue(curDataRow, GetString(1264))))
                    IsaretliKdvToplami += SatirKdv;

                EkTutarToplami += SatirEkTutar;

                // kdv oranlarina gore toplamlar
                for (i = 0; i < 4; i++)
                {
                    // Accumulates per-rate totals only into the slot whose rate equals this row's.
                    // Rows with a positive GetString(1244) use the unrounded product for the base,
                    // but the rounded GetString(1224) for the net. The gap between the two is what
                    // the net cent loop later closes.
                    if (KdvOranlari[i] != FieldToFloat(GetFieldValue(curDataRow, GetString(1100))))
                        continue;

                    if (FieldToFloat(GetFieldValue(curDataRow, GetString(1244))) > 0)
                        MatrahTutarlari[i] = MatrahTutarlari[i] + FieldToFloat(GetFieldValue(curDataRow, GetString(1284))) * FieldToFloat(GetFieldValue(curDataRow, GetString(1244))) + SatirEkTutar;
                    else
                        MatrahTutarlari[i] = MatrahTutarlari[i] + FieldToFloat(GetFieldValue(curDataRow, GetString(1224))) + SatirEkTutar;

                    NetTutarlari[i] = NetTutarlari[i] + FieldToFloat(GetFieldValue(curDataRow, GetString(1224))) + SatirEkTutar;
                    SatirKdvTutarlari[i] = RoundCurrency(SatirKdvTutarlari[i] + FieldToFloat(GetFieldValue(curDataRow, GetString(1362))));
                }

                // KolonAdi is the GetString(1244) name with this row's GetString(1530) text
                // appended. When the table has a GetString(1552) column and the composed field is
                // positive, the product of the two is added. Otherwise the row's GetString(954)
                // field is added.
                KolonAdi = (string)ConcatStrings(GetString(1244), GetFieldValue(curDataRow, GetString(1530)).ToString());
                if (GetColumnIndex(dtFisDetay.Columns, GetString(1552)) == -1)
                    DovizliToplam += FieldToFloat(GetFieldValue(curDataRow, GetString(954)));
                else if (FieldToFloat(GetFieldValue(curDataRow, KolonAdi)) > 0)
                    DovizliToplam += FieldToFloat(GetFieldValue(curDataRow, KolonAdi)) * FieldToFloat(GetFieldValue(curDataRow, GetString(1552)));
                else
                    DovizliToplam += FieldToFloat(GetFieldValue(curDataRow, GetString(954)));
            }

            // Replaces the header discount written earlier with the rounded sum of the unrounded
            // line discounts.
            SetFieldValue(drBaslik, GetString(1198), RoundCurrency(IskontoToplamiHam));

            // iskonto yuvarlama farki ilk uygun satira yazilir
            intIndis = 0;
            // The first row with a positive discount takes the whole rounding difference between
            // the header and the rounded line discounts. Setting SatirIskontoToplami to the header
            // value ends the loop after that single change.
            while (intIndis < dtFisDetay.Rows.Count && SatirIskontoToplami != FieldToFloat(GetFieldValue(drBaslik, GetString(1198))))
            {
                curDataRow = dtFisDetay.Rows[intIndis];
                intIndis++;
                if (FieldToFloat(GetFieldValue(curDataRow, GetString(1382))) > 0)
                {
                    SetFieldValue(curDataRow, GetString(1382), FieldToFloat(GetFieldValue(curDataRow, GetString(1382))) + (FieldToFloat(GetFieldValue(drBaslik, GetString(1198))) - SatirIskontoToplami));
                    SatirIskontoToplami = FieldToFloat(GetFieldValue(drBaslik, GetString(1198)));
                }
            }

            SetFieldValue(drBaslik, GetString(1110), BrutToplam);

            // kdv'leri hesapla
            KdvToplami = 0;
            for (i = 0; i < 4; i++)
            {
                // Per-rate KDV is computed once from each slot's summed base. Empty slots hold
                // rate 0 and add nothing. Both the header KDV total and each slot's target come
                // from this step.
                KdvToplami += RoundCurrency(MatrahTutarlari[i] * KdvOranlari[i] / 100d);
                HesaplananKdvTutarlari[i] = RoundCurrency(MatrahTutarlari[i] * KdvOranlari[i] / 100d);
            }

            // satir kdv'lerindeki kurus farklarini dagit
            for (gecis = 1; gecis < 3; gecis++)
            {
                // Two passes step matching rows by one cent toward the slot's target until the
                // rounded sums match. Example, assuming RoundCurrency rounds to cents: three lines
                // of 10.03 at 18% each round to 1.81, summing 5.43, while 30.09 gives 5.42. The
                // first row drops to 1.80.
                for (i = 0; i < 4; i++)
                {
                    if (KdvOranlari[i] == 0)
                        continue;

                    for (intIndis = 0; intIndis < dtFisDetay.Rows.Count; intIndis++)
                    {
                        curDataRow = dtFisDetay.Rows[intIndis];

                        // The first pass skips unflagged rows whose KDV is not positive, so they
                        // are adjusted only if the second pass still finds a difference.
                        if ((FieldToFloat(GetFieldValue(curDataRow, GetString(1362))) <= 0 && gecis == 1 && !FieldToBoolean(GetFieldValue(curDataRow, GetString(1264))))
                            || RoundCurrency(HesaplananKdvTutarlari[i]) == RoundCurrency(SatirKdvTutarlari[i]))
                        {
                            continue;
                        }

                        if (KdvOranlari[i] == FieldToFloat(GetFieldValue(curDataRow, GetString(1100))) && HesaplananKdvTutarlari[i] != 0)
                        {
                            if (SatirKdvTutarlari[i] > HesaplananKdvTutarlari[i])
                            {
                                SetFieldValue(curDataRow, GetString(1362), FieldToFloat(GetFieldValue(curDataRow, GetString(1362))) - 0.01);
                                SatirKdvTutarlari[i] = SatirKdvTutarlari[i] - 0.01;
                                if (FieldToBoolean(GetFieldValue(curDataRow, GetString(1264))))
                                    IsaretliKdvToplami -= 0.01;
                            }
                            else
                            {
                                SetFieldValue(curDataRow, GetString(1362), FieldToFloat(GetFieldValue(curDataRow, GetString(1362))) + 0.01);
                                SatirKdvTutarlari[i] = SatirKdvTutarlari[i] + 0.01;
                                if (FieldToBoolean(GetFieldValue(curDataRow, GetString(1264))))
                                    IsaretliKdvToplami += 0.01;
                            }
                        }

                        if (RoundCurrency(HesaplananKdvTutarlari[i]) == RoundCurrency(SatirKdvTutarlari[i]))
                            break;
                    }
                }
            }

            // satir netlerindeki kurus farklarini dagit
            for (i = 0; i < 4; i++)
            {
                if (KdvOranlari[i] == 0)
                    continue;

                // Walks rows from last to first, moving each matching row's GetString(1224) by one
                // cent toward the slot's base. Once the rounded net and base agree, the remaining
                // rows are skipped.
                for (intIndis = dtFisDetay.Rows.Count - 1; intIndis > -1; intIndis--)
                {
                    curDataRow = dtFisDetay.Rows[intIndis];

                    if (RoundCurrency(NetTutarlari[i]) == RoundCurrency(MatrahTutarlari[i]))
                        continue;
                    if (KdvOranlari[i] != FieldToFloat(GetFieldValue(curDataRow, GetString(1100))))
                        continue;
                    if (HesaplananKdvTutarlari[i] == 0)
                        continue;

                    if (NetTutarlari[i] > MatrahTutarlari[i])
                    {
                        SetFieldValue(curDataRow, GetString(1224), FieldToFloat(GetFieldValue(curDataRow, GetString(1224))) - 0.01);
                        NetTutarlari[i] = NetTutarlari[i] - 0.01;
                    }
                    else
                    {
                        SetFieldValue(curDataRow, GetString(1224), FieldToFloat(GetFieldValue(curDataRow, GetString(1224))) + 0.01);
                        NetTutarlari[i] = NetTutarlari[i] + 0.01;
                    }
                }
            }

            SetFieldValue(drBaslik, GetString(1566), KdvToplami);
            // The header's GetString(1582) is gross minus the header discount. It is the target
            // for the net-sum check below.
            SetFieldValue(drBaslik, GetString(1582), FieldToFloat(GetFieldValue(drBaslik, GetString(1110))) - FieldToFloat(GetFieldValue(drBaslik, GetString(1198))));

            for (intIndis = 0; intIndis < dtFisDetay.Rows.Count; intIndis++)
            {
                curDataRow = dtFisDetay.Rows[intIndis];
                // Flagged rows count their KDV inside the net sum compared against the header.
                if (FieldToBoolean(GetFieldValue(curDataRow, GetString(1264))))
                    NetToplam = NetToplam + FieldToFloat(GetFieldValue(curDataRow, GetString(1224))) + FieldToFloat(GetFieldValue(curDataRow, GetString(1362)));
                else
                    NetToplam += FieldToFloat(GetFieldValue(curDataRow, GetString(1224)));
            }

            // net toplam farkini satirlara dagit
            intIndis = 0;
            // One walk over the rows moves each row with a positive GetString(1224) by one cent
            // toward the header figure. It stops once they are approximately equal, so each row
            // changes by at most one cent.
            while (!ApproximatelyEqual(NetToplam, FieldToFloat(GetFieldValue(drBaslik, GetString(1582)))) && intIndis < dtFisDetay.Rows.Count)
            {
                curDataRow = dtFisDetay.Rows[intIndis];
                intIndis++;
                if (FieldToFloat(GetFieldValue(curDataRow, GetString(1224))) > 0)
                {
                    if (NetToplam > FieldToFloat(GetFieldValue(drBaslik, GetString(1582))))
                        Fark = -0.01;
                    else
                        Fark = 0.01;

                    NetToplam += Fark;
                    SetFieldValue(curDataRow, GetString(1224), FieldToFloat(GetFieldValue(curDataRow, GetString(1224))) + Fark);
                }
            }

            SetFieldValue(drBaslik, GetString(1606), EkTutarToplami);

            // GetString(1658) scales the KDV total by the ratio of GetString(1686) to
            // GetString(1636). It is zero unless both the KDV total and GetString(1636) are
            // positive.
            if (KdvToplami > 0 && FieldToFloat(GetFieldValue(drBaslik, GetString(1636))) > 0)
                SetFieldValue(drBaslik, GetString(1658), RoundCurrency(KdvToplami * (FieldToFloat(GetFieldValue(drBaslik, GetString(1686))) / FieldToFloat(GetFieldValue(drBaslik, GetString(1636))))));
            else
                SetFieldValue(drBaslik, GetString(1658), 0d);

            // GetString(1734) is a percentage of the gross from the header rate GetString(1710).
            // It is zero when that rate is not positive.
            if (FieldToFloat(GetFieldValue(drBaslik, GetString(1710))) > 0)
                SetFieldValue(drBaslik, GetString(1734), RoundCurrency(BrutToplam * FieldToFloat(GetFieldValue(drBaslik, GetString(1710))) / 100d));
            else
                SetFieldValue(drBaslik, GetString(1734), (object)0);

            // The header GetString(954) total is built from gross, discount and flagged-row KDV,
            // plus KDV total and extra-amount total. It then subtracts the two amounts above and
            // adds GetString(1750).
            SetFieldValue(drBaslik, GetString(954),
                FieldToFloat(GetFieldValue(drBaslik, GetString(1110)))
                - FieldToFloat(GetFieldValue(drBaslik, GetString(1198)))
                - IsaretliKdvToplami
                + FieldToFloat(GetFieldValue(drBaslik, GetString(1566)))
                + FieldToFloat(GetFieldValue(drBaslik, GetString(1606)))
                - (FieldToFloat(GetFieldValue(drBaslik, GetString(1658))) + FieldToFloat(GetFieldValue(drBaslik, GetString(1734))))
                + FieldToFloat(GetFieldValue(drBaslik, GetString(1750))));

            // In the system currency, the converted figure is rebuilt from the rounded row values
            // of GetString(1508) times the header's GetString(1412). Otherwise the per-row sum
            // from the second pass is kept.
            if (SistemDovizi)
                DovizliToplam = DovizToplami * FieldToFloat(GetFieldValue(drBaslik, GetString(1412)));

            DovizliToplam = DovizliToplam
                - FieldToFloat(GetFieldValue(drBaslik, GetString(1198)))
                - IsaretliKdvToplami
                + FieldToFloat(GetFieldValue(drBaslik, GetString(1566)))
                + FieldToFloat(GetFieldValue(drBaslik, GetString(1606)))
                - (FieldToFloat(GetFieldValue(drBaslik, GetString(1658))) + FieldToFloat(GetFieldValue(drBaslik, GetString(1734))));

            SetFieldValue(drBaslik, GetString(954), TruncateToDigits(FieldToFloat(GetFieldValue(drBaslik, GetString(954))), 2));

            // In the system currency, GetString(1508) copies the final GetString(954) total.
            // Otherwise it is the converted figure divided by GetString(1412), and it is left
            // unchanged when that value is not positive.
            if (AreStringsEqual(GetFieldValue(drBaslik, GetString(934)).ToString(), SystemDoviz))
            {
                SetFieldValue(drBaslik, GetString(1508), FieldToFloat(GetFieldValue(drBaslik, GetString(954))));
            }
            else if (FieldToFloat(GetFieldValue(drBaslik, GetString(1412))) > 0)
            {
                SetFieldValue(drBaslik, GetString(1508), TruncateToDigits(DovizliToplam, 2) / FieldToFloat(GetFieldValue(drBaslik, GetString(1412))));
            }
        }


    }
