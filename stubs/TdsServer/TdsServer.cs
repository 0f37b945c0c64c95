// Stand-in for Microsoft SQL Server, for the program's SQL Server database type. It speaks as
// much of the TDS 7.4 protocol as System.Data.SqlClient uses for SQLMSDEHelper's calls, on
// 127.0.0.1: pre-login (no encryption), login, SQL batches and sp_executesql calls. Each
// statement runs in SQLite through Mono.Data.Sqlite, on the schema in src/RSSConnect.sql.
// Results go back as column metadata and rows (integers and text of any length), done tokens
// with row counts, and an error token with SQLite's message when a statement fails.
//
// Usage: mono TdsServer.exe <port> <database file>
using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Mono.Data.Sqlite;

namespace TdsServer
{
    public class Server
    {
        private readonly TcpListener listener;
        private readonly string databaseFile;

        public Server(int port, string databaseFile)
        {
            this.databaseFile = databaseFile;
            listener = new TcpListener(IPAddress.Loopback, port);
        }

        public static void Main(string[] args)
        {
            if(args.Length != 2)
            {
                Console.Error.WriteLine("Usage: TdsServer <port> <database file>");
                Environment.Exit(2);
            }
            Server server = new Server(int.Parse(args[0]), args[1]);
            server.Start();
            Console.WriteLine("Listening on 127.0.0.1:" + args[0] + " for " + Path.GetFullPath(args[1]));
            Thread.Sleep(Timeout.Infinite);
        }

        public void Start()
        {
            listener.Start();
            Thread accept = new Thread(Accept);
            accept.IsBackground = true;
            accept.Start();
        }

        public void Stop()
        {
            listener.Stop();
        }

        private void Accept()
        {
            while(true)
            {
                TcpClient client;
                try
                {
                    client = listener.AcceptTcpClient();
                }
                catch(Exception)
                {
                    return;
                }
                Session session = new Session(client, databaseFile);
                Thread thread = new Thread(session.Run);
                thread.IsBackground = true;
                thread.Start();
            }
        }
    }

    /// <summary>
    /// One client connection: reads request messages and writes the token stream answers.
    /// </summary>
    internal class Session
    {
        private const byte SqlBatch = 0x01, Rpc = 0x03, TabularResult = 0x04, Login7 = 0x10, PreLogin = 0x12;
        private const int PacketSize = 4096;
        private static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };

        private readonly TcpClient client;
        private readonly Stream stream;
        private readonly string databaseFile;
        private SqliteConnection connection;

        public Session(TcpClient client, string databaseFile)
        {
            this.client = client;
            this.stream = client.GetStream();
            this.databaseFile = databaseFile;
        }

        public void Run()
        {
            try
            {
                byte type;
                byte[] message;
                while((message = ReadMessage(out type)) != null)
                {
                    MemoryStream answer = new MemoryStream();
                    BinaryWriter writer = new BinaryWriter(answer, Encoding.Unicode);
                    switch(type)
                    {
                        case PreLogin:
                            WritePreLoginAnswer(writer);
                            break;
                        case Login7:
                            WriteLoginAnswer(writer, message);
                            break;
                        case SqlBatch:
                            int start = SkipHeaders(message);
                            Execute(writer, Encoding.Unicode.GetString(message, start, message.Length - start), new Hashtable(), false);
                            break;
                        case Rpc:
                            ExecuteRpc(writer, message);
                            break;
                        default:
                            // Attention and transaction manager requests land here and get an
                            // error, whereas SQL Server acknowledges an attention with a DONE
                            // token carrying the attention bit and carries out transaction
                            // requests.
                            WriteError(writer, "Request type " + type + " is not supported.");
                            WriteDone(writer, 0xFD, 0x0002, 0);
                            break;
                    }
                    WriteMessage(answer.ToArray());
                }
            }
            catch(IOException)
            {
            }
            finally
            {
                if(connection != null)
                    connection.Close();
                client.Close();
            }
        }

        private byte[] ReadMessage(out byte type)
        {
            MemoryStream message = new MemoryStream();
            type = 0;
            byte[] header = new byte[8];
            do
            {
                if(!ReadFully(header, 8))
                    return null;
                type = header[0];
                int length = (header[2] << 8) | header[3];
                byte[] body = new byte[length - 8];
                if(!ReadFully(body, body.Length))
                    return null;
                message.Write(body, 0, body.Length);
            }
            while((header[1] & 0x01) == 0);
            return message.ToArray();
        }

        private bool ReadFully(byte[] buffer, int count)
        {
            int read = 0;
            while(read < count)
            {
                int n = stream.Read(buffer, read, count - read);
                if(n <= 0)
                    return false;
                read += n;
            }
            return true;
        }

        private void WriteMessage(byte[] data)
        {
            int offset = 0;
            byte packetId = 1;
            do
            {
                int chunk = Math.Min(PacketSize - 8, data.Length - offset);
                bool last = offset + chunk >= data.Length;
                byte[] packet = new byte[chunk + 8];
                packet[0] = TabularResult;
                packet[1] = (byte)(last ? 0x01 : 0x00);
                packet[2] = (byte)(packet.Length >> 8);
                packet[3] = (byte)packet.Length;
                packet[6] = packetId++;
                Buffer.BlockCopy(data, offset, packet, 8, chunk);
                stream.Write(packet, 0, packet.Length);
                offset += chunk;
            }
            while(offset < data.Length);
            stream.Flush();
        }

        private static void WritePreLoginAnswer(BinaryWriter writer)
        {
            // Option headers (token, offset, length; big-endian) then their data: version,
            // encryption not supported, instance accepted, no MARS.
            byte[] data = { 0x00, 0x00, 0x15, 0x00, 0x06, 0x01, 0x00, 0x1B, 0x00, 0x01, 0x02, 0x00, 0x1C, 0x00, 0x01,
                0x04, 0x00, 0x1D, 0x00, 0x01, 0xFF, 0x0F, 0x00, 0x07, 0xD0, 0x00, 0x00, 0x02, 0x00, 0x00 };
            writer.Write(data);
        }

        private void WriteLoginAnswer(BinaryWriter writer, byte[] login)
        {
            // The database name sits at offset 68 of the LOGIN7 record as (offset, length).
            int offset = BitConverter.ToUInt16(login, 68), length = BitConverter.ToUInt16(login, 70);
            string database = Encoding.Unicode.GetString(login, offset, length * 2);
            // The database named in the login only goes back in the ENVCHANGE: every login opens
            // the same file and no user name or password is checked, whereas SQL Server rejects an
            // unknown database or a wrong password.
            connection = new SqliteConnection("Data Source=" + databaseFile + ";Journal Mode=WAL");
            connection.Open();

            WriteEnvChange(writer, 1, database, "master");
            byte[] collation = new byte[2 + Collation.Length];
            collation[0] = (byte)Collation.Length;
            Buffer.BlockCopy(Collation, 0, collation, 1, Collation.Length);
            writer.Write((byte)0xE3);
            writer.Write((ushort)(1 + collation.Length));
            writer.Write((byte)7);
            writer.Write(collation);
            // The packet size stays at 4096 whatever size the client asked for in LOGIN7, unlike
            // SQL Server, which grants the requested size within its limits.
            WriteEnvChange(writer, 4, PacketSize.ToString(), PacketSize.ToString());

            string program = "Microsoft SQL Server";
            writer.Write((byte)0xAD);
            writer.Write((ushort)(1 + 4 + 1 + program.Length * 2 + 4));
            writer.Write((byte)1);
            writer.Write(new byte[] { 0x74, 0x00, 0x00, 0x04 });
            writer.Write((byte)program.Length);
            writer.Write(Encoding.Unicode.GetBytes(program));
            writer.Write(new byte[] { 11, 0, 0, 0 });
            WriteDone(writer, 0xFD, 0, 0);
        }

        private static void WriteEnvChange(BinaryWriter writer, byte type, string newValue, string oldValue)
        {
            writer.Write((byte)0xE3);
            writer.Write((ushort)(3 + (newValue.Length + oldValue.Length) * 2));
            writer.Write(type);
            WriteBVarChar(writer, newValue);
            WriteBVarChar(writer, oldValue);
        }

        private static void WriteBVarChar(BinaryWriter writer, string text)
        {
            writer.Write((byte)text.Length);
            writer.Write(Encoding.Unicode.GetBytes(text));
        }

        /// <summary>
        /// Skips the ALL_HEADERS block that starts SQL batch and RPC requests.
        /// </summary>
        private static int SkipHeaders(byte[] message)
        {
            return BitConverter.ToInt32(message, 0);
        }

        /// <summary>
        /// An RPC request: only sp_executesql (procedure id 10) is sent for these calls. Its first
        /// parameter is the statement, its second the parameter declarations, then the values.
        /// </summary>
        private void ExecuteRpc(BinaryWriter writer, byte[] message)
        {
            BinaryReader reader = new BinaryReader(new MemoryStream(message), Encoding.Unicode);
            reader.BaseStream.Position = SkipHeaders(message);
            ushort nameLength = reader.ReadUInt16();
            string procedure = nameLength == 0xFFFF ? "#" + reader.ReadUInt16() : Encoding.Unicode.GetString(reader.ReadBytes(nameLength * 2));
            reader.ReadUInt16();
            ArrayList values = new ArrayList();
            Hashtable parameters = new Hashtable();
            while(reader.BaseStream.Position < message.Length)
            {
                string name = Encoding.Unicode.GetString(reader.ReadBytes(reader.ReadByte() * 2));
                reader.ReadByte();
                object value = ReadValue(reader);
                values.Add(value);
                if(values.Count > 2)
                    parameters[name] = value;
            }
            if(procedure != "#10" && procedure.ToLower() != "sp_executesql")
            {
                WriteError(writer, "Procedure " + procedure + " is not supported.");
                WriteDone(writer, 0xFD, 0x0002, 0);
                return;
            }
            Execute(writer, (string)values[0], parameters, true);
        }

        private static object ReadValue(BinaryReader reader)
        {
            byte type = reader.ReadByte();
            switch(type)
            {
                case 0x26: // INTN
                    reader.ReadByte();
                    int size = reader.ReadByte();
                    if(size == 0)
                        return DBNull.Value;
                    return size == 8 ? (object)reader.ReadInt64() : (object)reader.ReadInt32();
                case 0xE7: // NVARCHAR
                    ushort maxLength = reader.ReadUInt16();
                    reader.ReadBytes(5);
                    if(maxLength == 0xFFFF)
                        return ReadPlp(reader);
                    ushort length = reader.ReadUInt16();
                    return length == 0xFFFF ? (object)DBNull.Value : Encoding.Unicode.GetString(reader.ReadBytes(length));
                default:
                    // Only int and nvarchar parameters are read; SQL Server also accepts bit,
                    // datetime, float, binary and the other types SqlClient sends.
                    throw new NotSupportedException("Parameter type 0x" + type.ToString("X2") + " is not supported.");
            }
        }

        private static object ReadPlp(BinaryReader reader)
        {
            ulong total = reader.ReadUInt64();
            if(total == 0xFFFFFFFFFFFFFFFF)
                return DBNull.Value;
            MemoryStream data = new MemoryStream();
            int chunk;
            while((chunk = reader.ReadInt32()) > 0)
                data.Write(reader.ReadBytes(chunk), 0, chunk);
            return Encoding.Unicode.GetString(data.ToArray());
        }

        /// <summary>
        /// Runs one statement and writes its rows or its count; inside a procedure call the
        /// answer ends with a return status and DONEPROC, as SQL Server's does.
        /// </summary>
        private void Execute(BinaryWriter writer, string sql, Hashtable parameters, bool inProcedure)
        {
            byte done = inProcedure ? (byte)0xFF : (byte)0xFD;
            try
            {
                // The statement text reaches SQLite unchanged, so it must use SQLite's dialect;
                // T-SQL forms such as TOP or GETDATE() fail here, though SQL Server runs them.
                using(SqliteCommand command = new SqliteCommand(sql, connection))
                {
                    foreach(DictionaryEntry parameter in parameters)
                        command.Parameters.Add(new SqliteParameter((string)parameter.Key, parameter.Value));
                    using(SqliteDataReader reader = command.ExecuteReader())
                    {
                        if(reader.FieldCount > 0)
                        {
                            ArrayList rows = new ArrayList();
                            while(reader.Read())
                            {
                                object[] row = new object[reader.FieldCount];
                                reader.GetValues(row);
                                rows.Add(row);
                            }
                            WriteRows(writer, reader, rows);
                            WriteDone(writer, done, 0x0010, rows.Count, 0xC1);
                        }
                        else
                        {
                            // SQLite counts the changed rows once the statement has finished.
                            reader.Close();
                            WriteDone(writer, done, 0x0010, reader.RecordsAffected);
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                WriteError(writer, ex.Message);
                WriteDone(writer, done, 0x0002, 0);
            }
            if(inProcedure)
            {
                writer.Write((byte)0x79);
                writer.Write(0);
                WriteDone(writer, 0xFE, 0, 0);
            }
        }

        /// <summary>
        /// Writes column metadata and rows. A column whose values are all integers goes out as
        /// an int (or a bigint when one does not fit), any other as nvarchar(max).
        /// </summary>
        private static void WriteRows(BinaryWriter writer, SqliteDataReader reader, ArrayList rows)
        {
            int count = reader.FieldCount;
            int[] sizes = new int[count];
            for(int i = 0; i < count; i++)
            {
                bool anyValue = false, integers = true, wide = false;
                foreach(object[] row in rows)
                {
                    if(row[i] is DBNull)
                        continue;
                    anyValue = true;
                    if(!(row[i] is long))
                        integers = false;
                    else if((long)row[i] > int.MaxValue || (long)row[i] < int.MinValue)
                        wide = true;
                }
                if(!anyValue)
                    integers = reader.GetFieldType(i) == typeof(long);
                // Column types come from the returned values rather than from the declared schema,
                // as SQL Server's do. The same column can therefore go out as int in one answer
                // and as bigint or nvarchar(max) in another.
                sizes[i] = !integers ? 0 : wide ? 8 : 4;
            }

            writer.Write((byte)0x81);
            writer.Write((ushort)count);
            for(int i = 0; i < count; i++)
            {
                writer.Write(0);
                // Every column is flagged nullable whatever the schema says, unlike SQL Server,
                // which reports each column's real nullability.
                writer.Write((ushort)0x0001);
                if(sizes[i] > 0)
                {
                    writer.Write((byte)0x26);
                    writer.Write((byte)sizes[i]);
                }
                else
                {
                    writer.Write((byte)0xE7);
                    writer.Write((ushort)0xFFFF);
                    writer.Write(Collation);
                }
                WriteBVarChar(writer, reader.GetName(i));
            }

            foreach(object[] row in rows)
            {
                writer.Write((byte)0xD1);
                for(int i = 0; i < count; i++)
                {
                    if(sizes[i] > 0)
                    {
                        if(row[i] is DBNull)
                            writer.Write((byte)0);
                        else if(sizes[i] == 8)
                        {
                            writer.Write((byte)8);
                            writer.Write((long)row[i]);
                        }
                        else
                        {
                            writer.Write((byte)4);
                            writer.Write((int)(long)row[i]);
                        }
                    }
                    else if(row[i] is DBNull)
                    {
                        writer.Write(0xFFFFFFFFFFFFFFFF);
                    }
                    else
                    {
                        byte[] text = Encoding.Unicode.GetBytes(Convert.ToString(row[i]));
                        writer.Write((ulong)text.Length);
                        if(text.Length > 0)
                        {
                            writer.Write(text.Length);
                            writer.Write(text);
                        }
                        writer.Write(0);
                    }
                }
            }
        }

        private static void WriteError(BinaryWriter writer, string message)
        {
            string server = "TdsServer";
            writer.Write((byte)0xAA);
            writer.Write((ushort)(4 + 1 + 1 + 2 + message.Length * 2 + 1 + server.Length * 2 + 1 + 4));
            writer.Write(50000);
            writer.Write((byte)1);
            writer.Write((byte)16);
            writer.Write((ushort)message.Length);
            writer.Write(Encoding.Unicode.GetBytes(message));
            WriteBVarChar(writer, server);
            writer.Write((byte)0);
            writer.Write(1);
        }

        /// <summary>
        /// SqlClient takes a count as rows affected only when the command is not a SELECT (0xC1).
        /// </summary>
        private static void WriteDone(BinaryWriter writer, byte token, ushort status, long rowCount, ushort command = 0)
        {
            writer.Write(token);
            writer.Write(status);
            writer.Write(command);
            writer.Write(rowCount);
        }
    }
}
