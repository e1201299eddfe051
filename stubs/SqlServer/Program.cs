// Stand-in for SQL Server, so that CariImport can be run and tested on a machine without one.
// A TDS 7.4 listener on 127.0.0.1 that speaks just enough of the protocol for Mono's
// System.Data.SqlClient: PRELOGIN, LOGIN7, SQL batches, stored procedure calls and sp_executesql.
// Each database named at login is a SQLite file in the data folder; its tables and stored
// procedures come from <database>.sql beside this program.
// Usage: SqlServer [port, default 1433] [data folder, default ./data]
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Numerics;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

var port = args.Length > 0 ? int.Parse(args[0]) : 1433;
var dataDir = Directory.CreateDirectory(args.Length > 1 ? args[1] : "data").FullName;
var listener = new TcpListener(IPAddress.Loopback, port);
listener.Start();
Console.WriteLine($"SQL Server stand-in on 127.0.0.1:{port}, data in {dataDir}");
var gate = new object();
while (true)
{
    var client = listener.AcceptTcpClient();
    _ = Task.Run(() =>
    {
        using var session = new Session(client.GetStream(), dataDir, gate);
        try { session.Run(); }
        catch (Exception e) when (e is IOException or EndOfStreamException) { }
        finally { client.Close(); }
    });
}

record Param(string Name, bool Output, byte[] TypeInfo)
{
    public object? Value { get; set; }
}

class Session(Stream stream, string dataDir, object gate) : IDisposable
{
    static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
    static readonly byte[] IntType = { 0x26, 4 }, FloatType = { 0x6D, 8 }, MoneyType = { 0x6E, 8 }, DateType = { 0x6F, 8 };
    static readonly byte[] TextType = [0xE7, 0x40, 0x1F, .. Collation];
    static readonly DateTime Epoch = new(1900, 1, 1);
    int packetSize = 4096;
    SqliteConnection? db;
    readonly Dictionary<string, string> procs = new(StringComparer.OrdinalIgnoreCase);

    public void Run()
    {
        while (true)
        {
            var (type, payload) = ReadMessage();
            var reply = new MemoryStream();
            var w = new BinaryWriter(reply, Encoding.Unicode);
            // Every request of every connection runs under this one lock, so requests are answered
            // one at a time; SQL Server runs sessions concurrently.
            lock (gate)
            {
                try { Handle(type, payload, w); }
                catch (Exception e) when (e is not IOException)
                {
                    reply.SetLength(0);
                    Token(w, 0xAA, t =>
                    {
                        // Every failure is reported as error number 50000, state 1, class 16 with
                        // the exception text. SQL Server sends the error's own number and
                        // severity, so code that checks SqlException.Number sees 50000 here.
                        t.Write(50000); t.Write((byte)1); t.Write((byte)16);
                        t.Write((ushort)e.Message.Length); t.Write(e.Message.ToCharArray());
                        BVarChar(t, "SqlServer"); BVarChar(t, ""); t.Write(0);
                    });
                    Done(w, 0xFD, 0x02, 0);
                }
            }
            Send(reply.ToArray());
            if (type == 0x10) packetSize = BitConverter.ToInt32(payload, 8);
        }
    }

    void Handle(byte type, byte[] payload, BinaryWriter w)
    {
        var r = new BinaryReader(new MemoryStream(payload), Encoding.Unicode);
        switch (type)
        {
            case 0x12: // PRELOGIN: version, no encryption, no MARS
                w.Write(new byte[] { 0, 0, 26, 0, 6, 1, 0, 32, 0, 1, 2, 0, 33, 0, 1, 3, 0, 34, 0, 0, 4, 0, 34, 0, 1, 0xFF, 16, 0, 0, 0, 0, 0, 2, 0, 0 });
                break;
            case 0x10: // LOGIN7: any login; opens the database it names
                Open(Encoding.Unicode.GetString(payload, BitConverter.ToUInt16(payload, 68), BitConverter.ToUInt16(payload, 70) * 2));
                Token(w, 0xE3, t => { t.Write((byte)7); t.Write((byte)5); t.Write(Collation); t.Write((byte)0); });
                Token(w, 0xE3, t => { t.Write((byte)4); BVarChar(t, BitConverter.ToInt32(payload, 8).ToString()); BVarChar(t, packetSize.ToString()); });
                Token(w, 0xAD, t => { t.Write((byte)1); t.Write(new byte[] { 0x74, 0, 0, 4 }); BVarChar(t, "SqlServer"); t.Write(new byte[] { 16, 0, 0, 0 }); });
                Done(w, 0xFD, 0, 0);
                break;
            case 0x01: // SQL batch
                r.ReadBytes(r.ReadInt32() - 4);
                Execute(Rewrite(new string(r.ReadChars((payload.Length - (int)r.BaseStream.Position) / 2))), [], false, w);
                break;
            case 0x03: // RPC: a stored procedure by name, or sp_executesql (id 10)
                r.ReadBytes(r.ReadInt32() - 4);
                int nameLength = r.ReadUInt16();
                string name = nameLength == 0xFFFF ? "#" + r.ReadUInt16() : new string(r.ReadChars(nameLength));
                r.ReadUInt16();
                var ps = new List<Param>();
                while (r.BaseStream.Position < payload.Length) ps.Add(ReadParam(r, payload));
                if (name == "#10")
                    Execute(Rewrite((string)ps[0].Value!), ps.Skip(2).ToList(), true, w);
                else if (procs.TryGetValue(name.Trim(), out var body))
                    Execute(body, ps, true, w);
                else
                    throw new InvalidOperationException($"Could not find stored procedure '{name.Trim()}'.");
                break;
            case 0x06: // attention
                Done(w, 0xFD, 0x20, 0);
                break;
            default:
                throw new NotSupportedException($"TDS message type {type}");
        }
    }

    void Open(string database)
    {
        var script = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, database + ".sql"));
        db = new SqliteConnection($"Data Source={Path.Combine(dataDir, database + ".db")}");
        db.Open();
        var parts = Regex.Split(script, "^-- PROC ", RegexOptions.Multiline);
        using (var schema = db.CreateCommand())
        {
            schema.CommandText = parts[0];
            schema.ExecuteNonQuery();
        }
        foreach (var part in parts.Skip(1))
        {
            int end = part.IndexOf('\n');
            foreach (var proc in part[..end].Split(' ', StringSplitOptions.RemoveEmptyEntries)) procs[proc] = part[end..];
        }
    }

    // What SQLite lacks of the SQL that Service1 sends as text.
    static string Rewrite(string sql) =>
        Regex.Replace(sql.Replace("SCOPE_IDENTITY()", "last_insert_rowid()"), @"(\w+)\s*=\s*(\(\s*case\b.*?\bend\s*\))", "$2 AS $1",
            RegexOptions.IgnoreCase | RegexOptions.Singleline);

    // Runs the statements with the parameters bound by name (an unsent one is NULL). A result set whose
    // columns are all named after output parameters sets those; every other one is sent to the client.
    void Execute(string sql, List<Param> ps, bool rpc, BinaryWriter w)
    {
        // All statements of a call share one transaction that is committed after the last result
        // set, so a failing statement also undoes the earlier ones. SQL Server in autocommit mode
        // keeps what already succeeded.
        using var tx = db!.BeginTransaction();
        using var cmd = db.CreateCommand();
        cmd.Transaction = tx;
        cmd.CommandText = sql;
        foreach (var name in Regex.Matches(sql, @"@\w+").Select(m => m.Value).Distinct())
            cmd.Parameters.AddWithValue(name, ps.FirstOrDefault(p => p.Name.Equals(name, StringComparison.OrdinalIgnoreCase))?.Value ?? DBNull.Value);
        using (var reader = cmd.ExecuteReader())
        {
            do
            {
                if (reader.FieldCount == 0) continue;
                var names = Enumerable.Range(0, reader.FieldCount).Select(reader.GetName).ToArray();
                var types = Enumerable.Range(0, reader.FieldCount).Select(i => ColumnType(reader.GetDataTypeName(i))).ToArray();
                var rows = new List<object[]>();
                while (reader.Read())
                {
                    var row = new object[reader.FieldCount];
                    reader.GetValues(row);
                    rows.Add(row);
                }
                var outputs = names.Select(n => ps.FirstOrDefault(p => p.Output && p.Name.TrimStart('@').Equals(n, StringComparison.OrdinalIgnoreCase))).ToArray();
                if (outputs.All(p => p != null))
                {
                    for (int i = 0; i < outputs.Length && rows.Count > 0; i++) outputs[i]!.Value = rows[0][i];
                    continue;
                }
                w.Write((byte)0x81);
                w.Write((ushort)names.Length);
                for (int i = 0; i < names.Length; i++)
                {
                    w.Write(0); w.Write((ushort)1); w.Write(types[i]); BVarChar(w, names[i]);
                }
                foreach (var row in rows)
                {
                    w.Write((byte)0xD1);
                    for (int i = 0; i < row.Length; i++) WriteValue(w, types[i], row[i]);
                }
                Done(w, rpc ? (byte)0xFF : (byte)0xFD, 0x11, rows.Count);
            } while (reader.NextResult());
        }
        tx.Commit();
        if (rpc)
        {
            // The return status is always sent as 0, whereas SQL Server sends the procedure's
            // RETURN value, so a ReturnValue parameter reads 0 here.
            w.Write((byte)0x79); w.Write(0);
            foreach (var p in ps.Where(p => p.Output))
            {
                w.Write((byte)0xAC); w.Write((ushort)0); BVarChar(w, p.Name); w.Write((byte)1); w.Write(0); w.Write((ushort)1);
                w.Write(p.TypeInfo);
                WriteValue(w, p.TypeInfo, p.Value);
            }
        }
        // Rows changed by INSERT, UPDATE or DELETE are never counted in a DONE token, unlike SQL
        // Server with NOCOUNT off, so ExecuteNonQuery does not report them.
        Done(w, rpc ? (byte)0xFE : (byte)0xFD, 0, 0);
    }

    // Declared integer types as int, MONEY as money, FLOAT/REAL as float, DATETIME as datetime, the rest as
    // nvarchar; an expression takes the storage type of its first value (INTEGER, REAL, TEXT).
    static byte[] ColumnType(string declared)
    {
        declared = declared.ToUpperInvariant();
        // A declared type with none of these parts, such as DECIMAL, NUMERIC or BIT, is sent as
        // nvarchar text, where SQL Server would send the column's own type.
        return declared.Contains("INT") ? IntType : declared.Contains("MONEY") ? MoneyType
            : declared.Contains("FLOA") || declared.Contains("REAL") || declared.Contains("DOUB") ? FloatType
            : declared.Contains("DATE") ? DateType : TextType;
    }

    static Param ReadParam(BinaryReader r, byte[] payload)
    {
        string name = new string(r.ReadChars(r.ReadByte()));
        bool output = (r.ReadByte() & 1) != 0;
        int start = (int)r.BaseStream.Position, maxLength = 0, scale = 0;
        byte type = r.ReadByte();
        switch (type)
        {
            case 0x26: case 0x68: case 0x6D: case 0x6E: case 0x6F: maxLength = r.ReadByte(); break;
            case 0x6A: case 0x6C: r.ReadBytes(2); scale = r.ReadByte(); break;
            case 0xE7: case 0xA7: maxLength = r.ReadUInt16(); r.ReadBytes(5); break;
            case 0x63: r.ReadBytes(9); break;
            default: throw new NotSupportedException($"parameter type 0x{type:X2}");
        }
        var param = new Param(name, output, payload[start..(int)r.BaseStream.Position]);
        byte[]? data;
        if (maxLength == 0xFFFF)
        {
            var plp = new MemoryStream();
            if (r.ReadUInt64() != ulong.MaxValue)
                for (int n; (n = r.ReadInt32()) > 0;) plp.Write(r.ReadBytes(n));
            else plp = null;
            data = plp?.ToArray();
        }
        else
        {
            int n = type is 0xE7 or 0xA7 ? r.ReadUInt16() : type == 0x63 ? r.ReadInt32() : r.ReadByte();
            data = n is 0xFFFF or -1 || (n == 0 && type is not (0xE7 or 0xA7 or 0x63)) ? null : r.ReadBytes(n);
        }
        // Decimal, numeric and money arguments become doubles, losing the exactness SQL Server
        // keeps. Datetime arguments become text to the second, dropping the milliseconds SQL
        // Server stores.
        param.Value = data == null ? null : type switch
        {
            0x26 => data.Length switch { 1 => data[0], 2 => BitConverter.ToInt16(data), 4 => BitConverter.ToInt32(data), _ => BitConverter.ToInt64(data) },
            0x68 => (long)data[0],
            0x6D => data.Length == 4 ? BitConverter.ToSingle(data) : BitConverter.ToDouble(data),
            0x6E => (data.Length == 4 ? BitConverter.ToInt32(data) : (long)BitConverter.ToInt32(data) << 32 | BitConverter.ToUInt32(data, 4)) / 10000.0,
            0x6F => Epoch.AddDays(BitConverter.ToInt32(data)).AddMilliseconds(Math.Round(BitConverter.ToUInt32(data, 4) * 10 / 3.0)).ToString("yyyy-MM-dd HH:mm:ss"),
            0x6A or 0x6C => (data[0] == 1 ? 1 : -1) * (double)new BigInteger(data.AsSpan(1), isUnsigned: true) / Math.Pow(10, scale),
            0xA7 => Encoding.Latin1.GetString(data),
            _ => Encoding.Unicode.GetString(data),
        };
        return param;
    }

    static void WriteValue(BinaryWriter w, byte[] typeInfo, object? value)
    {
        byte type = typeInfo[0];
        bool plp = type is 0xE7 or 0xA7 && typeInfo[1] == 0xFF && typeInfo[2] == 0xFF;
        if (value is null or DBNull)
        {
            if (plp) w.Write(ulong.MaxValue);
            else if (type is 0xE7 or 0xA7) w.Write((ushort)0xFFFF);
            else w.Write((byte)0);
            return;
        }
        var inv = CultureInfo.InvariantCulture;
        switch (type)
        {
            case 0x26:
                long number = Convert.ToInt64(value, inv);
                w.Write(typeInfo[1]);
                w.Write(BitConverter.GetBytes(number), 0, typeInfo[1]);
                break;
            case 0x68: w.Write((byte)1); w.Write(Convert.ToBoolean(value, inv)); break;
            case 0x6D: w.Write((byte)8); w.Write(Convert.ToDouble(value, inv)); break;
            case 0x6E:
                long money = (long)Math.Round(Convert.ToDecimal(value, inv) * 10000);
                w.Write((byte)8); w.Write((int)(money >> 32)); w.Write((uint)money);
                break;
            case 0x6F:
                var date = value is string s ? DateTime.Parse(s, inv) : Convert.ToDateTime(value, inv);
                w.Write((byte)8); w.Write((date.Date - Epoch).Days); w.Write((uint)Math.Round(date.TimeOfDay.TotalMilliseconds * 0.3));
                break;
            default:
                var text = Convert.ToString(value, inv)!;
                var bytes = type == 0xA7 ? Encoding.Latin1.GetBytes(text) : Encoding.Unicode.GetBytes(text);
                if (plp)
                {
                    w.Write((ulong)bytes.Length);
                    if (bytes.Length > 0) { w.Write(bytes.Length); w.Write(bytes); }
                    w.Write(0);
                }
                else { w.Write((ushort)bytes.Length); w.Write(bytes); }
                break;
        }
    }

    static void BVarChar(BinaryWriter w, string s)
    {
        w.Write((byte)s.Length);
        w.Write(s.ToCharArray());
    }

    static void Token(BinaryWriter w, byte token, Action<BinaryWriter> body)
    {
        var buffer = new MemoryStream();
        body(new BinaryWriter(buffer, Encoding.Unicode));
        w.Write(token); w.Write((ushort)buffer.Length); w.Write(buffer.ToArray());
    }

    static void Done(BinaryWriter w, byte token, ushort status, long count)
    {
        w.Write(token); w.Write(status); w.Write((ushort)0); w.Write(count);
    }

    (byte, byte[]) ReadMessage()
    {
        var body = new MemoryStream();
        var header = new byte[8];
        do
        {
            stream.ReadExactly(header);
            var chunk = new byte[(header[2] << 8 | header[3]) - 8];
            stream.ReadExactly(chunk);
            body.Write(chunk);
        } while ((header[1] & 1) == 0);
        return (header[0], body.ToArray());
    }

    void Send(byte[] data)
    {
        int max = packetSize - 8;
        for (int pos = 0, id = 1; pos < data.Length; pos += max, id++)
        {
            int n = Math.Min(max, data.Length - pos);
            stream.Write([4, (byte)(pos + n >= data.Length ? 1 : 0), (byte)((n + 8) >> 8), (byte)(n + 8), 0, 0, (byte)id, 0]);
            stream.Write(data, pos, n);
        }
    }

    public void Dispose() => db?.Dispose();
}
