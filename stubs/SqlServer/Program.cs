/*
 * Stand-in for Microsoft SQL Server, which can't be had here. It speaks enough of the TDS 7.4
 * protocol for SqlClient (pre-login without encryption, login, SQL batches, RPC for
 * sp_executesql and stored procedures, transaction-manager requests) and hands every statement
 * to SQLite through Mono.Data.Sqlite. Stored procedures made by CREATE PROCEDURE are kept while
 * it runs. Start: mono SqlServer.exe <port> <database file>; it listens on 127.0.0.1 only.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Mono.Data.Sqlite;

namespace SqlServer
{
    static class Program
    {
        public static readonly Dictionary<string, string> Procedures = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        public static string DatabaseFile;

        static void Main(string[] args)
        {
            DatabaseFile = args[1];
            TcpListener listener = new TcpListener(IPAddress.Loopback, int.Parse(args[0]));
            listener.Start();
            Console.WriteLine("listening on 127.0.0.1:" + args[0]);
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                new Thread(() => new Session(client).Run()) { IsBackground = true }.Start();
            }
        }
    }

    class Session
    {
        const byte Done = 0xFD, DoneProc = 0xFE, DoneInProc = 0xFF;
        const ushort More = 0x01, Error = 0x02, Count = 0x10;
        static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };

        readonly NetworkStream net;
        readonly SqliteConnection db;
        long transaction;

        public Session(TcpClient client)
        {
            net = client.GetStream();
            db = new SqliteConnection("Data Source=" + Program.DatabaseFile + ";Version=3");
            db.Open();
            new SqliteCommand("PRAGMA busy_timeout = 5000", db).ExecuteNonQuery();
        }

        public void Run()
        {
            using (db)
            {
                byte type;
                byte[] message;
                while ((message = Receive(out type)) != null)
                {
                    MemoryStream response = new MemoryStream();
                    BinaryWriter w = new BinaryWriter(response);
                    BinaryReader r = new BinaryReader(new MemoryStream(message));
                    try
                    {
                        switch (type)
                        {
                            case 0x12: // pre-login: version 15.0, encryption not supported, default instance, no MARS
                                w.Write(new byte[] { 0, 0, 21, 0, 6, 1, 0, 27, 0, 1, 2, 0, 28, 0, 1, 4, 0, 29, 0, 1, 0xFF, 15, 0, 0, 0, 0, 0, 2, 0, 0 });
                                break;
                            case 0x10: Login(message, w); break;
                            case 0x01:
                                SkipHeaders(r);
                                Batch(Encoding.Unicode.GetString(r.ReadBytes(message.Length)), new Dictionary<string, object>(), w, Done);
                                break;
                            case 0x03: Rpc(r, w); break;
                            case 0x0E: TransactionRequest(r, w); break;
                            default: throw new NotSupportedException("TDS message type 0x" + type.ToString("X2"));
                        }
                    }
                    catch (Exception e)
                    {
                        response.SetLength(0);
                        WriteError(w, e.Message);
                        WriteDone(w, Done, Error, 0, 0);
                    }
                    Send(response.ToArray());
                }
            }
        }

        void Login(byte[] login, BinaryWriter w)
        {
            int offset = BitConverter.ToUInt16(login, 68), length = BitConverter.ToUInt16(login, 70);
            // Login never checks the user or password, and the requested database is only echoed
            // back, so every session uses the one SQLite file. SQL Server, by contrast,
            // authenticates the user and refuses a login to a database that does not exist.
            string database = length == 0 ? "master" : Encoding.Unicode.GetString(login, offset, length * 2);
            Token(w, 0xE3, new byte[] { 1 }, BVarChar(database), BVarChar("master"));
            Token(w, 0xE3, new byte[] { 7, 5 }, Collation, new byte[] { 0 });
            Token(w, 0xAD, new byte[] { 1, 0x74, 0, 0, 4 }, BVarChar("SqlServer stand-in"), new byte[] { 15, 0, 0, 0 });
            WriteDone(w, Done, 0, 0, 0);
        }

        void Rpc(BinaryReader r, BinaryWriter w)
        {
            SkipHeaders(r);
            ushort nameLength = r.ReadUInt16();
            // Only procedure id 10 is recognized. SQL Server also runs the other built-in ids,
            // such as sp_prepare and sp_execute, which here end as an unknown procedure.
            string name = nameLength == 0xFFFF ? (r.ReadUInt16() == 10 ? "sp_executesql" : "") : Encoding.Unicode.GetString(r.ReadBytes(nameLength * 2));
            r.ReadUInt16();
            List<KeyValuePair<string, object>> values = new List<KeyValuePair<string, object>>();
            while (r.BaseStream.Position < r.BaseStream.Length)
            {
                string parameter = Encoding.Unicode.GetString(r.ReadBytes(r.ReadByte() * 2));
                r.ReadByte();
                values.Add(new KeyValuePair<string, object>(parameter, ReadValue(r)));
            }
            string sql;
            if (name.Equals("sp_executesql", StringComparison.OrdinalIgnoreCase))
            {
                sql = (string)values[0].Value;
                // The parameter declaration string is dropped unread, so declared types are never
                // checked against the values as SQL Server would check them.
                values = values.Skip(2).ToList();
            }
            else if (!Program.Procedures.TryGetValue(name, out sql))
                throw new InvalidOperationException("Could not find stored procedure '" + name + "'.");
            Batch(sql, values.ToDictionary(v => v.Key, v => v.Value), w, DoneInProc);
        }

        /// <summary>Runs each statement of the batch, one result set or row count per statement, and stops at the first error.</summary>
        void Batch(string sql, Dictionary<string, object> parameters, BinaryWriter w, byte doneToken)
        {
            byte lastToken = doneToken == Done ? Done : DoneProc;
            Match procedure = Regex.Match(sql, @"^\s*CREATE\s+PROC(?:EDURE)?\s+(?:\[?dbo\]?\.)?\[?(\w+)\]?(.*?)\bAS\b(.*)$", RegexOptions.Singleline | RegexOptions.IgnoreCase);
            if (procedure.Success)
            {
                lock (Program.Procedures)
                {
                    if (Program.Procedures.ContainsKey(procedure.Groups[1].Value))
                        throw new InvalidOperationException("There is already an object named '" + procedure.Groups[1].Value + "' in the database.");
                    // Only the body after AS is kept and the parameter list is dropped, so
                    // declared defaults and OUTPUT parameters have no effect, unlike in SQL
                    // Server.
                    Program.Procedures[procedure.Groups[1].Value] = procedure.Groups[3].Value;
                }
                WriteDone(w, Done, 0, 0, 0);
                return;
            }
            foreach (string statement in Split(sql))
            {
                try
                {
                    using (SqliteCommand cmd = new SqliteCommand(statement, db))
                    {
                        foreach (KeyValuePair<string, object> p in parameters)
                            if (Regex.IsMatch(statement, Regex.Escape(p.Key) + @"\b", RegexOptions.IgnoreCase))
                                cmd.Parameters.AddWithValue(p.Key, p.Value);
                        using (SqliteDataReader reader = cmd.ExecuteReader())
                        {
                            if (reader.FieldCount > 0)
                                WriteDone(w, doneToken, More | Count, 0xC1, WriteResult(reader, w));
                            else if (Regex.IsMatch(statement, @"^\s*(INSERT|UPDATE|DELETE|REPLACE)\b", RegexOptions.IgnoreCase))
                                WriteDone(w, doneToken, More | Count, 0, reader.RecordsAffected);
                            else
                                WriteDone(w, doneToken, More, 0, 0);
                        }
                    }
                }
                catch (SqliteException e)
                {
                    WriteError(w, e.Message);
                    WriteDone(w, lastToken, Error, 0, 0);
                    // The batch ends at the first SQLite error, whereas SQL Server goes on to the
                    // next statement after most statement-level errors.
                    return;
                }
            }
            WriteDone(w, lastToken, 0, 0, 0);
        }

        void TransactionRequest(BinaryReader r, BinaryWriter w)
        {
            SkipHeaders(r);
            switch (r.ReadUInt16())
            {
                case 5: // begin
                    // BEGIN runs on SQLite, which refuses a second BEGIN before COMMIT or
                    // ROLLBACK, while SQL Server nests transactions.
                    new SqliteCommand("BEGIN", db).ExecuteNonQuery();
                    Token(w, 0xE3, new byte[] { 8, 8 }, BitConverter.GetBytes(++transaction), new byte[] { 0 });
                    break;
                case 7: // commit
                    new SqliteCommand("COMMIT", db).ExecuteNonQuery();
                    Token(w, 0xE3, new byte[] { 9, 0, 8 }, BitConverter.GetBytes(transaction));
                    break;
                case 8: // rollback
                    new SqliteCommand("ROLLBACK", db).ExecuteNonQuery();
                    Token(w, 0xE3, new byte[] { 10, 0, 8 }, BitConverter.GetBytes(transaction));
                    break;
                default:
                    throw new NotSupportedException("transaction request");
            }
            WriteDone(w, Done, 0, 0, 0);
        }

        /// <summary>Sends the reader's rows; each column's TDS type follows the values it holds.</summary>
        static long WriteResult(SqliteDataReader reader, BinaryWriter w)
        {
            List<object[]> rows = new List<object[]>();
            while (reader.Read())
            {
                object[] row = new object[reader.FieldCount];
                reader.GetValues(row);
                rows.Add(row);
            }
            char[] kinds = new char[reader.FieldCount];
            w.Write((byte)0x81);
            w.Write((ushort)reader.FieldCount);
            for (int i = 0; i < kinds.Length; i++)
            {
                List<char> seen = rows.Where(row => !(row[i] is DBNull)).Select(row => Kind(row[i])).Distinct().ToList();
                // Types come from the values, not from declared columns as in SQL Server. A column
                // that is all NULL or mixes kinds goes out as nvarchar(max), and an integer column
                // whose values all fit in 32 bits goes out as int.
                kinds[i] = seen.Count == 1 ? seen[0] : 's';
                if (kinds[i] == 'l' && rows.All(row => row[i] is DBNull || (Convert.ToInt64(row[i]) >= int.MinValue && Convert.ToInt64(row[i]) <= int.MaxValue)))
                    kinds[i] = 'i';
                w.Write(0);
                w.Write((ushort)1);
                switch (kinds[i])
                {
                    case 'i': w.Write(new byte[] { 0x26, 4 }); break;
                    case 'l': w.Write(new byte[] { 0x26, 8 }); break;
                    case 'f': w.Write(new byte[] { 0x6D, 8 }); break;
                    case 'b': w.Write(new byte[] { 0x68, 1 }); break;
                    case 'd': w.Write(new byte[] { 0x6F, 8 }); break;
                    case 'x': w.Write(new byte[] { 0xA5, 0xFF, 0xFF }); break;
                    default: w.Write(new byte[] { 0xE7, 0xFF, 0xFF }); w.Write(Collation); break;
                }
                w.Write(BVarChar(reader.GetName(i)));
            }
            foreach (object[] row in rows)
            {
                w.Write((byte)0xD1);
                for (int i = 0; i < kinds.Length; i++)
                {
                    object v = row[i];
                    if (v is DBNull)
                    {
                        if (kinds[i] == 'x' || kinds[i] == 's') w.Write(ulong.MaxValue);
                        else w.Write((byte)0);
                        continue;
                    }
                    switch (kinds[i])
                    {
                        case 'i': w.Write((byte)4); w.Write(Convert.ToInt32(v)); break;
                        case 'l': w.Write((byte)8); w.Write(Convert.ToInt64(v)); break;
                        case 'f': w.Write((byte)8); w.Write(Convert.ToDouble(v)); break;
                        case 'b': w.Write((byte)1); w.Write((bool)v); break;
                        case 'd':
                            DateTime d = (DateTime)v;
                            w.Write((byte)8);
                            w.Write((d.Date - new DateTime(1900, 1, 1)).Days);
                            w.Write((uint)Math.Round(d.TimeOfDay.TotalMilliseconds * 0.3));
                            break;
                        case 'x': WritePlp(w, (byte[])v); break;
                        default: WritePlp(w, Encoding.Unicode.GetBytes(Convert.ToString(v, CultureInfo.InvariantCulture))); break;
                    }
                }
            }
            return rows.Count;
        }

        static char Kind(object v)
        {
            if (v is long || v is int || v is short || v is byte) return 'l';
            // Decimal values are sent as float, where SQL Server would send a decimal type.
            if (v is double || v is float || v is decimal) return 'f';
            if (v is bool) return 'b';
            if (v is DateTime) return 'd';
            if (v is byte[]) return 'x';
            return 's';
        }

        /// <summary>One RPC parameter value of the types SqlClient sends for int, bigint, string, bit, float, DateTime and binary values.</summary>
        static object ReadValue(BinaryReader r)
        {
            byte type = r.ReadByte();
            switch (type)
            {
                case 0x26: // INTN
                case 0x68: // BITN
                case 0x6D: // FLTN
                case 0x6F: // DATETIMN
                    r.ReadByte();
                    byte length = r.ReadByte();
                    if (length == 0) return DBNull.Value;
                    if (type == 0x68) return r.ReadByte() != 0;
                    if (type == 0x6D) return length == 4 ? r.ReadSingle() : r.ReadDouble();
                    if (type == 0x6F) return new DateTime(1900, 1, 1).AddDays(r.ReadInt32()).AddMilliseconds(Math.Round(r.ReadUInt32() / 0.3));
                    return length == 1 ? r.ReadByte() : length == 2 ? r.ReadInt16() : length == 4 ? (object)r.ReadInt32() : r.ReadInt64();
                case 0xE7: // NVARCHAR
                case 0xA5: // VARBINARY
                    ushort max = r.ReadUInt16();
                    if (type == 0xE7) r.ReadBytes(5);
                    byte[] data;
                    if (max == 0xFFFF)
                        data = ReadPlp(r);
                    else
                    {
                        ushort size = r.ReadUInt16();
                        data = size == 0xFFFF ? null : r.ReadBytes(size);
                    }
                    if (data == null) return DBNull.Value;
                    return type == 0xE7 ? (object)Encoding.Unicode.GetString(data) : data;
                case 0x63: // NTEXT
                    r.ReadInt32();
                    r.ReadBytes(5);
                    int textLength = r.ReadInt32();
                    return textLength < 0 ? (object)DBNull.Value : Encoding.Unicode.GetString(r.ReadBytes(textLength));
                default:
                    // Other parameter types, such as decimal, uniqueidentifier or date, are
                    // refused here, though SQL Server accepts them.
                    throw new NotSupportedException("parameter type 0x" + type.ToString("X2"));
            }
        }

        static byte[] ReadPlp(BinaryReader r)
        {
            if (r.ReadUInt64() == ulong.MaxValue) return null;
            MemoryStream data = new MemoryStream();
            for (uint chunk = r.ReadUInt32(); chunk > 0; chunk = r.ReadUInt32())
                data.Write(r.ReadBytes((int)chunk), 0, (int)chunk);
            return data.ToArray();
        }

        static void WritePlp(BinaryWriter w, byte[] data)
        {
            w.Write((ulong)data.Length);
            if (data.Length > 0)
            {
                w.Write(data.Length);
                w.Write(data);
            }
            w.Write(0);
        }

        /// <summary>Splits a batch at the semicolons outside quotes and brackets.</summary>
        static List<string> Split(string sql)
        {
            List<string> statements = new List<string>();
            StringBuilder current = new StringBuilder();
            char close = '\0';
            foreach (char c in sql + ";")
            {
                if (close != '\0') { if (c == close) close = '\0'; }
                else if (c == '\'' || c == '"') close = c;
                else if (c == '[') close = ']';
                else if (c == ';')
                {
                    if (current.ToString().Trim() != "") statements.Add(current.ToString());
                    current.Clear();
                    continue;
                }
                current.Append(c);
            }
            return statements;
        }

        static void SkipHeaders(BinaryReader r)
        {
            r.ReadBytes(r.ReadInt32() - 4);
        }

        static byte[] BVarChar(string s)
        {
            return new[] { (byte)s.Length }.Concat(Encoding.Unicode.GetBytes(s)).ToArray();
        }

        static void Token(BinaryWriter w, byte token, params byte[][] parts)
        {
            w.Write(token);
            w.Write((ushort)parts.Sum(p => p.Length));
            foreach (byte[] part in parts) w.Write(part);
        }

        static void WriteError(BinaryWriter w, string message)
        {
            // Every error is sent as number 50000, state 1, class 16 with the SQLite message, so
            // SqlException.Number can't tell errors apart as it can with SQL Server.
            Token(w, 0xAA, BitConverter.GetBytes(50000), new byte[] { 1, 16 }, BitConverter.GetBytes((ushort)message.Length),
                Encoding.Unicode.GetBytes(message), BVarChar("SqlServer"), BVarChar(""), BitConverter.GetBytes(1));
        }

        static void WriteDone(BinaryWriter w, byte token, ushort status, ushort command, long count)
        {
            w.Write(token);
            w.Write(status);
            w.Write(command);
            w.Write(count);
        }

        byte[] Receive(out byte type)
        {
            type = 0;
            MemoryStream message = new MemoryStream();
            while (true)
            {
                byte[] header = ReadExactly(8);
                if (header == null) return null;
                type = header[0];
                byte[] payload = ReadExactly((header[2] << 8 | header[3]) - 8);
                if (payload == null) return null;
                message.Write(payload, 0, payload.Length);
                if ((header[1] & 1) != 0) return message.ToArray();
            }
        }

        byte[] ReadExactly(int count)
        {
            byte[] buffer = new byte[count];
            for (int read = 0, n; read < count; read += n)
                if ((n = net.Read(buffer, read, count - read)) <= 0) return null;
            return buffer;
        }

        void Send(byte[] payload)
        {
            const int size = 4096 - 8;
            for (int offset = 0, packet = 1; offset < payload.Length || offset == 0; offset += size, packet++)
            {
                int length = Math.Min(size, payload.Length - offset);
                bool last = offset + size >= payload.Length;
                net.Write(new byte[] { 4, (byte)(last ? 1 : 0), (byte)((length + 8) >> 8), (byte)(length + 8), 0, 0, (byte)packet, 0 }, 0, 8);
                net.Write(payload, offset, length);
                if (last) break;
            }
        }
    }
}
