// STAND-IN for Microsoft SQL Server, which these machines do not have: it speaks just enough of TDS (MS-TDS,
// SQL Server's wire protocol, version 7.4) for System.Data.SqlClient, Mono's included, to log in and run SQL
// batches, and runs each batch on a SQLite file through ODBC (the SQLite3 driver of libsqliteodbc), so every answer
// comes from that file. It accepts any user and password, never encrypts (it tells the client it cannot), returns
// every column as nullable NVARCHAR(MAX) text, and passes a failing query's message back as a SQL error. One thread
// serves each connection; pooled connections are reused as they come.
//
//     mono SqlServer.exe <port> <SQLite database file>
using System;
using System.Data;
using System.Data.Odbc;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Zallavio.Stubs.SqlServer
{
    public static class Program
    {
        /// <summary>The packet size announced at login and used for every answer.</summary>
        public const int PacketSize = 4096;

        /// <summary>SQL_Latin1_General_CP1_CI_AS: LCID 0x0409, case-insensitive, sort ID 52 (code page 1252).</summary>
        public static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };

        private static string connectionString;

        public static int Main(string[] args)
        {
            if (args.Length != 2)
            {
                Console.Error.WriteLine("usage: SqlServer <port> <SQLite database file>");
                return 2;
            }
            int port = int.Parse(args[0]);
            string file = Path.GetFullPath(args[1]);
            if (!File.Exists(file))
            {
                Console.Error.WriteLine("No such database file: " + file);
                return 2;
            }
            connectionString = "Driver=SQLite3;Database=" + file;

            TcpListener listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Console.WriteLine("Serving " + file + " as SQL Server on 127.0.0.1," + port);
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                Thread thread = new Thread(delegate () { Serve(client); });
                thread.IsBackground = true;
                thread.Start();
            }
        }

        /// <summary>Answers one connection's messages, one after the other, until the client closes it.</summary>
        private static void Serve(TcpClient client)
        {
            try
            {
                using (client)
                {
                    NetworkStream stream = client.GetStream();
                    int type, status;
                    byte[] message;
                    while ((message = Receive(stream, out type, out status)) != null)
                    {
                        Reply reply = new Reply(stream);
                        // RESETCONNECTION(SKIPTRAN), set when the pool hands the connection out again: there is no
                        // session state to reset, so it is only acknowledged.
                        if ((status & 0x18) != 0)
                            reply.Token(0xE3, new Writer().Byte(18).Byte(0).Byte(0));
                        if (type == 18)
                            PreLogin(reply);
                        else if (type == 16)
                            Login(message, reply);
                        else if (type == 1)
                            Batch(message, reply);
                        else if (type == 6)
                            reply.Done(0x20, 0, 0); // ATTENTION: the answer to the batch before has been sent whole
                        else
                            reply.Error("The SQL Server stand-in does not take TDS messages of type " + type + ".").Done(0x02, 0, 0);
                        reply.Send(true);
                    }
                }
            }
            catch (IOException)
            {
                // the client went away
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e);
            }
        }

        /// <summary>
        /// One message, joined from its packets (the last has the end-of-message bit), with the type and status of
        /// its first packet; null when the client has closed the connection.
        /// </summary>
        private static byte[] Receive(Stream stream, out int type, out int status)
        {
            MemoryStream message = new MemoryStream();
            byte[] header = new byte[8];
            type = status = -1;
            do
            {
                if (!Read(stream, header))
                    return null;
                if (type < 0)
                {
                    type = header[0];
                    status = header[1];
                }
                byte[] data = new byte[((header[2] << 8) | header[3]) - 8];
                if (!Read(stream, data))
                    return null;
                message.Write(data, 0, data.Length);
            }
            while ((header[1] & 0x01) == 0);
            return message.ToArray();
        }

        private static bool Read(Stream stream, byte[] buffer)
        {
            for (int done = 0, n; done < buffer.Length; done += n)
            {
                n = stream.Read(buffer, done, buffer.Length - done);
                if (n <= 0)
                    return false;
            }
            return true;
        }

        /// <summary>PRELOGIN: a version, encryption not supported (so no TLS), no instance mismatch, no MARS.</summary>
        private static void PreLogin(Reply reply)
        {
            reply.Raw(new byte[]
            {
                0, 0, 21, 0, 6,         // VERSION at 21, 6 bytes
                1, 0, 27, 0, 1,         // ENCRYPTION at 27, 1 byte
                2, 0, 28, 0, 1,         // INSTOPT at 28, 1 byte
                4, 0, 29, 0, 1,         // MARS at 29, 1 byte
                0xFF,
                11, 0, 0x08, 0x34, 0, 0,    // 11.0.2100
                2,                      // ENCRYPT_NOT_SUP
                0,                      // the instance name is fine
                0,                      // MARS off
            });
        }

        /// <summary>LOGIN7: any user and password will do; the database named in it (or master) becomes current.</summary>
        private static void Login(byte[] login, Reply reply)
        {
            // LOGIN7 gives each of its strings as an offset and a length in characters; the database's are at 68.
            int offset = login[68] | (login[69] << 8), length = login[70] | (login[71] << 8);
            string database = length > 0 ? Encoding.Unicode.GetString(login, offset, length * 2) : "master";
            string size = PacketSize.ToString(CultureInfo.InvariantCulture);
            reply.Token(0xE3, new Writer().Byte(1).BVarChar(database).BVarChar(""));
            reply.Token(0xE3, new Writer().Byte(7).Byte(Collation.Length).Raw(Collation).Byte(0));
            reply.Token(0xE3, new Writer().Byte(4).BVarChar(size).BVarChar(size));
            // LOGINACK: T-SQL, TDS 7.4, the server's name and version
            reply.Token(0xAD, new Writer().Byte(1).Raw(new byte[] { 0x74, 0, 0, 4 }).BVarChar("Microsoft SQL Server").Raw(new byte[] { 11, 0, 0x08, 0x34 }));
            reply.Done(0, 0, 0);
        }

        /// <summary>SQL BATCH: runs the text on the database and sends back its rows, or the number of rows it changed.</summary>
        private static void Batch(byte[] batch, Reply reply)
        {
            // The text (UTF-16LE) follows the ALL_HEADERS block, whose first four bytes give its whole length.
            int headers = BitConverter.ToInt32(batch, 0);
            string query = Encoding.Unicode.GetString(batch, headers, batch.Length - headers);
            bool select;
            long rows = 0;
            try
            {
                using (OdbcConnection connection = new OdbcConnection(connectionString))
                {
                    connection.Open();
                    using (OdbcCommand command = new OdbcCommand(query, connection))
                    using (OdbcDataReader reader = command.ExecuteReader())
                    {
                        select = reader.FieldCount > 0;
                        if (select)
                        {
                            reply.Columns(reader);
                            for (; reader.Read(); rows++)
                                reply.Row(reader);
                        }
                        else
                            rows = reader.RecordsAffected;
                    }
                }
            }
            catch (Exception e)
            {
                // the driver's first error, "[SQLite]<SQLite's message> (<SQLite's code>)", is the whole story
                OdbcException odbcError = e as OdbcException;
                reply.Error(odbcError != null && odbcError.Errors.Count > 0 ? odbcError.Errors[0].Message : e.Message).Done(0x02, 0, 0);
                return;
            }
            // DONE_COUNT with the count; 0xC1 (SELECT) tells the client the count is of rows read, not changed.
            reply.Done(rows >= 0 ? 0x10 : 0, select ? 0xC1 : 0, Math.Max(rows, 0));
        }
    }

    /// <summary>Bytes in TDS's order (little-endian) and with its strings (UTF-16LE).</summary>
    public class Writer
    {
        public readonly MemoryStream Bytes = new MemoryStream();

        public Writer Byte(int value) { Bytes.WriteByte((byte)value); return this; }
        public Writer UShort(int value) { return Byte(value).Byte(value >> 8); }
        public Writer Int(long value) { return UShort((int)value).UShort((int)(value >> 16)); }
        public Writer Long(long value) { return Int(value).Int(value >> 32); }
        public Writer Raw(byte[] bytes) { Bytes.Write(bytes, 0, bytes.Length); return this; }
        public Writer Text(string text) { return Raw(Encoding.Unicode.GetBytes(text)); }
        public Writer BVarChar(string text) { return Byte(text.Length).Text(text); }

        /// <summary>A token with a length: its type, the length of its body, its body.</summary>
        public Writer Token(int token, Writer body)
        {
            byte[] bytes = body.Bytes.ToArray();
            return Byte(token).UShort(bytes.Length).Raw(bytes);
        }
    }

    /// <summary>An answer to one message, sent in tabular-result packets as it grows.</summary>
    public class Reply : Writer
    {
        private readonly Stream stream;
        private byte packet;

        public Reply(Stream stream)
        {
            this.stream = stream;
        }

        /// <summary>COLMETADATA: each column as nullable NVARCHAR(MAX).</summary>
        public void Columns(IDataRecord record)
        {
            Byte(0x81).UShort(record.FieldCount);
            for (int i = 0; i < record.FieldCount; i++)
                Int(0).UShort(0x0001).Byte(0xE7).UShort(0xFFFF).Raw(Program.Collation).BVarChar(record.GetName(i));
        }

        /// <summary>ROW: each value as text in one chunk of a PLP value; NULL as the PLP NULL.</summary>
        public void Row(IDataRecord record)
        {
            Byte(0xD1);
            for (int i = 0; i < record.FieldCount; i++)
            {
                if (record.IsDBNull(i))
                {
                    Long(-1);
                    continue;
                }
                byte[] text = Encoding.Unicode.GetBytes(Convert.ToString(record.GetValue(i), CultureInfo.InvariantCulture));
                Long(text.Length);
                if (text.Length > 0)
                    Int(text.Length).Raw(text);
                Int(0);
            }
            Send(false);
        }

        /// <summary>ERROR: number 50000, state 1, class 16 (an error in the statement), the message, line 1.</summary>
        public Reply Error(string message)
        {
            Token(0xAA, new Writer().Int(50000).Byte(1).Byte(16).UShort(message.Length).Text(message)
                .BVarChar("SqlServer").BVarChar("").Int(1));
            return this;
        }

        /// <summary>DONE: status (0x02 error, 0x10 count, 0x20 attention), current command, row count.</summary>
        public Reply Done(int status, int command, long rows)
        {
            Byte(0xFD).UShort(status).UShort(command).Long(rows);
            return this;
        }

        /// <summary>Sends what is written in full packets; if last, the rest too, in a packet marked end of message.</summary>
        public void Send(bool last)
        {
            byte[] data = Bytes.ToArray();
            int offset = 0;
            while (true)
            {
                int n = Math.Min(data.Length - offset, Program.PacketSize - 8);
                bool end = last && offset + n == data.Length;
                if (!end && n < Program.PacketSize - 8)
                    break;
                byte[] header = { 4, (byte)(end ? 1 : 0), (byte)((n + 8) >> 8), (byte)(n + 8), 0, 0, ++packet, 0 };
                stream.Write(header, 0, header.Length);
                stream.Write(data, offset, n);
                offset += n;
                if (end)
                    break;
            }
            Bytes.SetLength(0);
            Bytes.Write(data, offset, data.Length - offset);
            stream.Flush();
        }
    }
}
