// Part of the SQL Server stand-in: one client connection, reading TDS requests (pre-login, login,
// SQL batch, RPC, transaction manager, bulk load) and writing TDS token streams back.
using System.Globalization;
using System.Numerics;
using System.Text;

/// <summary>
/// Serves one client connection. Run reads each whole TDS message, joining packets until the
/// end-of-message bit, and dispatches it by packet type. Handlers write their reply into the
/// buffered output, and Send then cuts it into packets of the negotiated size. Login opens the
/// Engine that later batches, RPCs, transaction requests and bulk loads all run against. Execute
/// turns the Engine's results into column metadata, rows and DONE tokens, and sends any caught
/// error as an ERROR token at the end. Reader decodes the typed parameter and bulk-copy values
/// these requests carry.
/// </summary>
class TdsSession
{
    private readonly Stream stream;
    private readonly string dataDir, schema;
    private Engine engine;
    private int packetSize = 4096;
    private string bulkTable;
    private MemoryStream output = new MemoryStream();
    private static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
    private static readonly DateTime Epoch = new DateTime(1900, 1, 1);

    public TdsSession(Stream stream, string dataDir, string schema)
    {
        this.stream = stream;
        this.dataDir = dataDir;
        this.schema = schema;
    }

    public void Run()
    {
        try
        {
            while (true)
            {
                byte type;
                byte[] msg = ReadMessage(out type);
                if (msg == null) return;
                switch (type)
                {
                    case 0x12: PreLogin(); break;
                    case 0x10: Login(msg); break;
                    case 0x01: Batch(msg); break;
                    case 0x03: Rpc(msg); break;
                    case 0x0E: TransactionRequest(msg); break;
                    case 0x07: BulkLoad(msg); break;
                    case 0x06: Done(0xFD, 0x0020, 0, 0); break;
                    default: throw new IOException("unsupported packet type " + type);
                }
                Send();
            }
        }
        finally
        {
            engine?.Dispose();
        }
    }

    private byte[] ReadMessage(out byte type)
    {
        MemoryStream msg = new MemoryStream();
        byte[] header = new byte[8];
        type = 0;
        while (true)
        {
            if (!ReadFull(header, 8)) return null;
            type = header[0];
            int len = (header[2] << 8) | header[3];
            byte[] body = new byte[len - 8];
            if (!ReadFull(body, body.Length)) return null;
            msg.Write(body, 0, body.Length);
            if ((header[1] & 0x01) != 0) return msg.ToArray();
        }
    }

    private bool ReadFull(byte[] buf, int count)
    {
        int read = 0;
        while (read < count)
        {
            int n = stream.Read(buf, read, count - read);
            if (n <= 0) return false;
            read += n;
        }
        return true;
    }

    private void Send()
    {
        byte[] data = output.ToArray();
        output = new MemoryStream();
        int max = packetSize - 8, offset = 0;
        byte id = 1;
        do
        {
            int len = Math.Min(max, data.Length - offset);
            bool last = offset + len >= data.Length;
            byte[] header = { 0x04, (byte)(last ? 1 : 0), (byte)((len + 8) >> 8), (byte)(len + 8), 0, 0, id++, 0 };
            stream.Write(header, 0, 8);
            stream.Write(data, offset, len);
            offset += len;
        } while (offset < data.Length);
        stream.Flush();
    }

    // ---- writing ----
    private void B(byte v) { output.WriteByte(v); }
    private void Bytes(byte[] v) { output.Write(v, 0, v.Length); }
    private void U16(int v) { B((byte)v); B((byte)(v >> 8)); }
    private void I32(int v) { Bytes(BitConverter.GetBytes(v)); }
    private void I64(long v) { Bytes(BitConverter.GetBytes(v)); }
    private void BVarChar(string s) { B((byte)s.Length); Bytes(Encoding.Unicode.GetBytes(s)); }
    private void UsVarChar(string s) { U16(s.Length); Bytes(Encoding.Unicode.GetBytes(s)); }

    // Writes a token whose body starts with a 2-byte length.
    private void Token(byte token, Action body)
    {
        MemoryStream outer = output;
        output = new MemoryStream();
        body();
        byte[] data = output.ToArray();
        output = outer;
        B(token);
        U16(data.Length);
        Bytes(data);
    }

    private void Done(byte token, int status, int curCmd, long count)
    {
        B(token); U16(status); U16(curCmd); I64(count);
    }

    /// <summary>
    /// Every error goes out as number 50000, state 1, class 16, whereas SQL Server sends the number
    /// and severity of the actual error.
    /// </summary>
    private void Error(string message)
    {
        Token(0xAA, () =>
        {
            I32(50000); B(1); B(16); UsVarChar(message); BVarChar("StandIn"); BVarChar(""); I32(1);
        });
    }

    private void EnvChange(byte type, string newValue, string oldValue)
    {
        Token(0xE3, () => { B(type); BVarChar(newValue); BVarChar(oldValue); });
    }

    private void EnvChangeBytes(byte type, byte[] newValue, byte[] oldValue)
    {
        Token(0xE3, () => { B(type); B((byte)newValue.Length); Bytes(newValue); B((byte)oldValue.Length); Bytes(oldValue); });
    }

    // ---- requests ----
    private void PreLogin()
    {
        byte[] version = { 16, 0, 0, 0, 0, 0 };
        int offset = 5 * 5 + 1;
        byte[][] options = { version, new byte[] { 2 }, new byte[] { 0 }, new byte[0], new byte[] { 0 } };
        for (int i = 0; i < options.Length; i++)
        {
            B((byte)i); B((byte)(offset >> 8)); B((byte)offset); B(0); B((byte)options[i].Length);
            offset += options[i].Length;
        }
        B(0xFF);
        foreach (byte[] o in options) Bytes(o);
    }

    private static string LoginString(byte[] msg, int at)
    {
        int offset = BitConverter.ToUInt16(msg, at), chars = BitConverter.ToUInt16(msg, at + 2);
        return Encoding.Unicode.GetString(msg, offset, chars * 2);
    }

    /// <summary>
    /// Unlike SQL Server, no user name or password is checked, and an unknown database name is not
    /// refused: the name is only turned into a file path under the data folder, with an empty name
    /// meaning master.
    /// </summary>
    private void Login(byte[] msg)
    {
        int requested = BitConverter.ToInt32(msg, 8);
        string database = LoginString(msg, 68);
        if (database == "") database = "master";
        engine = new Engine(Path.Combine(dataDir, database + ".db"), schema);
        EnvChange(1, database, "master");
        EnvChangeBytes(7, Collation, new byte[0]);
        if (requested >= 512 && requested <= 32767)
        {
            EnvChange(4, requested.ToString(CultureInfo.InvariantCulture), packetSize.ToString(CultureInfo.InvariantCulture));
        }
        Token(0xAD, () => { B(1); Bytes(new byte[] { 0x74, 0, 0, 4 }); BVarChar("Microsoft SQL Server"); Bytes(new byte[] { 16, 0, 0, 0 }); });
        Done(0xFD, 0, 0, 0);
        if (requested >= 512 && requested <= 32767) packetSize = requested;
    }

    private static int SkipHeaders(byte[] msg)
    {
        return BitConverter.ToInt32(msg, 0);
    }

    private void Batch(byte[] msg)
    {
        int start = SkipHeaders(msg);
        string sql = Encoding.Unicode.GetString(msg, start, msg.Length - start);
        System.Text.RegularExpressions.Match bulk = System.Text.RegularExpressions.Regex.Match(sql, @"^\s*insert\s+bulk\s+(\S+)\s*\(",
            System.Text.RegularExpressions.RegexOptions.IgnoreCase);
        if (bulk.Success)
        {
            bulkTable = bulk.Groups[1].Value;
            Done(0xFD, 0, 0, 0);
            return;
        }
        Execute(results => engine.ExecuteBatch(sql, null, results), false);
    }

    // Runs the work, then writes every result; an error ends the stream with an ERROR token.
    private void Execute(Action<List<Result>> work, bool inProc)
    {
        List<Result> results = new List<Result>();
        string error = null;
        try { work(results); }
        catch (SqlError ex) { error = ex.Message; }
        catch (Exception ex) when (ex is FormatException || ex is InvalidCastException || ex is OverflowException || ex is InvalidOperationException || ex is ArgumentException)
        { error = ex.Message; }
        foreach (Result r in results)
        {
            if (r.Columns != null)
            {
                WriteResult(r);
                Done(inProc ? (byte)0xFF : (byte)0xFD, 0x0011, 0xC1, r.Rows.Count);
            }
            else
            {
                Done(inProc ? (byte)0xFF : (byte)0xFD, r.Count >= 0 ? 0x0011 : 0x0001, 0xC3, Math.Max(r.Count, 0));
            }
        }
        if (error != null) Error(error);
        if (inProc)
        {
            B(0x79); I32(error == null ? 0 : -6);
            Done(0xFE, error == null ? 0 : 0x0002, 0xE0, 0);
        }
        else
        {
            Done(0xFD, error == null ? 0 : 0x0002, 0, 0);
        }
    }

    private void WriteResult(Result r)
    {
        B(0x81);
        U16(r.Columns.Count);
        foreach (Column c in r.Columns)
        {
            I32(0);
            U16(0x0001 | (c.BaseColumn != null ? 0x0008 : 0) | (c.Identity ? 0x0010 : 0));
            switch (c.Kind)
            {
                case 'i': B(0x26); B(4); break;
                case 'l': B(0x26); B(8); break;
                case 'b': B(0x68); B(1); break;
                case 'f': B(0x6D); B(8); break;
                case 'd': B(0x6A); B(17); B(38); B((byte)c.Scale); break;
                case 't': B(0x6F); B(8); break;
                case 'T': B(0x29); B(7); break;
                case 'x': B(0xA5); U16(c.Long ? 0xFFFF : 8000); break;
                default: B(0xE7); U16(c.Long ? 0xFFFF : 8000); Bytes(Collation); break;
            }
            BVarChar(c.Name);
        }
        if (r.Browse)
        {
            List<string> tables = r.Columns.Where(c => c.BaseTable != null).Select(c => c.BaseTable).Distinct().ToList();
            Token(0xA4, () => { foreach (string t in tables) { B(1); UsVarChar(t); } });
            Token(0xA5, () =>
            {
                for (int i = 0; i < r.Columns.Count; i++)
                {
                    Column c = r.Columns[i];
                    bool different = c.BaseColumn != null && c.BaseColumn != c.Name;
                    B((byte)(i + 1));
                    B((byte)(c.BaseTable == null ? 0 : tables.IndexOf(c.BaseTable) + 1));
                    B((byte)((c.BaseTable == null ? 0x04 : 0) | (c.Key ? 0x08 : 0) | (different ? 0x20 : 0)));
                    if (different) BVarChar(c.BaseColumn);
                }
            });
        }
        foreach (object[] row in r.Rows)
        {
            B(0xD1);
            for (int i = 0; i < row.Length; i++) WriteValue(r.Columns[i], row[i]);
        }
    }

    private void WriteValue(Column c, object v)
    {
        bool isNull = v == null || v == DBNull.Value;
        CultureInfo inv = CultureInfo.InvariantCulture;
        switch (c.Kind)
        {
            case 'i': if (isNull) B(0); else { B(4); I32(Convert.ToInt32(v, inv)); } break;
            case 'l': if (isNull) B(0); else { B(8); I64(Convert.ToInt64(v, inv)); } break;
            case 'b':
                if (isNull) B(0);
                else
                {
                    bool on = v is string s ? (bool.TryParse(s, out bool t) ? t : Convert.ToDouble(s, inv) != 0) : Convert.ToDouble(v, inv) != 0;
                    B(1); B((byte)(on ? 1 : 0));
                }
                break;
            case 'f': if (isNull) B(0); else { B(8); Bytes(BitConverter.GetBytes(Convert.ToDouble(v, inv))); } break;
            case 'd':
                if (isNull) { B(0); break; }
                decimal dec = Math.Round(Convert.ToDecimal(v, inv), c.Scale, MidpointRounding.AwayFromZero);
                BigInteger unscaled = new BigInteger(dec * (decimal)Math.Pow(10, c.Scale));
                B(17); B((byte)(unscaled.Sign < 0 ? 0 : 1));
                byte[] mag = BigInteger.Abs(unscaled).ToByteArray();
                Array.Resize(ref mag, 16);
                Bytes(mag);
                break;
            case 't':
                if (isNull) { B(0); break; }
                DateTime dt = v is DateTime d0 ? d0 : DateTime.Parse(Convert.ToString(v, inv), inv);
                long ticks = (long)Math.Round(dt.TimeOfDay.Ticks / (TimeSpan.TicksPerSecond / 300.0));
                int days = (dt.Date - Epoch).Days;
                if (ticks >= 25920000) { ticks = 0; days++; }
                B(8); I32(days); I32((int)ticks);
                break;
            case 'T':
                if (isNull) { B(0); break; }
                long time = TimeSpan.Parse(Convert.ToString(v, inv), inv).Ticks;
                B(5);
                for (int i = 0; i < 5; i++) B((byte)(time >> (8 * i)));
                break;
            default:
                byte[] data = isNull ? null : c.Kind == 'x' ? (v as byte[] ?? Encoding.UTF8.GetBytes(Convert.ToString(v, inv)))
                    : Encoding.Unicode.GetBytes(Convert.ToString(v, inv));
                if (c.Long)
                {
                    if (data == null) { I64(-1); break; }
                    I64(data.Length);
                    if (data.Length > 0) { I32(data.Length); Bytes(data); }
                    I32(0);
                }
                else if (data == null) U16(0xFFFF);
                else { U16(data.Length); Bytes(data); }
                break;
        }
    }

    private void Rpc(byte[] msg)
    {
        Reader rd = new Reader(msg, SkipHeaders(msg));
        int nameLen = rd.U16();
        // Of the procedure IDs a client may send in place of a name, only 10 (sp_executesql) is
        // recognised; the other IDs SQL Server accepts become the name "?" here.
        string name = nameLen == 0xFFFF ? (rd.U16() == 10 ? "sp_executesql" : "?") : rd.Str(nameLen);
        rd.U16();
        List<KeyValuePair<string, object>> args = new List<KeyValuePair<string, object>>();
        while (rd.Pos < msg.Length && msg[rd.Pos] != 0x80 && msg[rd.Pos] != 0xFF)
        {
            string pname = rd.Str(rd.Byte());
            rd.Byte();
            object value = rd.Value(rd.TypeInfo());
            args.Add(new KeyValuePair<string, object>(pname == "" ? null : pname.TrimStart('@'), value));
        }
        Execute(results =>
        {
            if (name.Equals("sp_executesql", StringComparison.OrdinalIgnoreCase))
            {
                Dictionary<string, object> named = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
                foreach (var a in args.Skip(2)) named[a.Key] = a.Value;
                engine.ExecuteBatch(Convert.ToString(args[0].Value), named, results);
            }
            else
            {
                engine.CallProcedure(name, args, results);
            }
        }, true);
    }

    /// <summary>
    /// The transaction descriptor is always 1, unlike SQL Server's per-transaction values, and any
    /// request type other than begin (5), commit (7) and rollback (8) gets a bare DONE with no
    /// effect.
    /// </summary>
    private void TransactionRequest(byte[] msg)
    {
        int request = BitConverter.ToUInt16(msg, SkipHeaders(msg));
        byte[] descriptor = BitConverter.GetBytes(1L);
        if (request == 5)
        {
            engine.Begin();
            EnvChangeBytes(8, descriptor, new byte[0]);
        }
        else if (request == 7 || request == 8)
        {
            if (request == 7) engine.Commit(); else engine.Rollback();
            EnvChangeBytes((byte)(request == 7 ? 9 : 10), new byte[0], descriptor);
        }
        Done(0xFD, 0, 0, 0);
    }

    private void BulkLoad(byte[] msg)
    {
        Reader rd = new Reader(msg, 0);
        List<string> columns = new List<string>();
        List<Reader.Type> types = new List<Reader.Type>();
        List<object[]> rows = new List<object[]>();
        if (rd.Byte() == 0x81)
        {
            int count = rd.U16();
            for (int i = 0; i < count; i++)
            {
                rd.Skip(6);
                types.Add(rd.TypeInfo());
                columns.Add(rd.Str(rd.Byte()));
            }
            while (rd.Pos < msg.Length && rd.Byte() == 0xD1)
                rows.Add(types.Select(t => rd.Value(t)).ToArray());
        }
        Execute(results =>
        {
            engine.Begin();
            try { results.Add(new Result { Count = engine.InsertRows(bulkTable, columns, rows) }); engine.Commit(); }
            catch { engine.Rollback(); throw; }
        }, false);
    }
}

// Reads TDS type descriptions and values from a request: the nullable forms in which
// System.Data.SqlClient sends parameters, and the column types that a bulk copy repeats from the
// stand-in's own result metadata.
class Reader
{
    public class Type { public byte Id; public int MaxLen; public byte Scale; }
    private readonly byte[] buf;
    public int Pos;

    public Reader(byte[] buf, int pos) { this.buf = buf; Pos = pos; }

    public byte Byte() { return buf[Pos++]; }
    public int U16() { int v = BitConverter.ToUInt16(buf, Pos); Pos += 2; return v; }
    public void Skip(int n) { Pos += n; }
    public string Str(int chars) { string s = Encoding.Unicode.GetString(buf, Pos, chars * 2); Pos += chars * 2; return s; }
    private byte[] Take(int n) { byte[] b = new byte[n]; Array.Copy(buf, Pos, b, 0, n); Pos += n; return b; }

    public Type TypeInfo()
    {
        Type t = new Type { Id = Byte() };
        switch (t.Id)
        {
            case 0x26: case 0x68: case 0x6D: case 0x6F: t.MaxLen = Byte(); break;
            case 0x6A: case 0x6C: t.MaxLen = Byte(); Byte(); t.Scale = Byte(); break;
            case 0x29: t.Scale = Byte(); break;
            case 0xA5: t.MaxLen = U16(); break;
            case 0xA7: case 0xE7: t.MaxLen = U16(); Skip(5); break;
            default: throw new SqlError("Unsupported parameter type 0x" + t.Id.ToString("X2"));
        }
        return t;
    }

    public object Value(Type t)
    {
        if (t.Id == 0xA5 || t.Id == 0xA7 || t.Id == 0xE7)
        {
            byte[] data;
            if (t.MaxLen == 0xFFFF)
            {
                long total = BitConverter.ToInt64(buf, Pos); Pos += 8;
                if (total == -1) return null;
                MemoryStream ms = new MemoryStream();
                int chunk;
                while ((chunk = BitConverter.ToInt32(buf, Pos)) != 0) { Pos += 4; ms.Write(buf, Pos, chunk); Pos += chunk; }
                Pos += 4;
                data = ms.ToArray();
            }
            else
            {
                int size = U16();
                if (size == 0xFFFF) return null;
                data = Take(size);
            }
            return t.Id == 0xE7 ? Encoding.Unicode.GetString(data) : t.Id == 0xA7 ? Encoding.Latin1.GetString(data) : data;
        }
        int len = Byte();
        if (len == 0) return null;
        byte[] b = Take(len);
        switch (t.Id)
        {
            case 0x26: return len == 1 ? b[0] : len == 2 ? BitConverter.ToInt16(b, 0) : len == 4 ? BitConverter.ToInt32(b, 0) : BitConverter.ToInt64(b, 0);
            case 0x68: return (long)(b[0] != 0 ? 1 : 0);
            case 0x6D: return len == 4 ? BitConverter.ToSingle(b, 0) : BitConverter.ToDouble(b, 0);
            case 0x6F: return new DateTime(1900, 1, 1).AddDays(BitConverter.ToInt32(b, 0)).AddMilliseconds(Math.Round(BitConverter.ToUInt32(b, 4) * 10 / 3.0));
            case 0x29:
            {
                long time = 0;
                for (int i = len - 1; i >= 0; i--) time = (time << 8) | b[i];
                return TimeSpan.FromTicks(time * (long)Math.Pow(10, 7 - t.Scale));
            }
            default:
            {
                double v = (double)new BigInteger(b.Skip(1).Concat(new byte[] { 0 }).ToArray()) / Math.Pow(10, t.Scale);
                return b[0] == 0 ? -v : v;
            }
        }
    }
}
