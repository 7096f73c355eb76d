/*
 * Tests GlbLibSrv helpers that need no database: money rounding and percentages, and text, number
 * and date conversions. They also cover settings files beside the program, system.ini, the log,
 * pixel access through LockBitmap and GIF encoding. Every file is written under
 * Application.StartupPath or a temp folder with a fresh GUID in its name, so runs never reuse a
 * file.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using DataAccess;
using Xunit;

public class MoneyRulesTests
{
    private readonly GlbLibSrv lib = new GlbLibSrv();

    /// <summary>
    /// Sets the invariant culture so "12.7" parses the same on any machine; StrToFloatWithDesSep is
    /// still expected to take a comma as decimal separator.
    /// </summary>
    public MoneyRulesTests() { Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture; }

    [Fact]
    public void RoundCurrencyRoundsHalfUpOnCents()
    {
        // 2.345 rounds up to 2.35 and 2.344 down to 2.34; TruncateToDigits is expected to round as
        // well, giving 1.24 for 1.236.
        Assert.Equal(2.35, lib.RoundCurrency(2.345));
        Assert.Equal(2.34, lib.RoundCurrency(2.344));
        Assert.Equal(1.24, lib.TruncateToDigits(1.236, 2));
        Assert.Equal(1.23, lib.TruncateToDigits(1.234, 2));
    }

    [Fact]
    public void RatesAndPercentages()
    {
        // Rates apply in turn to what remains: 10% of 100 is 10, 5% of the remaining 90 is 4.5,
        // total 14.5; an empty rate list gives 0.
        Assert.Equal(14.5, lib.ApplyChainedRates(100, new double[] { 10, 5 }));
        Assert.Equal(0, lib.ApplyChainedRates(100, new double[0]));
        // Removing 18% VAT from 118 is 118 / 1.18 = 100, compared to six decimals because the
        // division is not exact in binary.
        Assert.Equal(100, lib.ExcludeVatPercent(118, 18), 6);
        Assert.Equal(50, lib.ExcludeVatPercent(50, 0));
        Assert.Equal(18, lib.CalculatePercent(100, 18));
        // A negative base gives 0 rather than -18; the text form parses "50" first, and 18% of 50
        // is 9.
        Assert.Equal(0, lib.CalculatePercent(-100, 18));
        Assert.Equal(9, lib.CalculatePercentFromText("50", 18));
        // Bolme returns 0 for a zero divisor instead of infinity, and Frac keeps the sign of the
        // fractional part.
        Assert.Equal(0, lib.Bolme(5, 0));
        Assert.Equal(2.5, lib.Bolme(5, 2));
        Assert.Equal(-0.25, lib.Frac(-1.25));
    }

    [Fact]
    public void Comparisons()
    {
        Assert.True(lib.ApproximatelyEqual(1.00000001, 1));
        Assert.False(lib.ApproximatelyEqual(1, 0));
        Assert.True(lib.ApproximatelyEqual(0, 0));
        // At two digits, 1.004 and 0.996 both round to 1.00 and compare equal; at three digits
        // they stay different.
        Assert.True(lib.FloatKarsilastir(1.004, 0.996, 2));
        Assert.False(lib.FloatKarsilastir(1.004, 0.996, 3));
        Assert.False(lib.FloatKarsilastir(1, 1, 9));
    }

    [Fact]
    public void Conversions()
    {
        // StrToInt rounds 12.7 to 13; unparsable text gives 0, as it does for the float and
        // decimal converters, and NaN gives 0m.
        Assert.Equal(13, lib.StrToInt("12.7"));
        Assert.Equal(0, lib.StrToInt("abc"));
        Assert.Equal(0, lib.StrToFloat(""));
        Assert.Equal(0, lib.StrToFloat("x"));
        Assert.Equal(1.5, lib.StrToFloatWithDesSep("1,5"));
        // A group separator is not accepted: "1.234,5" gives 0.
        Assert.Equal(0, lib.StrToFloatWithDesSep("1.234,5"));
        Assert.Equal(0m, lib.StrToDecimal("x"));
        Assert.Equal(0m, lib.FloatToDecimal(double.NaN));
        // Only the word TRUE counts as true; "yes" does not.
        Assert.True(lib.StrToBool("TRUE"));
        Assert.False(lib.StrToBool("yes"));
        // Field converters round 2.5 up to 3, turn DBNull into 0 or false, and turn an unparsable
        // date into 1 January 1900.
        Assert.Equal(3, lib.FieldToInt(2.5));
        Assert.Equal(0, lib.FieldToFloat(DBNull.Value));
        Assert.True(lib.FieldToBoolean(true));
        Assert.False(lib.FieldToBoolean(DBNull.Value));
        Assert.Equal(new DateTime(1900, 1, 1), lib.FieldToDateTime("not a date"));
    }
}

public class TextAndDateTests
{
    private readonly GlbLibSrv lib = new GlbLibSrv();

    [Fact]
    public void PaddingAndLetters()
    {
        // Left padding stops at the width; a longer value comes back unchanged.
        Assert.Equal("00042", lib.BasaSifirEkle("42", 5));
        Assert.Equal("123456", lib.BasaSifirEkle("123456", 5));
        Assert.Equal("**7", lib.BasaKarakterEkle("7", "*", 3));
        // Each Turkish letter maps to its plain Latin letter, keeping its case.
        Assert.Equal("SIGCOUsigcou", lib.TurkceToEng("ŞİĞÇÖÜşığçöü"));
        // "Sifrele" mode encodes and "Coz" mode decodes, so the pair returns the original, while
        // the encoded text differs from it.
        Assert.Equal("gizli", lib.GetSifre(lib.GetSifre("gizli", "Sifrele"), "Coz"));
        Assert.NotEqual("gizli", lib.GetSifre("gizli", "Sifrele"));
    }

    [Fact]
    public void KeyNames()
    {
        // 112 is the Keys.F1 code; 65, a letter key, is expected to give an empty name.
        Assert.Equal("F1", lib.GetTusName(112));
        Assert.Equal("", lib.GetTusName(65));
    }

    [Fact]
    public void TimesAndDayNumbers()
    {
        // Empty input gives "00:00" but an invalid time gives "00:00:00"; TimeKontrol2 shortens a
        // full time to hours and minutes.
        Assert.Equal("00:00", lib.TimeKontrol(""));
        Assert.Equal("12:30", lib.TimeKontrol("12:30"));
        Assert.Equal("00:00:00", lib.TimeKontrol("25:99"));
        Assert.Equal("00:00", lib.TimeKontrol2("00:00:00"));
        // Seconds since midnight: 13*3600 + 5*60 + 10 = 47110, with the 700 ms dropped.
        Assert.Equal(47110, lib.TimeToInt(new DateTime(2024, 1, 1, 13, 5, 10, 700)));
        // Days are counted from 30 December 1899, so 3 January 1900 is 4 and the 10:00 time is
        // dropped; the leap-day round trip checks the reverse conversion.
        Assert.Equal(4, lib.DateTimeToInt(new DateTime(1900, 1, 3, 10, 0, 0)));
        Assert.Equal(new DateTime(2024, 2, 29), lib.IntToDateTime(lib.DateTimeToInt(new DateTime(2024, 2, 29))));
        Assert.Equal(new TimeSpan(7, 45, 0), lib.StrToTimeSpan("07:45"));
        // Unlike FieldToDateTime, StrToDateTime gives DateTime.MinValue on bad input.
        Assert.Equal(DateTime.MinValue, lib.StrToDateTime("x"));
    }

    [Fact]
    public void DurationTexts()
    {
        // 90061 seconds splits as 86400 + 3600 + 60 + 1; zero parts are left out and each part
        // ends with a space.
        Assert.Equal("1 Gün 1 Saat 1 Dakika 1 Saniye ", lib.GetTarihFormatliSn("90061"));
        Assert.Equal("2 Dakika ", lib.GetTarihFormatliSn("120"));
        // The lower-case form reads the same seconds and drops them, giving 1 day 1 hour 1 minute.
        // 7230 seconds is 2 h 0 min 30 s and yields only the hour part, after a leading space.
        Assert.Equal("1 gün 1 saat 1 dakika", lib.GetTarihFormatliDk("90061"));
        Assert.Equal(" 2 saat", lib.GetTarihFormatliDk("7230"));
        Assert.Equal("", lib.GetTarihFormatliDk(""));
    }
}

public class SettingsFileTests
{
    private readonly GlbLibSrv lib = new GlbLibSrv { ProgramPath = Application.StartupPath + Path.DirectorySeparatorChar };

    [Fact]
    public void ConfigStoreEncryptsAndReadsBack()
    {
        string file = "store_" + Guid.NewGuid().ToString("N");
        DataSetConfigStore store = new DataSetConfigStore();
        // The second write replaces the first, the plain value never appears in the file, and a
        // missing key reads as an empty string.
        store.WriteEncryptedValue(file, "SQLPASS", "s3cret'x");
        store.WriteEncryptedValue(file, "SQLPASS", "second");
        string onDisk = File.ReadAllText(Path.Combine(Application.StartupPath, file));
        Assert.DoesNotContain("second", onDisk);
        Assert.Equal("second", store.ReadEncryptedValue(file, "SQLPASS"));
        Assert.Equal("", store.ReadEncryptedValue(file, "MISSING"));
    }

    [Fact]
    public void ConfigStoreReadsPlainValueAsStored()
    {
        string file = "plain_" + Guid.NewGuid().ToString("N");
        // A hand-written, unencrypted value is still returned as stored.
        File.WriteAllText(Path.Combine(Application.StartupPath, file),
            "<NewDataSet><datos><Filter>SERVERNAME</Filter><Response>localhost</Response></datos></NewDataSet>");
        Assert.Equal("localhost", new DataSetConfigStore().ReadEncryptedValue(file, "SERVERNAME"));
    }

    [Fact]
    public void XmlValuesRoundTrip()
    {
        string file = "ayar_" + Guid.NewGuid().ToString("N");
        Assert.Equal("", lib.XmlDegerAl(file, "VCASHID"));
        // XmlDegerYaz keeps one record per key, so 7 replaces 5, and different keys stay
        // independent.
        lib.XmlDegerYaz(file, "VCASHID", "5");
        lib.XmlDegerYaz(file, "VCASHID", "7");
        lib.XmlDegerYaz(file, "ID", "1");
        Assert.Equal("7", lib.XmlDegerAl(file, "VCASHID"));
        Assert.Equal("1", lib.XmlDegerAl(file, "ID"));
    }

    [Fact]
    public void EachWriterKeepsToItsTableInTheSharedFile()
    {
        string file = "both_" + Guid.NewGuid().ToString("N");
        // Both writers share a file: Ayar rows hold Kayit and VarOlanDeger, datos rows hold Filter
        // and Response, and each writer must change only its own table whichever table comes
        // first.
        File.Copy(Path.Combine(StandIn.Root, "src", "VelnoVik", "OTOMATIK"), Path.Combine(Application.StartupPath, file));
        lib.XmlDegerYaz(file, "VCASHID", "7");
        Assert.Equal("7", lib.XmlDegerAl(file, "VCASHID"));
        string ayarFirst = "ayarfirst_" + Guid.NewGuid().ToString("N");
        File.WriteAllText(Path.Combine(Application.StartupPath, ayarFirst),
            "<NewDataSet><Ayar><Kayit>ID</Kayit><VarOlanDeger>1</VarOlanDeger></Ayar><datos><Filter>SQLUSER</Filter><Response>sa</Response></datos></NewDataSet>");
        new DataSetConfigStore().WriteEncryptedValue(ayarFirst, "SQLUSER", "u");
        Assert.Equal("u", new DataSetConfigStore().ReadEncryptedValue(ayarFirst, "SQLUSER"));
        Assert.Equal("1", lib.XmlDegerAl(ayarFirst, "ID"));
    }

    [Fact]
    public void SystemIniIsReadByPosition()
    {
        string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        // Lines are read by position: server, database, user, password, company id and period id.
        File.WriteAllLines(Path.Combine(dir, "system.ini"), new[] { "srv", "db", "sa", "pw", "3", "9" });
        GlbLibSrv ini = new GlbLibSrv { ProgramPath = dir };
        Assert.True(ini.getsystemini());
        Assert.Equal("db", ini.DatabaseName);
        Assert.Equal("pw", ini.Sqlpass);
        Assert.Equal(3, ini.Companyid);
        Assert.Equal(9, ini.Cperiodid);
    }

    [Fact]
    public void WriteLogAppendsUnderProgramPath()
    {
        string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
        // The Log folder is created first; WriteLog then appends one line per call, ending with a
        // space and the message.
        Directory.CreateDirectory(dir + "Log");
        GlbLibSrv log = new GlbLibSrv { ProgramPath = dir };
        log.WriteLog("first");
        log.WriteLog("second");
        string[] lines = File.ReadAllLines(Path.Combine(dir, "Log", "Log.txt"));
        Assert.Equal(2, lines.Length);
        Assert.EndsWith(" second", lines[1]);
    }
}

public class BitmapTests
{
    /// <summary>
    /// A row of three 24-bit pixels is 9 bytes padded to a 12-byte stride, so the width-3 case
    /// checks stride addressing; 32-bit rows need no padding.
    /// </summary>
    [Theory]
    [InlineData(PixelFormat.Format24bppRgb, 4)]
    [InlineData(PixelFormat.Format24bppRgb, 3)]
    [InlineData(PixelFormat.Format32bppArgb, 4)]
    public void PixelsWriteThroughToTheBitmap(PixelFormat format, int width)
    {
        using (Bitmap bmp = new Bitmap(width, 3, format))
        {
            LockBitmap lb = new LockBitmap(bmp);
            lb.LockBits();
            lb.SetPixel(2, 1, Color.FromArgb(255, 10, 20, 30));
            Assert.Equal(Color.FromArgb(255, 10, 20, 30).ToArgb(), lb.GetPixel(2, 1).ToArgb());
            // Row 3 lies past the last of three rows, so reading it must throw.
            Assert.Throws<IndexOutOfRangeException>(() => lb.GetPixel(0, 3));
            // The pixel is then checked on the Bitmap itself, so UnlockBits must have copied the
            // locked data back.
            lb.UnlockBits();
            Assert.Equal(Color.FromArgb(255, 10, 20, 30).ToArgb(), bmp.GetPixel(2, 1).ToArgb());
        }
    }

    [Fact]
    public void ImageIsEncodedAsGif()
    {
        using (Bitmap bmp = new Bitmap(2, 2))
        {
            byte[] data = new GlbLibSrv().imageToByteArray(bmp);
            // A GIF stream begins with the ASCII signature "GIF".
            Assert.Equal("GIF", System.Text.Encoding.ASCII.GetString(data, 0, 3));
        }
    }
}
