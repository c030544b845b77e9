// Stand-in for Sefim's SQL Server: a TDS 7.4 listener on 127.0.0.1 that hands each SQL batch and
// each sp_executesql call, with its parameters, to SQLite and answers the rows. No encryption and
// no sign-in check; only the types the program sends and reads (INTN, NVARCHAR).
using System.Net;
using System.Net.Sockets;
using System.Text;
using Microsoft.Data.Sqlite;

/// <summary>
/// Queries are run as SQLite runs them, so T-SQL that SQLite rejects comes back as an error token
/// where SQL Server would run it.
/// </summary>
class SqlServer(string db)
{
    static readonly byte[] Collation = [0x09, 0x04, 0xD0, 0x00, 0x34];

    public async Task RunAsync(int port)
    {
        var listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        while (true)
        {
            var client = await listener.AcceptTcpClientAsync();
            _ = Task.Run(() => Serve(client));
        }
    }

    void Serve(TcpClient client)
    {
        using var stream = client.GetStream();
        try
        {
            while (true)
            {
                var (type, message) = ReadMessage(stream);
                var reply = new MemoryStream();
                var w = new BinaryWriter(reply);
                switch (type)
                {
                    case 0x12: // PRELOGIN: VERSION, ENCRYPTION = not supported
                        w.Write([0x00, 0, 11, 0, 6, 0x01, 0, 17, 0, 1, 0xFF, 16, 0, 0, 0, 0, 0, 0x02]);
                        break;
                    case 0x10: // LOGIN7: collation, LOGINACK, DONE
                        w.Write([0xE3, 8, 0, 7, 5, .. Collation, 0]);
                        var name = Encoding.Unicode.GetBytes("SefimStub");
                        w.Write((byte)0xAD);
                        w.Write((ushort)(10 + name.Length));
                        w.Write([1, 0x74, 0, 0, 4, (byte)(name.Length / 2), .. name, 16, 0, 0, 0]);
                        Done(w, 0xFD, 0, 0);
                        break;
                    case 0x01: // SQL batch: ALL_HEADERS, then the statement
                        int headers = BitConverter.ToInt32(message, 0);
                        Execute(w, Encoding.Unicode.GetString(message, headers, message.Length - headers), [], false);
                        break;
                    case 0x03: // RPC: sp_executesql(statement, declarations, parameters...)
                        var (statement, parameters) = ReadRpc(message);
                        Execute(w, statement, parameters, true);
                        break;
                    // Other message types, such as an attention that cancels a request, get no
                    // reply here, whereas SQL Server answers an attention with an acknowledging
                    // DONE.
                    default:
                        continue;
                }
                WriteMessage(stream, reply.ToArray());
            }
        }
        catch (EndOfStreamException) { }
        catch (IOException) { }
    }

    static (string, List<(string, object?)>) ReadRpc(byte[] message)
    {
        var r = new BinaryReader(new MemoryStream(message));
        r.ReadBytes(r.ReadInt32() - 4);
        ushort nameLength = r.ReadUInt16();
        // The procedure name or id is skipped unread, so every RPC runs as sp_executesql whatever
        // it names, unlike SQL Server.
        r.ReadBytes(nameLength == 0xFFFF ? 2 : nameLength * 2);
        r.ReadUInt16();
        var values = new List<(string, object?)>();
        while (r.BaseStream.Position < r.BaseStream.Length)
        {
            string name = Encoding.Unicode.GetString(r.ReadBytes(r.ReadByte() * 2));
            r.ReadByte();
            byte type = r.ReadByte();
            if (type == 0x26)
            {
                r.ReadByte();
                int length = r.ReadByte();
                values.Add((name, length == 0 ? null : length == 4 ? r.ReadInt32() : r.ReadInt64()));
            }
            else if (type == 0xE7)
            {
                r.ReadBytes(7);
                ushort length = r.ReadUInt16();
                values.Add((name, length == 0xFFFF ? null : Encoding.Unicode.GetString(r.ReadBytes(length))));
            }
            else
            {
                // Parameters of any type but INTN and NVARCHAR are refused here, though SQL Server
                // accepts them.
                throw new NotSupportedException($"TDS türü desteklenmiyor: 0x{type:X2}");
            }
        }
        return ((string)values[0].Item2!, values.Skip(2).ToList());
    }

    void Execute(BinaryWriter w, string sql, List<(string, object?)> parameters, bool rpc)
    {
        var rows = new List<object[]>();
        try
        {
            using var connection = new SqliteConnection(db);
            connection.Open();
            var command = connection.CreateCommand();
            command.CommandText = sql;
            foreach (var (name, value) in parameters)
                command.Parameters.AddWithValue(name, value ?? DBNull.Value);
            using var reader = command.ExecuteReader();
            while (reader.Read())
            {
                var row = new object[reader.FieldCount];
                reader.GetValues(row);
                rows.Add(row);
            }
            if (reader.FieldCount > 0)
                WriteRows(w, reader, rows);
        }
        catch (SqliteException ex)
        {
            var text = Encoding.Unicode.GetBytes(ex.Message);
            w.Write((byte)0xAA);
            w.Write((ushort)(14 + text.Length));
            w.Write(50000);
            w.Write([1, 16]);
            w.Write((ushort)(text.Length / 2));
            w.Write([.. text, 0, 0, 0, 0, 0, 0]);
            Done(w, (byte)(rpc ? 0xFF : 0xFD), 0x02, 0);
            if (rpc)
                Done(w, 0xFE, 0x02, 0);
            return;
        }
        Done(w, (byte)(rpc ? 0xFF : 0xFD), 0x10, rows.Count);
        if (rpc)
        {
            w.Write((byte)0x79);
            w.Write(0);
            Done(w, 0xFE, 0, 0);
        }
    }

    // Whole-number columns go out as INTN(4), as SQL Server's int; all others as NVARCHAR.
    static void WriteRows(BinaryWriter w, SqliteDataReader reader, List<object[]> rows)
    {
        var isInt = new bool[reader.FieldCount];
        w.Write((byte)0x81);
        w.Write((ushort)reader.FieldCount);
        for (int i = 0; i < reader.FieldCount; i++)
        {
            isInt[i] = rows.All(row => row[i] is long or DBNull);
            w.Write(0);
            w.Write((ushort)1);
            w.Write(isInt[i] ? [0x26, 4] : [0xE7, 0x40, 0x1F, .. Collation]);
            var name = Encoding.Unicode.GetBytes(reader.GetName(i));
            w.Write([(byte)(name.Length / 2), .. name]);
        }
        foreach (var row in rows)
        {
            w.Write((byte)0xD1);
            for (int i = 0; i < row.Length; i++)
            {
                // A value outside the int range is cut to its low 32 bits here, where SQL Server
                // would send a bigint column whole.
                if (isInt[i] && row[i] is long number)
                    w.Write([4, .. BitConverter.GetBytes((int)number)]);
                else if (isInt[i])
                    w.Write((byte)0);
                else if (row[i] is DBNull)
                    w.Write((ushort)0xFFFF);
                else
                {
                    var text = Encoding.Unicode.GetBytes(Convert.ToString(row[i], System.Globalization.CultureInfo.InvariantCulture)!);
                    w.Write((ushort)text.Length);
                    w.Write(text);
                }
            }
        }
    }

    static void Done(BinaryWriter w, byte token, ushort status, long count)
    {
        w.Write(token);
        w.Write(status);
        w.Write((ushort)0xC1);
        w.Write(count);
    }

    static (byte, byte[]) ReadMessage(Stream stream)
    {
        var body = new MemoryStream();
        var header = new byte[8];
        do
        {
            stream.ReadExactly(header);
            var payload = new byte[(header[2] << 8 | header[3]) - 8];
            stream.ReadExactly(payload);
            body.Write(payload);
        } while ((header[1] & 0x01) == 0);
        return (header[0], body.ToArray());
    }

    // Replies go out as tabular-result packets of at most 4096 bytes, the size before any
    // packet-size change.
    static void WriteMessage(Stream stream, byte[] data)
    {
        for (int offset = 0; ; offset += 4088)
        {
            int length = Math.Min(4088, data.Length - offset);
            bool last = offset + length == data.Length;
            stream.Write([0x04, (byte)(last ? 1 : 0), (byte)((length + 8) >> 8), (byte)(length + 8), 0, 0, 1, 0]);
            stream.Write(data, offset, length);
            if (last)
                break;
        }
    }
}
