// Stand-in for a MongoDB server: the part of the wire protocol that MongoDB.Driver 2.30 uses for
// DashboardBuilder's calls (OP_QUERY handshake, OP_MSG commands), on loopback only, with the data
// kept in memory for as long as the server runs.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using MongoDB.Bson;
using MongoDB.Bson.Serialization;

namespace MongoStandIn
{
    public sealed class MongoStandInServer : IDisposable
    {
        private const int OpReply = 1;
        private const int OpQuery = 2004;
        private const int OpMsg = 2013;

        private readonly string _user;
        private readonly ScramCredential _credential;
        private readonly Database _database = new Database();
        private readonly List<TcpListener> _listeners = new List<TcpListener>();

        public MongoStandInServer(string user, string password)
        {
            _user = user;
            _credential = new ScramCredential(password);
        }

        public int Port { get; private set; }

        /// <summary>
        /// Listens on 127.0.0.1 and, where the machine has it, [::1], so that "localhost" reaches
        /// it either way. Port 0 takes a free port.
        /// </summary>
        public void Start(int port)
        {
            var v4 = new TcpListener(IPAddress.Loopback, port);
            v4.Start();
            Port = ((IPEndPoint)v4.LocalEndpoint).Port;
            _listeners.Add(v4);
            try
            {
                var v6 = new TcpListener(IPAddress.IPv6Loopback, Port);
                v6.Start();
                _listeners.Add(v6);
            }
            catch (SocketException)
            {
                // No IPv6 loopback here: 127.0.0.1 alone serves.
            }
            foreach (var listener in _listeners)
            {
                _ = AcceptAsync(listener);
            }
        }

        public void Dispose()
        {
            foreach (var listener in _listeners)
            {
                listener.Stop();
            }
        }

        private async Task AcceptAsync(TcpListener listener)
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = await listener.AcceptTcpClientAsync();
                }
                catch (Exception ex) when (ex is SocketException || ex is ObjectDisposedException || ex is InvalidOperationException)
                {
                    return;
                }
                _ = ServeAsync(client);
            }
        }

        private async Task ServeAsync(TcpClient client)
        {
            var connection = new Connection(_user, _credential, _database);
            using (client)
            {
                // Plain TCP only: no TLS is offered, so clients must connect without it, though a
                // real server can be set to require it.
                var stream = client.GetStream();
                var header = new byte[16];
                try
                {
                    while (true)
                    {
                        await stream.ReadExactlyAsync(header);
                        int length = BinaryPrimitives.ReadInt32LittleEndian(header);
                        int requestId = BinaryPrimitives.ReadInt32LittleEndian(header.AsSpan(4));
                        int opCode = BinaryPrimitives.ReadInt32LittleEndian(header.AsSpan(12));
                        var body = new byte[length - 16];
                        await stream.ReadExactlyAsync(body);

                        byte[] reply;
                        if (opCode == OpQuery)
                        {
                            reply = AnswerQuery(connection, requestId, body);
                        }
                        else if (opCode == OpMsg)
                        {
                            reply = AnswerMsg(connection, requestId, body);
                        }
                        else
                        {
                            // Any other opcode, OP_COMPRESSED included, closes the connection,
                            // whereas a real server also reads compressed messages.
                            Console.Error.WriteLine($"MongoDB stand-in: unsupported opcode {opCode}; closing the connection.");
                            return;
                        }
                        if (reply != null)
                        {
                            await stream.WriteAsync(reply);
                        }
                    }
                }
                catch (Exception ex) when (ex is IOException || ex is EndOfStreamException || ex is ObjectDisposedException)
                {
                    // The client closed the connection.
                }
            }
        }

        /// <summary>
        /// OP_QUERY on &lt;db&gt;.$cmd, as the driver's first message on a connection; answered with OP_REPLY.
        /// </summary>
        private static byte[] AnswerQuery(Connection connection, int requestId, byte[] body)
        {
            int position = 4;
            string collectionName = ReadCString(body, ref position);
            position += 8; // numberToSkip, numberToReturn
            var command = ReadDocument(body, ref position);
            if (command.Contains("$query"))
            {
                command = command["$query"].AsBsonDocument;
            }
            string database = collectionName.EndsWith(".$cmd") ? collectionName.Substring(0, collectionName.Length - 5) : collectionName;
            var document = connection.Run(command, database).ToBson();

            var reply = new byte[16 + 20 + document.Length];
            WriteHeader(reply, requestId, OpReply);
            BinaryPrimitives.WriteInt32LittleEndian(reply.AsSpan(32), 1); // numberReturned; flags, cursor id and start stay 0
            document.CopyTo(reply, 36);
            return reply;
        }

        /// <summary>
        /// OP_MSG: the kind-0 section holds the command, kind-1 sections its document sequences.
        /// </summary>
        private static byte[] AnswerMsg(Connection connection, int requestId, byte[] body)
        {
            uint flags = BinaryPrimitives.ReadUInt32LittleEndian(body);
            int end = (flags & 1) != 0 ? body.Length - 4 : body.Length;
            int position = 4;
            BsonDocument command = null;
            var sequences = new List<BsonElement>();
            while (position < end)
            {
                byte kind = body[position++];
                if (kind == 0)
                {
                    command = ReadDocument(body, ref position);
                }
                else
                {
                    int sectionEnd = position + BinaryPrimitives.ReadInt32LittleEndian(body.AsSpan(position));
                    position += 4;
                    string identifier = ReadCString(body, ref position);
                    var documents = new BsonArray();
                    while (position < sectionEnd)
                    {
                        documents.Add(ReadDocument(body, ref position));
                    }
                    sequences.Add(new BsonElement(identifier, documents));
                }
            }
            foreach (var sequence in sequences)
            {
                command[sequence.Name] = sequence.Value;
            }
            // A missing $db is taken as admin here, where a real server refuses an OP_MSG command
            // without one.
            var document = connection.Run(command, command.GetValue("$db", "admin").AsString).ToBson();
            if ((flags & 2) != 0)
            {
                return null; // moreToCome: the client expects no reply
            }

            var reply = new byte[16 + 5 + document.Length];
            WriteHeader(reply, requestId, OpMsg);
            document.CopyTo(reply, 21); // flags 0, section kind 0
            return reply;
        }

        private static void WriteHeader(byte[] message, int responseTo, int opCode)
        {
            // Bytes 4 to 7, this message's own requestID, stay 0 here; a real server gives each
            // message its own.
            BinaryPrimitives.WriteInt32LittleEndian(message, message.Length);
            BinaryPrimitives.WriteInt32LittleEndian(message.AsSpan(8), responseTo);
            BinaryPrimitives.WriteInt32LittleEndian(message.AsSpan(12), opCode);
        }

        private static string ReadCString(byte[] buffer, ref int position)
        {
            int end = Array.IndexOf(buffer, (byte)0, position);
            string value = Encoding.UTF8.GetString(buffer, position, end - position);
            position = end + 1;
            return value;
        }

        private static BsonDocument ReadDocument(byte[] buffer, ref int position)
        {
            int length = BinaryPrimitives.ReadInt32LittleEndian(buffer.AsSpan(position));
            var document = BsonSerializer.Deserialize<BsonDocument>(buffer.AsSpan(position, length).ToArray());
            position += length;
            return document;
        }
    }
}
