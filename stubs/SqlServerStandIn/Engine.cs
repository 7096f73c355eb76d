// Part of the SQL Server stand-in: turns the T-SQL that the program sends into SQLite statements
// and runs them on one SQLite database file per SQL Server database name.
using System.Data;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

class SqlError : Exception
{
    public SqlError(string message) : base(message) { }
}

class Column
{
    public string Name;
    public char Kind;          // i int, l bigint, b bit, f float, d decimal, t datetime, T time, s nvarchar, x varbinary
    public int Scale;
    public bool Long, Key, Identity;
    public string BaseTable, BaseColumn;
}

class Result
{
    public List<Column> Columns;
    public List<object[]> Rows = new List<object[]>();
    public long Count = -1;
    public bool Browse;
}

class Engine : IDisposable
{
    private const RegexOptions I = RegexOptions.IgnoreCase | RegexOptions.Singleline;
    private static readonly object CreateLock = new object();
    private readonly SqliteConnection db;
    private SqliteTransaction tx;
    public bool FmtOnly, Browse;
    private string dateFormat = "mdy";

    public Engine(string file, string schema)
    {
        lock (CreateLock)
        {
            bool isNew = !File.Exists(file);
            db = new SqliteConnection("Data Source=" + file);
            db.Open();
            Run("PRAGMA journal_mode=WAL", null);
            Run("CREATE TABLE IF NOT EXISTS sys_procedures (name TEXT PRIMARY KEY COLLATE NOCASE, params TEXT, body TEXT)", null);
            if (isNew && schema != null)
                ExecuteBatch(schema, null, new List<Result>());
        }
    }

    public void Dispose() { tx?.Dispose(); db.Dispose(); }

    public void Begin() { if (tx == null) tx = db.BeginTransaction(); }
    public void Commit() { tx?.Commit(); tx = null; }
    public void Rollback() { tx?.Rollback(); tx = null; }

    // Runs every statement of a batch, adding one Result per statement; stops at the first error,
    // leaving the session's options as they were before the batch.
    public void ExecuteBatch(string sql, Dictionary<string, object> args, List<Result> results)
    {
        bool fmtOnly = FmtOnly, browse = Browse;
        string format = dateFormat;
        try
        {
            ExecuteStatements(sql, args, results);
        }
        catch
        {
            FmtOnly = fmtOnly; Browse = browse; dateFormat = format;
            throw;
        }
    }

    private void ExecuteStatements(string sql, Dictionary<string, object> args, List<Result> results)
    {
        args = args ?? new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        if (Regex.IsMatch(sql, @"^\s*CREATE\s+PROC", I))
        {
            CreateProcedure(sql.Trim());
            results.Add(new Result());
            return;
        }
        foreach (string statement in Split(sql))
            Execute(statement, args, results);
    }

    // Splits at semicolons, around SET options and before EXEC, outside quotes and parentheses.
    private static List<string> Split(string sql)
    {
        List<string> parts = new List<string>();
        StringBuilder cur = new StringBuilder();
        int depth = 0;
        Regex option = new Regex(@"\G(SET\s+(FMTONLY|NO_BROWSETABLE|NOCOUNT|ANSI_\w+|QUOTED_IDENTIFIER|ARITHABORT|XACT_ABORT)\s+(ON|OFF)|SET\s+DATEFORMAT\s+\w+)\b", I);
        Regex exec = new Regex(@"\GEXEC(UTE)?\b", I);
        // Unlike SQL Server, statements with no semicolon between them stay one text unless the
        // later one is a SET option or EXEC, so SELECT 1 SELECT 2 reaches SQLite as one command.
        for (int i = 0; i < sql.Length; i++)
        {
            char c = sql[i];
            bool wordStart = i == 0 || !(char.IsLetterOrDigit(sql[i - 1]) || sql[i - 1] == '_' || sql[i - 1] == '@' || sql[i - 1] == '.');
            if (c == '\'' || c == '[' || c == '"')
            {
                int end = EndOfQuoted(sql, i);
                cur.Append(sql, i, end - i);
                i = end - 1;
                continue;
            }
            if (c == '-' && i + 1 < sql.Length && sql[i + 1] == '-')
            {
                while (i < sql.Length && sql[i] != '\n') i++;
                cur.Append('\n');
                continue;
            }
            if (c == '/' && i + 1 < sql.Length && sql[i + 1] == '*')
            {
                int end = sql.IndexOf("*/", i + 2, StringComparison.Ordinal);
                i = end < 0 ? sql.Length : end + 1;
                cur.Append(' ');
                continue;
            }
            if (c == '(') depth++;
            if (c == ')') depth--;
            if (depth == 0 && c == ';')
            {
                parts.Add(cur.ToString());
                cur.Clear();
                continue;
            }
            if (depth == 0 && wordStart)
            {
                Match m = option.Match(sql, i);
                if (m.Success)
                {
                    parts.Add(cur.ToString());
                    parts.Add(m.Value);
                    cur.Clear();
                    i += m.Length - 1;
                    continue;
                }
                if (exec.Match(sql, i).Success && cur.ToString().Trim().Length > 0)
                {
                    parts.Add(cur.ToString());
                    cur.Clear();
                }
            }
            cur.Append(c);
        }
        parts.Add(cur.ToString());
        return parts.Where(p => p.Trim().Length > 0).Select(p => p.Trim()).ToList();
    }

    private static int EndOfQuoted(string sql, int start)
    {
        char close = sql[start] == '[' ? ']' : sql[start];
        int i = start + 1;
        while (i < sql.Length)
        {
            if (sql[i] == close)
            {
                if (i + 1 < sql.Length && sql[i + 1] == close) { i += 2; continue; }
                return i + 1;
            }
            i++;
        }
        return sql.Length;
    }

    private void Execute(string st, Dictionary<string, object> args, List<Result> results)
    {
        Match m;
        if ((m = Regex.Match(st, @"^SET\s+(FMTONLY|NO_BROWSETABLE)\s+(ON|OFF)$", I)).Success)
        {
            bool on = m.Groups[2].Value.ToUpperInvariant() == "ON";
            if (m.Groups[1].Value.ToUpperInvariant() == "FMTONLY") FmtOnly = on; else Browse = on;
            return;
        }
        if ((m = Regex.Match(st, @"^SET\s+DATEFORMAT\s+(\w+)$", I)).Success)
        {
            dateFormat = m.Groups[1].Value.ToLowerInvariant();
            return;
        }
        // Other SET options, such as NOCOUNT or XACT_ABORT, are accepted and ignored: Count is
        // still set, and a failing statement never rolls back the open transaction.
        if (Regex.IsMatch(st, @"^SET\s+\w+\s+\w+$", I))
            return;
        if ((m = Regex.Match(st, @"^(BEGIN|COMMIT|ROLLBACK)\s+TRAN(SACTION)?\b", I)).Success)
        {
            string word = m.Groups[1].Value.ToUpperInvariant();
            if (word == "BEGIN") Begin(); else if (word == "COMMIT") Commit(); else Rollback();
            results.Add(new Result());
            return;
        }
        // Unlike SQL Server, where dynamic SQL cannot see the caller's variables, the string runs
        // with the same parameters as the statement around it.
        if ((m = Regex.Match(st, @"^EXEC(UTE)?\s*\(\s*N?'(.*)'\s*\)$", I)).Success)
        {
            ExecuteBatch(m.Groups[2].Value.Replace("''", "'"), args, results);
            return;
        }
        if ((m = Regex.Match(st, @"^EXEC(UTE)?\s+([\w\.\[\]]+)\s*(.*)$", I)).Success)
        {
            CallProcedure(m.Groups[2].Value, ParseCallArguments(m.Groups[3].Value, args), results);
            return;
        }
        if (Regex.IsMatch(st, @"^[\w\.\[\]]+$"))
        {
            CallProcedure(st, new List<KeyValuePair<string, object>>(), results);
            return;
        }
        // Only the text after the condition is run or skipped. An ELSE and what follows are not
        // split off, so they are run as part of that text or skipped with it.
        if ((m = Regex.Match(st, @"^IF\s+(NOT\s+)?EXISTS\s*\(", I)).Success)
        {
            int open = m.Length - 1, close = MatchingParen(st, open);
            List<Result> probe = new List<Result>();
            Execute(st.Substring(open + 1, close - open - 1), args, probe);
            bool exists = probe.Count > 0 && probe[0].Rows.Count > 0;
            if (exists != m.Groups[1].Success)
                Execute(st.Substring(close + 1).Trim(), args, results);
            else
                results.Add(new Result());
            return;
        }
        string sql = Translate(st);
        results.Add(Run(sql, TextDates(sql, args)));
    }

    // Text set into or inserted into a datetime column is read in the session's DATEFORMAT.
    private Dictionary<string, object> TextDates(string sql, Dictionary<string, object> args)
    {
        // Only parameter values are read this way. A date written as a literal, or a parameter
        // used in a WHERE clause, reaches SQLite as plain text, where SQL Server would convert it
        // under DATEFORMAT.
        Match m = Regex.Match(sql, @"^(UPDATE\s+(?<t>\w+|""[^""]+"")\s+SET\b(?<set>.*)|INSERT\s+INTO\s+(?<t>\w+|""[^""]+"")\s*\((?<c>[^)]*)\)\s*VALUES\s*\((?<v>[^)]*)\))", I);
        if (!m.Success) return args;
        List<KeyValuePair<string, string>> pairs = m.Groups["set"].Success
            ? Regex.Matches(m.Groups["set"].Value, @"(\w+|""[^""]+"")\s*=\s*@(\w+)").Select(p => new KeyValuePair<string, string>(p.Groups[1].Value, p.Groups[2].Value)).ToList()
            : m.Groups["c"].Value.Split(',').Zip(m.Groups["v"].Value.Split(','), (c, v) => new KeyValuePair<string, string>(c, v.Trim().TrimStart('@'))).ToList();
        Dictionary<string, object> dated = new Dictionary<string, object>(args, StringComparer.OrdinalIgnoreCase);
        foreach (KeyValuePair<string, string> pair in pairs)
            if (dated.TryGetValue(pair.Value, out object v) && v is string text &&
                KindOf(DeclaredType(m.Groups["t"].Value.Trim('"'), pair.Key.Trim().Trim('"')), out _, out _) == 't')
                dated[pair.Value] = TextToDate(text);
        return dated;
    }

    // Numeric dates follow the DATEFORMAT order, a four-digit year leading it; other text is parsed as written.
    private DateTime TextToDate(string text)
    {
        Match m = Regex.Match(text.Trim(), @"^(\d+)[-/.](\d+)[-/.](\d+)(\s+(?<time>\d+:\d+(:\d+(\.\d+)?)?))?$");
        try
        {
            if (!m.Success)
                return DateTime.Parse(text, CultureInfo.InvariantCulture);
            string order = m.Groups[1].Length == 4 && dateFormat[0] != 'y' ? "y" + dateFormat.Replace("y", "") : dateFormat;
            int[] part = { int.Parse(m.Groups[1].Value), int.Parse(m.Groups[2].Value), int.Parse(m.Groups[3].Value) };
            int year = part[order.IndexOf('y')];
            DateTime date = new DateTime(year < 100 ? year + (year < 50 ? 2000 : 1900) : year, part[order.IndexOf('m')], part[order.IndexOf('d')]);
            return m.Groups["time"].Success ? date + TimeSpan.Parse(m.Groups["time"].Value, CultureInfo.InvariantCulture) : date;
        }
        catch (Exception ex) when (ex is FormatException || ex is ArgumentException || ex is OverflowException || ex is IndexOutOfRangeException)
        {
            throw new SqlError("Conversion failed when converting date and/or time from character string.");
        }
    }

    private static int MatchingParen(string s, int open)
    {
        int depth = 0;
        for (int i = open; i < s.Length; i++)
        {
            if (s[i] == '\'' || s[i] == '[' || s[i] == '"') { i = EndOfQuoted(s, i) - 1; continue; }
            if (s[i] == '(') depth++;
            if (s[i] == ')' && --depth == 0) return i;
        }
        throw new SqlError("Incorrect syntax: unbalanced parentheses.");
    }

    // T-SQL to SQLite: quoting, N'' literals, functions, hints, schemas and table definitions.
    private string Translate(string st)
    {
        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < st.Length; i++)
        {
            char c = st[i];
            if ((c == 'N' || c == 'n') && i + 1 < st.Length && st[i + 1] == '\'' && (i == 0 || !char.IsLetterOrDigit(st[i - 1]))) continue;
            if (c == '\'' || c == '"') { int end = EndOfQuoted(st, i); sb.Append(st, i, end - i); i = end - 1; continue; }
            if (c == '[') { int end = EndOfQuoted(st, i); sb.Append('"').Append(st.Substring(i + 1, end - i - 2).Replace("\"", "\"\"")).Append('"'); i = end - 1; continue; }
            sb.Append(c);
        }
        string s = sb.ToString();
        s = Regex.Replace(s, @"\bWITH\s*\(\s*NOLOCK\s*\)", "", I);
        s = Regex.Replace(s, @"\b(TEXTIMAGE_)?ON\s+""PRIMARY""", "", I);
        s = Regex.Replace(s, @"\b(NON)?CLUSTERED\b", "", I);
        s = Regex.Replace(s, @"\bisnull\s*\(", "ifnull(", I);
        s = Regex.Replace(s, @"\bgetdate\s*\(\s*\)", "strftime('%Y-%m-%d %H:%M:%f','now','localtime')", I);
        // CONVERT drops its target type and keeps only the value, so CONVERT(int, '12') yields the
        // text '12' and not the number 12 that SQL Server gives.
        s = Regex.Replace(s, @"\bconvert\s*\(\s*\w+(\s*\(\s*\d+(\s*,\s*\d+)?\s*\))?\s*,", "(", I);
        s = Regex.Replace(s, @"@@trancount\b", tx == null ? "0" : "1", I);
        s = Regex.Replace(s, @"\bSCOPE_IDENTITY\s*\(\s*\)|@@IDENTITY\b", "last_insert_rowid()", I);
        // Only four columns exist here, with no TABLE_SCHEMA. DATA_TYPE is the declared type with
        // its length, such as nvarchar(50), where SQL Server gives nvarchar.
        s = Regex.Replace(s, @"\bINFORMATION_SCHEMA\s*\.\s*""?COLUMNS""?",
            "(SELECT m.name COLLATE NOCASE AS TABLE_NAME, p.name COLLATE NOCASE AS COLUMN_NAME, p.type AS DATA_TYPE, p.cid + 1 AS ORDINAL_POSITION " +
            "FROM sqlite_master m JOIN pragma_table_info(m.name) p WHERE m.type = 'table' AND m.name <> 'sys_procedures')", I);
        s = Regex.Replace(s, @"\b(FROM|JOIN|INTO|UPDATE|TABLE)\s+(\w+|""[^""]+"")\s*\.\s*(\w+|""[^""]+"")",
            m => m.Groups[1].Value + " \"" + TableName(m.Groups[2].Value + "." + m.Groups[3].Value) + "\"", I);
        if (Regex.IsMatch(s, @"^(CREATE\s+TABLE|ALTER\s+TABLE)\b", I))
        {
            // The seed and increment are dropped: IDENTITY(100, 5) numbers rows 1, 2, 3 as
            // SQLite's AUTOINCREMENT does, not 100, 105, 110.
            s = Regex.Replace(s, @"\b(BIG)?INT\s+IDENTITY\s*(\(\s*\d+\s*,\s*\d+\s*\))?", "INTEGER PRIMARY KEY AUTOINCREMENT", I);
            s = Regex.Replace(s, @"\(\s*max\s*\)", "(-1)", I);
            s = Regex.Replace(s, @"(?<![""\w])(n?varchar|n?char|n?text|sysname)\b(?!"")(\s*\(\s*-?\d+\s*\))?", "$0 COLLATE NOCASE", I);
            s = Regex.Replace(s, @"\bALTER\s+TABLE\s+(\S+)\s+ADD\s+(?!COLUMN\b)", "ALTER TABLE $1 ADD COLUMN ", I);
        }
        return s;
    }

    private Result Run(string sql, Dictionary<string, object> args)
    {
        try
        {
            using (SqliteCommand cmd = db.CreateCommand())
            {
                cmd.CommandText = sql;
                cmd.Transaction = tx;
                foreach (string name in ParameterNames(sql))
                {
                    if (args == null || !args.TryGetValue(name.Substring(1), out object value))
                        throw new SqlError("Must declare the scalar variable \"" + name + "\".");
                    // Dates are kept as text that sorts and compares in date order.
                    cmd.Parameters.AddWithValue(name, value is DateTime date ? date.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture) : value ?? DBNull.Value);
                }
                using (SqliteDataReader reader = cmd.ExecuteReader(FmtOnly ? CommandBehavior.SchemaOnly : CommandBehavior.Default))
                {
                    Result result = new Result();
                    if (reader.FieldCount == 0)
                    {
                        while (reader.NextResult()) { }
                        result.Count = reader.RecordsAffected;
                        return result;
                    }
                    result.Columns = Describe(reader);
                    result.Browse = Browse;
                    while (!FmtOnly && reader.Read())
                    {
                        object[] row = new object[reader.FieldCount];
                        reader.GetValues(row);
                        result.Rows.Add(row);
                    }
                    foreach (Column col in result.Columns.Where(c => c.Kind == '?'))
                        InferKind(col, result.Rows.Select(r => r[result.Columns.IndexOf(col)]).Where(v => v != DBNull.Value).ToList());
                    result.Count = result.Rows.Count;
                    return result;
                }
            }
        }
        catch (SqliteException ex)
        {
            throw new SqlError(ex.Message);
        }
    }

    private static IEnumerable<string> ParameterNames(string sql)
    {
        HashSet<string> names = new HashSet<string>();
        for (int i = 0; i < sql.Length; i++)
        {
            if (sql[i] == '\'' || sql[i] == '"') { i = EndOfQuoted(sql, i) - 1; continue; }
            Match m = Regex.Match(sql.Substring(i), @"^@\w+");
            if (sql[i] == '@' && m.Success) { names.Add(m.Value); i += m.Length - 1; }
        }
        return names;
    }

    private List<Column> Describe(SqliteDataReader reader)
    {
        DataTable schema = reader.GetSchemaTable();
        List<Column> cols = new List<Column>();
        for (int i = 0; i < reader.FieldCount; i++)
        {
            DataRow info = schema.Rows[i];
            Column col = new Column { Name = reader.GetName(i) };
            col.BaseTable = info["BaseTableName"] as string;
            col.BaseColumn = info["BaseColumnName"] as string;
            string decl = col.BaseColumn == null ? null : DeclaredType(col.BaseTable, col.BaseColumn);
            col.Key = info["IsKey"] is bool k && k;
            col.Identity = info["IsAutoIncrement"] is bool a && a;
            // An expression without an alias has no name, as on SQL Server.
            if (col.BaseColumn == null && Regex.IsMatch(col.Name, @"[^\w]")) col.Name = "";
            col.Kind = col.BaseColumn == null ? '?' : KindOf(decl, out col.Scale, out col.Long);
            cols.Add(col);
        }
        return cols;
    }

    // The type as the table declares it, with its length, precision and scale.
    private string DeclaredType(string table, string column)
    {
        using (SqliteCommand cmd = db.CreateCommand())
        {
            cmd.CommandText = "SELECT type FROM pragma_table_info(@t) WHERE name = @c COLLATE NOCASE";
            cmd.Transaction = tx;
            cmd.Parameters.AddWithValue("@t", table);
            cmd.Parameters.AddWithValue("@c", column);
            return cmd.ExecuteScalar() as string;
        }
    }

    private static char KindOf(string decl, out int scale, out bool isLong)
    {
        string d = (decl ?? "").ToUpperInvariant();
        scale = 0;
        isLong = d.Contains("(-1)") || d.Contains("TEXT") || d.Contains("IMAGE");
        if (d.Contains("BIGINT")) return 'l';
        if (d.Contains("BIT")) return 'b';
        if (d.Contains("INT")) return 'i';
        if (d.StartsWith("TIME") && !d.StartsWith("TIMESTAMP")) return 'T';
        if (d.Contains("DATE") || d.Contains("TIME")) return 't';
        if (d.Contains("DEC") || d.Contains("NUMERIC") || d.Contains("MONEY"))
        {
            Match m = Regex.Match(d, @"\(\s*\d+\s*,\s*(\d+)\s*\)");
            scale = m.Success ? int.Parse(m.Groups[1].Value) : d.Contains("MONEY") ? 4 : 0;
            return 'd';
        }
        if (d.Contains("FLOAT") || d.Contains("REAL") || d.Contains("DOUBLE")) return 'f';
        if (d.Contains("BINARY") || d.Contains("BLOB") || d.Contains("IMAGE")) return 'x';
        return 's';
    }

    /// <summary>
    /// SQL Server knows an expression's type even when there are no rows. Here it is guessed from
    /// the values, so a computed column that is empty, all NULL or read under FMTONLY comes back as
    /// text ('s').
    /// </summary>
    private static void InferKind(Column col, List<object> values)
    {
        if (values.Count > 0 && values.All(v => v is long))
            col.Kind = values.All(v => (long)v >= int.MinValue && (long)v <= int.MaxValue) ? 'i' : 'l';
        else if (values.Count > 0 && values.All(v => v is long || v is double))
            col.Kind = 'f';
        else if (values.Count > 0 && values.All(v => v is byte[]))
            col.Kind = 'x';
        else if (values.Count > 0 && values.All(v => v is string s && Regex.IsMatch(s, @"^\d{4}-\d\d-\d\d \d\d:\d\d(:\d\d(\.\d+)?)?$")))
            col.Kind = 't';
        else
            col.Kind = 's';
        col.Long = values.Any(v => v is string s && s.Length > 4000 || v is byte[] b && b.Length > 8000);
    }

    private void CreateProcedure(string sql)
    {
        Match m = Regex.Match(sql, @"^CREATE\s+PROC(EDURE)?\s+([\w\.\[\]""]+)\s*\(?(.*?)\)?\s*\bAS\b\s*(.*)$", I);
        if (!m.Success) throw new SqlError("Incorrect syntax near 'PROCEDURE'.");
        string body = m.Groups[4].Value.Trim();
        Match block = Regex.Match(body, @"^BEGIN\b(.*)\bEND;?$", I);
        if (block.Success) body = block.Groups[1].Value;
        Dictionary<string, object> p = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase)
        {
            ["name"] = ObjectName(m.Groups[2].Value), ["params"] = m.Groups[3].Value, ["body"] = body
        };
        // CREATE PROCEDURE on SQL Server fails when the name already exists, while this replaces
        // the stored procedure. ObjectName also drops any schema, so dbo.p and x.p are one
        // procedure.
        Run("INSERT OR REPLACE INTO sys_procedures (name, params, body) VALUES (@name, @params, @body)", p);
    }

    private static string ObjectName(string name)
    {
        return name.Split('.').Last().Trim('[', ']', '"');
    }

    // The name a table is kept under: "schema.table" outside dbo, the bare name in dbo.
    private static string TableName(string name)
    {
        string[] parts = name.Split('.').Select(p => p.Trim('[', ']', '"')).ToArray();
        return parts.Length > 1 && parts[parts.Length - 2] != "" && !parts[parts.Length - 2].Equals("dbo", StringComparison.OrdinalIgnoreCase)
            ? parts[parts.Length - 2] + "." + parts[parts.Length - 1] : parts.Last();
    }

    // Arguments of EXEC name: "@p = value, ..." or positional values.
    private static List<KeyValuePair<string, object>> ParseCallArguments(string text, Dictionary<string, object> args)
    {
        List<KeyValuePair<string, object>> list = new List<KeyValuePair<string, object>>();
        foreach (string part in SplitTopLevel(text, ','))
        {
            Match m = Regex.Match(part, @"^\s*(@\w+)\s*=\s*(.*)$", I);
            string value = m.Success ? m.Groups[2].Value : part;
            // An argument marked OUTPUT is not accepted. Literal looks up "@v OUTPUT" as a
            // variable whose name includes the keyword and throws, and nothing is ever written
            // back.
            list.Add(new KeyValuePair<string, object>(m.Success ? m.Groups[1].Value.Substring(1) : null, Literal(value.Trim(), args)));
        }
        return list;
    }

    private static List<string> SplitTopLevel(string text, char sep)
    {
        List<string> parts = new List<string>();
        int depth = 0, start = 0;
        for (int i = 0; i < text.Length; i++)
        {
            if (text[i] == '\'' || text[i] == '[' || text[i] == '"') { i = EndOfQuoted(text, i) - 1; continue; }
            if (text[i] == '(') depth++;
            if (text[i] == ')') depth--;
            if (text[i] == sep && depth == 0) { parts.Add(text.Substring(start, i - start)); start = i + 1; }
        }
        parts.Add(text.Substring(start));
        return parts.Where(p => p.Trim().Length > 0).ToList();
    }

    private static object Literal(string v, Dictionary<string, object> args)
    {
        if (v.StartsWith("N'", StringComparison.OrdinalIgnoreCase)) v = v.Substring(1);
        if (v.StartsWith("'")) return v.Substring(1, v.Length - 2).Replace("''", "'");
        if (v.StartsWith("@")) return args.TryGetValue(v.Substring(1), out object a) ? a : throw new SqlError("Must declare the scalar variable \"" + v + "\".");
        if (v.Equals("NULL", StringComparison.OrdinalIgnoreCase)) return null;
        if (long.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out long l)) return l;
        if (double.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out double d)) return d;
        throw new SqlError("Incorrect syntax near '" + v + "'.");
    }

    public void CallProcedure(string name, List<KeyValuePair<string, object>> passed, List<Result> results)
    {
        string proc = ObjectName(name);
        // Only colid and name carry real values; tds_collation and collation are always NULL,
        // where SQL Server reports each column's collation.
        if (proc.Equals("sp_tablecollations_100", StringComparison.OrdinalIgnoreCase))
        {
            string table = TableName(Convert.ToString(passed[0].Value));
            Result r = Run("SELECT cid + 1 AS colid, name, CAST(NULL AS BLOB) AS tds_collation, CAST(NULL AS TEXT) AS collation FROM pragma_table_info(@t) ORDER BY cid",
                new Dictionary<string, object> { ["t"] = table });
            r.Columns[0].Kind = 'i'; r.Columns[1].Kind = 's'; r.Columns[2].Kind = 'x'; r.Columns[3].Kind = 's';
            results.Add(r);
            return;
        }
        Result def = Run("SELECT params, body FROM sys_procedures WHERE name = @n", new Dictionary<string, object> { ["n"] = proc });
        if (def.Rows.Count == 0) throw new SqlError("Could not find stored procedure '" + proc + "'.");
        Dictionary<string, object> args = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        List<string> declared = new List<string>();
        foreach (string decl in SplitTopLevel((string)def.Rows[0][0], ','))
        {
            Match m = Regex.Match(decl, @"^\s*@(\w+)\s+[^=]*?(=\s*(.+?))?\s*$", I);
            declared.Add(m.Groups[1].Value);
            if (m.Groups[2].Success) args[m.Groups[1].Value] = Literal(m.Groups[3].Value, args);
        }
        for (int i = 0; i < passed.Count; i++)
        {
            string key = passed[i].Key ?? (i < declared.Count ? declared[i] : throw new SqlError("Procedure " + proc + " has too many arguments specified."));
            if (!declared.Contains(key, StringComparer.OrdinalIgnoreCase))
                throw new SqlError("@" + key + " is not a parameter for procedure " + proc + ".");
            args[key] = passed[i].Value;
        }
        foreach (string d in declared.Where(d => !args.ContainsKey(d)))
            throw new SqlError("Procedure or function '" + proc + "' expects parameter '@" + d + "', which was not supplied.");
        // The body runs in the caller's session, so FMTONLY, NO_BROWSETABLE or DATEFORMAT set
        // inside it stay in force after the call, where SQL Server restores options set inside a
        // procedure.
        ExecuteBatch((string)def.Rows[0][1], args, results);
    }

    public long InsertRows(string table, List<string> columns, List<object[]> rows)
    {
        string sql = "INSERT INTO \"" + TableName(table) + "\" (" + string.Join(", ", columns.Select(c => "\"" + c + "\"")) +
                     ") VALUES (" + string.Join(", ", columns.Select((c, i) => "@p" + i)) + ")";
        foreach (object[] row in rows)
            Run(sql, Enumerable.Range(0, columns.Count).ToDictionary(i => "p" + i, i => row[i]));
        return rows.Count;
    }
}
