// Example host: does the platform service host's part for DashboardBuilder, and no more. It composes
// the service through its MEF export, configures it, delivers one request per input line and prints
// each reply as one JSON line.
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using NationalInstruments.Skyline.DashboardBuilder;
using NationalInstruments.Skyline.MessageBus;
using NationalInstruments.Skyline.MessageBus.Interfaces;
using NationalInstruments.Skyline.SkylineUtilities;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace DashboardBuilderHost
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            return Run(args, Console.In, Console.Out);
        }

        /// <summary>
        /// Input lines: {"message": "&lt;request name&gt;", "body": {...}}, with "labview": true where the
        /// body is in the LabVIEW form (the reply then comes in that form too).
        /// </summary>
        public static int Run(string[] args, TextReader input, TextWriter output)
        {
            // Registered before export.Value is read below, so any part that imports a
            // ManualResetEvent while the service is being created gets this instance. The event is
            // set only after the input runs out.
            var shutdownEvent = new ManualResetEvent(false);
            using var container = new CompositionContainer(new AssemblyCatalog(typeof(DashboardBuilderService).Assembly));
            container.ComposeExportedValue(shutdownEvent);

            // Picks the first service export whose Option metadata equals one of the arguments,
            // for example -dash.
            var export = container.GetExports<ManagedServiceBase, IDictionary<string, object>>()
                .FirstOrDefault(e => args.Contains(e.Metadata["Option"] as string));
            if (export == null)
            {
                Console.Error.WriteLine("Usage: DashboardBuilderHost -dash");
                return 2;
            }
            // Flattens the Conversions of every ILvConversion into one lookup keyed by message
            // name, which is how request and reply names are matched below. Two entries with the
            // same key make ToDictionary throw ArgumentException.
            var conversions = container.GetExportedValues<ILvConversion>().SelectMany(c => c.Conversions).ToDictionary(c => c.Key, c => c.Value);

            // Creating the service configures it.
            var service = export.Value;
            if (service.ConfigurationError != null)
            {
                Console.Error.WriteLine(service.ConfigurationError);
                return 1;
            }

            GenericMessage reply = null;
            // The handler keeps only the latest reply. So, for each request, only a reply
            // published before DeliverMessage returns is printed, and if several are published the
            // last one wins.
            service.ResponsePublished += message => reply = message;
            string line;
            while ((line = input.ReadLine()) != null)
            {
                // Blank lines produce no output line.
                if (string.IsNullOrWhiteSpace(line))
                {
                    continue;
                }
                // A line that is not a JSON object throws JsonReaderException here, which ends Run
                // before the shutdown steps at the end.
                var request = JObject.Parse(line);
                // A missing or null labview field counts as false.
                bool labview = (bool?)request["labview"] == true;
                var header = new MessageHeader
                {
                    MessageName = (string)request["message"],
                    ContentType = "application/json",
                    Routing = DashboardBuilderService.Name,
                    ReplyTo = nameof(DashboardBuilderHost),
                    CorrelationId = Guid.NewGuid().ToString()
                };
                // A missing body is sent as {}. An explicit JSON null is a token rather than C#
                // null, so it is sent as the text null.
                var message = new GenericMessage(header, Encoding.UTF8.GetBytes((request["body"] ?? new JObject()).ToString(Formatting.None)));
                // Converted only when the request asked for the LabVIEW form and a conversion
                // exists for this message name; otherwise the body goes unchanged.
                if (labview && conversions.TryGetValue(message.MessageName, out var fromLv))
                {
                    fromLv.FromLv(message);
                }

                reply = null;
                service.DeliverMessage(message);
                // No published reply means no output line for this request.
                if (reply == null)
                {
                    continue;
                }
                // Looked up by the reply's own message name, which may differ from the request's.
                if (labview && conversions.TryGetValue(reply.MessageName, out var toLv))
                {
                    toLv.ToLv(reply);
                }
                var error = reply.Header.Error;
                // One JSON line per reply. An empty body prints as null, and a body that is not
                // JSON makes JToken.Parse throw.
                output.WriteLine(JsonConvert.SerializeObject(new
                {
                    message = reply.MessageName,
                    correlationId = reply.Header.CorrelationId,
                    error = error == null ? null : new { code = error.Code.Name, message = error.Message },
                    body = reply.BodyBytes.Length == 0 ? null : JToken.Parse(Encoding.UTF8.GetString(reply.BodyBytes))
                }));
            }

            // Reached only at end of input. The exit code is 0 even when some requests got no
            // reply.
            shutdownEvent.Set();
            service.Dispose();
            return 0;
        }
    }
}
