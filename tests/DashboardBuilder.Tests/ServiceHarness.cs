using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using MongoStandIn;
using NationalInstruments.Skyline.DashboardBuilder;
using NationalInstruments.Skyline.MessageBus;
using NationalInstruments.Skyline.SkylineUtilities;
using Newtonsoft.Json;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DashboardBuilder.Tests
{
    /// <summary>
    /// The service as the host joins it: configured from DashboardBuilder.json in its own
    /// configuration directory, pointed at a MongoDB stand-in on a free loopback port, with
    /// requests delivered as GenericMessages and its published replies collected.
    /// </summary>
    internal sealed class ServiceHarness : IDisposable
    {
        public const string MongoUser = "nidashboardbuilder";
        public const string MongoPassword = "test-password";
        private static readonly Lazy<MongoStandInServer> Server = new Lazy<MongoStandInServer>(() =>
        {
            var server = new MongoStandInServer(MongoUser, MongoPassword);
            server.Start(0);
            return server;
        });

        private readonly List<GenericMessage> _replies = new List<GenericMessage>();
        private readonly bool _ownsDirectory;

        /// <summary>
        /// A service over its own new database, or over the settings of the given directory, which
        /// then stays the caller's.
        /// </summary>
        public ServiceHarness(string configDirectory = null)
        {
            _ownsDirectory = configDirectory == null;
            ConfigDirectory = configDirectory ?? NewConfigDirectory();
            Service = Start(ConfigDirectory);
            Service.ResponsePublished += _replies.Add;
        }

        public string ConfigDirectory { get; }
        public DashboardBuilderService Service { get; }

        public static Dictionary<string, string> Settings() => new Dictionary<string, string>
        {
            { "Mongo.Host", "localhost" },
            { "Mongo.Port", Server.Value.Port.ToString() },
            { "Mongo.User", MongoUser },
            { "Mongo.Password", MongoPassword },
            { "Mongo.Database", "db" + Guid.NewGuid().ToString("N") }
        };

        /// <summary>
        /// A configuration directory whose DashboardBuilder.json holds the given sections.
        /// </summary>
        public static string NewConfigDirectory(object sections = null)
        {
            var directory = Directory.CreateTempSubdirectory("dashboardbuilder").FullName;
            sections ??= new Dictionary<string, object> { { "DashboardBuilder", Settings() } };
            File.WriteAllText(Path.Combine(directory, "DashboardBuilder.json"), JsonConvert.SerializeObject(sections));
            return directory;
        }

        public static DashboardBuilderService Start(string configDirectory)
        {
            Environment.SetEnvironmentVariable(SkylinePathConstants.ConfigurationDirectoryVariable, configDirectory);
            return new DashboardBuilderService(new ManualResetEvent(false));
        }

        /// <summary>
        /// Delivers the request with a reply address and a new correlation id, and returns the reply.
        /// </summary>
        public GenericMessage Send(RequestMessage request)
        {
            request.Header.ReplyTo = "tests";
            request.Header.CorrelationId = Guid.NewGuid().ToString();
            int before = _replies.Count;
            Service.DeliverMessage(request.ToGenericMessage());
            Assert.Equal(before + 1, _replies.Count);
            var reply = _replies[before];
            Assert.Equal(("tests", request.CorrelationId), (reply.Header.Routing, reply.Header.CorrelationId));
            return reply;
        }

        public void Dispose()
        {
            Service.Dispose();
            if (_ownsDirectory)
            {
                Directory.Delete(ConfigDirectory, true);
            }
        }
    }
}
