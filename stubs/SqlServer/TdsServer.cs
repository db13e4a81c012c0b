// Stand-in for Microsoft SQL Server, for the tests and the example only: a small TDS listener on
// 127.0.0.1 that answers System.Data.SqlClient and hands every statement to one in-memory SQLite database.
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
using Microsoft.Data.Sqlite;
namespace SqlServerStub
{
    /// <summary>
    /// SQL Server 替身:用法 SqlServer [端口, 默认1433] [T-SQL脚本...]
    /// </summary>
    public static class TdsServer
    {
        /// <summary>
        /// Every connection and every script share this one in-memory SQLite database for the life
        /// of the process, and Run serializes access with lock(db). Nothing persists after the
        /// process ends, unlike a SQL Server database.
        /// </summary>
        static readonly SqliteConnection db = new SqliteConnection("Data Source=:memory:");
        static readonly Dictionary<string, string> procedures = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        static readonly byte[] collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };

        public static void Main(string[] args)
        {
            Start(args.Length > 0 ? int.Parse(args[0]) : 1433, args.Skip(1).ToArray());
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>
        /// 运行脚本后在端口上监听(0为任一空闲端口),返回所用端口
        /// </summary>
        public static int Start(int port, params string[] scripts)
        {
            db.Open();
            foreach (string script in scripts)
            {
                // Batches are split on GO lines and passed to SQLite. Apart from the identity and
                // CREATE PROCEDURE rewrites in Run, the T-SQL must already be valid SQLite,
                // whereas SQL Server accepts its full dialect.
                foreach (string batch in Regex.Split(File.ReadAllText(script), @"^\s*GO\s*$", RegexOptions.Multiline | RegexOptions.IgnoreCase))
                {
                    if (batch.Trim() != "")
                        Run(batch, new List<SqliteParameter>(), new BinaryWriter(Stream.Null), false);
                }
            }
            TcpListener listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            new Thread(() => { while (true) { TcpClient client = listener.AcceptTcpClient(); new Thread(() => Serve(client)) { IsBackground = true }.Start(); } }) { IsBackground = true }.Start();
            return ((IPEndPoint)listener.LocalEndpoint).Port;
        }

        #region TDS
        static void Serve(TcpClient client)
        {
            using (client)
            {
                NetworkStream stream = client.GetStream();
                try
                {
                    while (true)
                    {
                        byte type;
                        byte[] msg = ReadMessage(stream, out type);
                        MemoryStream reply = new MemoryStream();
                        BinaryWriter w = new BinaryWriter(reply);
                        if (type == 0x12)
                        {
                            // PRELOGIN: VERSION, ENCRYPTION = 不支持加密
                            w.Write(new byte[] { 0, 0, 11, 0, 6, 1, 0, 17, 0, 1, 0xFF, 16, 0, 0, 0, 0, 0, 2 });
                        }
                        else if (type == 0x10)
                        {
                            // LOGIN7: 接受任何登录;ENVCHANGE 排序规则, LOGINACK, DONE
                            w.Write(new byte[] { 0xE3, 8, 0, 7, 5 });
                            w.Write(collation);
                            w.Write((byte)0);
                            byte[] name = Encoding.Unicode.GetBytes("stub");
                            w.Write((byte)0xAD);
                            w.Write((ushort)(10 + name.Length));
                            w.Write(new byte[] { 1, 0x74, 0, 0, 4, (byte)(name.Length / 2) });
                            w.Write(name);
                            w.Write(new byte[] { 16, 0, 0, 0 });
                            WriteDone(w, 0xFD, 0, 0, 0);
                        }
                        else if (type == 0x01)
                        {
                            int headers = BitConverter.ToInt32(msg, 0);
                            Execute(Encoding.Unicode.GetString(msg, headers, msg.Length - headers), new List<SqliteParameter>(), w, false);
                        }
                        else if (type == 0x03)
                        {
                            Rpc(msg, w);
                        }
                        Send(stream, reply.ToArray());
                    }
                }
                catch (IOException)
                {
                }
            }
        }

        static byte[] ReadMessage(Stream stream, out byte type)
        {
            MemoryStream msg = new MemoryStream();
            byte[] head = new byte[8];
            do
            {
                stream.ReadExactly(head);
                byte[] body = new byte[(head[2] << 8 | head[3]) - 8];
                stream.ReadExactly(body);
                msg.Write(body);
            } while ((head[1] & 1) == 0);
            type = head[0];
            return msg.ToArray();
        }

        static void Send(Stream stream, byte[] data)
        {
            for (int at = 0; ; at += 4088)
            {
                int n = Math.Min(4088, data.Length - at);
                bool last = at + n == data.Length;
                stream.Write(new byte[] { 4, (byte)(last ? 1 : 0), (byte)((n + 8) >> 8), (byte)(n + 8), 0, 0, 1, 0 });
                stream.Write(data, at, n);
                if (last)
                    return;
            }
        }

        /// <summary>
        /// RPC: sp_executesql (语句, 声明, 参数...) 或按名称调用的存储过程
        /// </summary>
        static void Rpc(byte[] msg, BinaryWriter w)
        {
            int p = BitConverter.ToInt32(msg, 0);
            int nameLength = BitConverter.ToUInt16(msg, p);
            string proc = nameLength == 0xFFFF ? null : Encoding.Unicode.GetString(msg, p + 2, nameLength * 2);
            p += 2 + (proc == null ? 2 : nameLength * 2) + 2;
            List<SqliteParameter> parameters = new List<SqliteParameter>();
            while (p < msg.Length)
            {
                string name = Encoding.Unicode.GetString(msg, p + 1, msg[p] * 2);
                p += 1 + msg[p] * 2 + 1;
                byte type = msg[p++];
                object value = DBNull.Value;
                if (type == 0x26)
                {
                    int length = msg[p + 1];
                    if (length > 0)
                        value = length == 4 ? BitConverter.ToInt32(msg, p + 2) : BitConverter.ToInt64(msg, p + 2);
                    p += 2 + length;
                }
                else if (type == 0xE7)
                {
                    int maxLength = BitConverter.ToUInt16(msg, p);
                    p += 7;
                    if (maxLength == 0xFFFF)
                    {
                        // PLP: 总长度(-1为NULL), 若干块(长度+数据), 以长度0结束
                        bool isNull = BitConverter.ToInt64(msg, p) == -1;
                        p += 8;
                        MemoryStream text = new MemoryStream();
                        while (!isNull && BitConverter.ToInt32(msg, p) > 0)
                        {
                            int chunk = BitConverter.ToInt32(msg, p);
                            text.Write(msg, p + 4, chunk);
                            p += 4 + chunk;
                        }
                        if (!isNull)
                        {
                            value = Encoding.Unicode.GetString(text.ToArray());
                            p += 4;
                        }
                    }
                    else
                    {
                        int length = BitConverter.ToUInt16(msg, p);
                        if (length != 0xFFFF)
                            value = Encoding.Unicode.GetString(msg, p + 2, length);
                        p += 2 + (length == 0xFFFF ? 0 : length);
                    }
                }
                else
                {
                    // Only integer and string parameters are decoded. Any other kind throws here,
                    // and Serve's IOException handler then closes the connection, where SQL Server
                    // would accept the value.
                    throw new IOException("unsupported parameter type " + type);
                }
                parameters.Add(new SqliteParameter(name, value));
            }
            string sql;
            if (proc == null)
            {
                sql = (string)parameters[0].Value;
                parameters.RemoveRange(0, 2);
            }
            else if (!procedures.TryGetValue(proc, out sql))
            {
                WriteFailure(w, "Could not find stored procedure '" + proc + "'.", true);
                return;
            }
            Execute(sql, parameters, w, true);
        }

        static void WriteDone(BinaryWriter w, byte token, int status, int command, long count)
        {
            w.Write(token);
            w.Write((ushort)status);
            w.Write((ushort)command);
            w.Write(count);
        }

        /// <summary>
        /// ERROR 令牌, 再以带错误标志的 DONE (过程内为 DONEPROC) 结束
        /// </summary>
        static void WriteFailure(BinaryWriter w, string message, bool inProc)
        {
            byte[] text = Encoding.Unicode.GetBytes(message);
            w.Write((byte)0xAA);
            w.Write((ushort)(4 + 1 + 1 + 2 + text.Length + 1 + 1 + 4));
            // Every error, including SQLite's own messages, carries this one fixed number and
            // severity, unlike SQL Server, which gives each error its own number.
            w.Write(50000);
            w.Write(new byte[] { 1, 16 });
            w.Write((ushort)(text.Length / 2));
            w.Write(text);
            w.Write(new byte[] { 0, 0 });
            w.Write(0);
            WriteDone(w, inProc ? (byte)0xFE : (byte)0xFD, 2, 0, 0);
        }
        #endregion

        #region SQLite
        /// <summary>
        /// 执行一批语句,SQLite 的错误作为 ERROR 返回
        /// </summary>
        static void Execute(string sql, List<SqliteParameter> parameters, BinaryWriter w, bool inProc)
        {
            try
            {
                Run(sql, parameters, w, inProc);
            }
            catch (SqliteException e)
            {
                WriteFailure(w, e.Message, inProc);
            }
        }

        /// <summary>
        /// 转换 SQLite 没有的写法(identity 列, CREATE PROCEDURE),结果写成 COLMETADATA, ROW, DONE
        /// </summary>
        static void Run(string sql, List<SqliteParameter> parameters, BinaryWriter w, bool inProc)
        {
            Match create = Regex.Match(sql, @"^\s*create\s+proc(edure)?\s+(\w+).*?\bas\b(.*)$", RegexOptions.Singleline | RegexOptions.IgnoreCase);
            lock (db)
            {
                if (create.Success)
                {
                    // A procedure is kept only as the text after AS and is later run with the
                    // caller's parameters bound as SQLite parameters. Nothing is compiled or
                    // checked at creation, unlike SQL Server.
                    procedures[create.Groups[2].Value] = create.Groups[3].Value;
                    WriteDone(w, 0xFD, 0, 0, 0);
                    return;
                }
                using (SqliteCommand cmd = db.CreateCommand())
                {
                    cmd.CommandText = Regex.Replace(sql, @"\bint\s+identity\s*\(\s*1\s*,\s*1\s*\)", "integer", RegexOptions.IgnoreCase);
                    cmd.Parameters.AddRange(parameters);
                    using (SqliteDataReader reader = cmd.ExecuteReader())
                    {
                        do
                        {
                            if (reader.FieldCount > 0)
                                WriteResult(reader, w, inProc ? (byte)0xFF : (byte)0xFD);
                        } while (reader.NextResult());
                        WriteDone(w, inProc ? (byte)0xFE : (byte)0xFD, reader.RecordsAffected < 0 ? 0 : 0x10, 0, Math.Max(reader.RecordsAffected, 0));
                    }
                }
            }
        }

        static void WriteResult(SqliteDataReader reader, BinaryWriter w, byte doneToken)
        {
            List<object[]> rows = new List<object[]>();
            while (reader.Read())
            {
                object[] row = new object[reader.FieldCount];
                reader.GetValues(row);
                rows.Add(row);
            }
            bool[] isInt = new bool[reader.FieldCount];
            w.Write((byte)0x81);
            w.Write((ushort)reader.FieldCount);
            for (int i = 0; i < reader.FieldCount; i++)
            {
                // A column goes out as a 64-bit integer only when every non-null value is one;
                // everything else, dates included, is sent as Unicode text. SQL Server instead
                // returns each column's declared type.
                isInt[i] = rows.Any(r => r[i] is long) && rows.All(r => r[i] is long || r[i] is DBNull);
                w.Write(0);
                w.Write((ushort)1);
                if (isInt[i])
                {
                    w.Write(new byte[] { 0x26, 8 });
                }
                else
                {
                    w.Write(new byte[] { 0xE7, 0xFF, 0xFF });
                    w.Write(collation);
                }
                byte[] name = Encoding.Unicode.GetBytes(reader.GetName(i));
                w.Write((byte)(name.Length / 2));
                w.Write(name);
            }
            foreach (object[] row in rows)
            {
                w.Write((byte)0xD1);
                for (int i = 0; i < row.Length; i++)
                {
                    if (isInt[i])
                    {
                        w.Write((byte)(row[i] is DBNull ? 0 : 8));
                        if (!(row[i] is DBNull))
                            w.Write((long)row[i]);
                    }
                    else if (row[i] is DBNull)
                    {
                        w.Write(-1L);
                    }
                    else
                    {
                        byte[] text = Encoding.Unicode.GetBytes(Convert.ToString(row[i], CultureInfo.InvariantCulture));
                        w.Write((long)text.Length);
                        if (text.Length > 0)
                        {
                            w.Write(text.Length);
                            w.Write(text);
                        }
                        w.Write(0);
                    }
                }
            }
            WriteDone(w, doneToken, 0x11, 0xC1, rows.Count);
        }
        #endregion
    }
}
