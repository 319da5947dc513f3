// Stand-in for a MongoDB server: one client connection's commands, with its handshake and
// SCRAM-SHA-256 authentication (RFC 5802, RFC 7677) against the stand-in's one user.
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using MongoDB.Bson;

namespace MongoStandIn
{
    /// <summary>
    /// The stored form of the user's password, as a server keeps it.
    /// </summary>
    internal sealed class ScramCredential
    {
        /// <summary>
        /// A real MongoDB server defaults to 15000 iterations for SCRAM-SHA-256; this stub always
        /// uses 4096.
        /// </summary>
        public const int Iterations = 4096;

        public ScramCredential(string password)
        {
            Salt = RandomNumberGenerator.GetBytes(16);
            var saltedPassword = Rfc2898DeriveBytes.Pbkdf2(Encoding.UTF8.GetBytes(password.Normalize(NormalizationForm.FormKC)), Salt, Iterations, HashAlgorithmName.SHA256, 32);
            StoredKey = SHA256.HashData(HMACSHA256.HashData(saltedPassword, Encoding.UTF8.GetBytes("Client Key")));
            ServerKey = HMACSHA256.HashData(saltedPassword, Encoding.UTF8.GetBytes("Server Key"));
        }

        public byte[] Salt { get; }
        public byte[] StoredKey { get; }
        public byte[] ServerKey { get; }
    }

    internal sealed class Connection
    {
        private const string Mechanism = "SCRAM-SHA-256";

        private readonly string _user;
        private readonly ScramCredential _credential;
        private readonly Database _database;
        private bool _authenticated;
        private string _clientFirstBare;
        private string _serverFirst;
        private string _nonce;

        public Connection(string user, ScramCredential credential, Database database)
        {
            _user = user;
            _credential = credential;
            _database = database;
        }

        public BsonDocument Run(BsonDocument command, string database)
        {
            string name = command.GetElement(0).Name;
            try
            {
                switch (name)
                {
                    case "isMaster":
                    case "ismaster":
                    case "hello":
                        return Hello(command);
                    case "saslStart":
                        return SaslStart(command);
                    case "saslContinue":
                        return SaslContinue(command);
                }
                if (!_authenticated)
                {
                    throw new CommandException(13, "Unauthorized", $"command {name} requires authentication");
                }
                if (name == "usersInfo")
                {
                    return UsersInfo(command, database);
                }
                return _database.Run(name, command, database);
            }
            catch (CommandException ex)
            {
                return new BsonDocument { { "ok", 0.0 }, { "errmsg", ex.Message }, { "code", ex.Code }, { "codeName", ex.CodeName } };
            }
        }

        private BsonDocument Hello(BsonDocument command)
        {
            var reply = new BsonDocument
            {
                { "helloOk", true },
                { "ismaster", true },
                { "isWritablePrimary", true },
                { "maxBsonObjectSize", 16 * 1024 * 1024 },
                { "maxMessageSizeBytes", 48000000 },
                { "maxWriteBatchSize", 100000 },
                { "localTime", DateTime.UtcNow },
                { "minWireVersion", 0 },
                { "maxWireVersion", 17 },
                { "readOnly", false }
            };
            if (command.Contains("saslSupportedMechs"))
            {
                // The value given for saslSupportedMechs is ignored, so any value gets
                // SCRAM-SHA-256 alone. A real server lists the mechanisms stored for the named
                // user.
                reply["saslSupportedMechs"] = new BsonArray { Mechanism };
            }
            reply["ok"] = 1.0;
            return reply;
        }

        private BsonDocument SaslStart(BsonDocument command)
        {
            _authenticated = false;
            string payload = Encoding.UTF8.GetString(command["payload"].AsBsonBinaryData.Bytes);
            // Only SCRAM-SHA-256 is accepted here; a real server also offers SCRAM-SHA-1.
            if (command.GetValue("mechanism", "").AsString != Mechanism || !payload.StartsWith("n,,"))
            {
                throw AuthenticationFailed();
            }
            _clientFirstBare = payload.Substring(3);
            string user = Attribute(_clientFirstBare, 'n').Replace("=2C", ",").Replace("=3D", "=");
            // The user is checked by name alone, whatever database the command came on. A real
            // server looks the user up in that authentication database.
            if (user != _user)
            {
                throw AuthenticationFailed();
            }
            _nonce = Attribute(_clientFirstBare, 'r') + Convert.ToBase64String(RandomNumberGenerator.GetBytes(24));
            _serverFirst = $"r={_nonce},s={Convert.ToBase64String(_credential.Salt)},i={ScramCredential.Iterations}";
            return SaslReply(_serverFirst, false);
        }

        private BsonDocument SaslContinue(BsonDocument command)
        {
            if (_serverFirst == null)
            {
                throw AuthenticationFailed();
            }
            string clientFinal = Encoding.UTF8.GetString(command["payload"].AsBsonBinaryData.Bytes);
            int proofAt = clientFinal.IndexOf(",p=", StringComparison.Ordinal);
            if (proofAt < 0 || Attribute(clientFinal, 'r') != _nonce || Attribute(clientFinal, 'c') != "biws")
            {
                throw AuthenticationFailed();
            }
            var authMessage = Encoding.UTF8.GetBytes($"{_clientFirstBare},{_serverFirst},{clientFinal.Substring(0, proofAt)}");
            _serverFirst = null;

            var proof = Convert.FromBase64String(clientFinal.Substring(proofAt + 3));
            var clientSignature = HMACSHA256.HashData(_credential.StoredKey, authMessage);
            if (proof.Length != clientSignature.Length)
            {
                throw AuthenticationFailed();
            }
            var clientKey = proof.Select((b, i) => (byte)(b ^ clientSignature[i])).ToArray();
            if (!CryptographicOperations.FixedTimeEquals(SHA256.HashData(clientKey), _credential.StoredKey))
            {
                throw AuthenticationFailed();
            }
            _authenticated = true;
            return SaslReply("v=" + Convert.ToBase64String(HMACSHA256.HashData(_credential.ServerKey, authMessage)), true);
        }

        private static BsonDocument SaslReply(string payload, bool done)
        {
            return new BsonDocument
            {
                { "conversationId", 1 },
                { "done", done },
                { "payload", new BsonBinaryData(Encoding.UTF8.GetBytes(payload)) },
                { "ok", 1.0 }
            };
        }

        private BsonDocument UsersInfo(BsonDocument command, string database)
        {
            var users = new BsonArray();
            // Only the string form naming this stub's one user returns a user. The document, array
            // and 1 forms that a real server takes give an empty list here.
            if (command["usersInfo"].IsString && command["usersInfo"].AsString == _user)
            {
                users.Add(new BsonDocument
                {
                    { "_id", database + "." + _user },
                    { "user", _user },
                    { "db", database },
                    { "roles", new BsonArray { new BsonDocument { { "role", "readWrite" }, { "db", database } } } },
                    { "mechanisms", new BsonArray { Mechanism } }
                });
            }
            return new BsonDocument { { "users", users }, { "ok", 1.0 } };
        }

        /// <summary>
        /// The value of one "x=value" attribute of a SCRAM message.
        /// </summary>
        private static string Attribute(string message, char name)
        {
            string part = message.Split(',').FirstOrDefault(p => p.Length > 1 && p[0] == name && p[1] == '=');
            return part?.Substring(2);
        }

        private static CommandException AuthenticationFailed()
        {
            return new CommandException(18, "AuthenticationFailed", "Authentication failed.");
        }
    }

    internal sealed class CommandException : Exception
    {
        public CommandException(int code, string codeName, string message) : base(message)
        {
            Code = code;
            CodeName = codeName;
        }

        public int Code { get; }
        public string CodeName { get; }
    }
}
