// Stand-in for the framework library's service base class (NationalInstruments.Skyline.SkylineUtilities).
// A plain stand-in for the service host's side: it reads the service's configuration file, keeps the
// registered request callbacks, takes the messages that the host delivers and hands replies back to it.
// No bus, queues or threads.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Newtonsoft.Json;
using NationalInstruments.Skyline.MessageBus;
using NationalInstruments.Skyline.MessageBus.Interfaces;
using NationalInstruments.Skyline.SkylineMessageLibrary.ConfigurationMessages;

namespace NationalInstruments.Skyline.SkylineUtilities
{
    public abstract class ManagedServiceBase : IDisposable
    {
        private readonly string _serviceName;
        private readonly Dictionary<string, Action<GenericMessage>> _callbacks = new Dictionary<string, Action<GenericMessage>>();

        protected ManagedServiceBase(string serviceName, ManualResetEvent shutdownEvent)
        {
            _serviceName = serviceName;
            TraceLogger = new StandardErrorTraceLogger(serviceName);
        }

        protected ITraceLogger TraceLogger { get; }

        /// <summary>
        /// The error that configuring the service returned, or null.
        /// </summary>
        public Error ConfigurationError { get; private set; }

        /// <summary>
        /// Raised with each reply that the service publishes.
        /// </summary>
        public event Action<GenericMessage> ResponsePublished;

        protected void RegisterWorkSubscriberCallback(Type messageType, Action<GenericMessage> callback)
        {
            _callbacks[messageType.GetCustomAttribute<MessageAttribute>().Name] = callback;
        }

        /// <summary>
        /// Reads the sections of &lt;ConfigurationDirectory&gt;/&lt;serviceName&gt;.json, a JSON object whose
        /// properties are sections of string values, and configures the service with them.
        /// </summary>
        protected void Initialize()
        {
            var path = Path.Combine(SkylinePathConstants.ConfigurationDirectory, _serviceName + ".json");
            var sections = File.Exists(path)
                ? JsonConvert.DeserializeObject<Dictionary<string, Dictionary<string, string>>>(File.ReadAllText(path))
                    .Select(s => new SectionKeyValues(s.Key, s.Value)).ToList()
                : new List<SectionKeyValues>();
            ConfigurationError = TrySetConfiguration(sections);
        }

        protected abstract Error TrySetConfiguration(List<SectionKeyValues> sections);

        protected void PublishResponse(ResponseMessage response)
        {
            ResponsePublished?.Invoke(response.ToGenericMessage());
        }

        /// <summary>
        /// The host's entry: hands a received message to the callback registered for its name.
        /// </summary>
        public void DeliverMessage(GenericMessage message)
        {
            if (_callbacks.TryGetValue(message.MessageName, out var callback))
            {
                callback(message);
            }
            else
            {
                TraceLogger.Error("No subscriber for message {0}.", message.MessageName);
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
        }
    }
}
