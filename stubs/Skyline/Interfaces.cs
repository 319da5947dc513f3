// Stand-in for the framework library's interfaces (NationalInstruments.Skyline.MessageBus.Interfaces).
// Only the members that DashboardBuilder and its host example call.
using System;
using System.Collections.Generic;

namespace NationalInstruments.Skyline.MessageBus.Interfaces
{
    /// <summary>
    /// Where a response goes and how it is paired with its request.
    /// </summary>
    public interface IRoutingSource
    {
        string ReplyTo { get; }
        string CorrelationId { get; }
    }

    /// <summary>
    /// The LabVIEW conversions of a plug-in's messages, keyed by message name.
    /// </summary>
    public interface ILvConversion
    {
        IEnumerable<KeyValuePair<string, MessageConversion>> Conversions { get; }
    }

    public class TracePoint
    {
        public TracePoint(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }

    public interface ITraceLogger
    {
        void Error(string message);
        void Error(string format, params object[] args);
        TracePoint MakeTracePoint(string name);
        void Log(TracePoint tracePoint, string message);
    }

    /// <summary>
    /// Writes the service's log lines to standard error; standard output stays for the host.
    /// </summary>
    public class StandardErrorTraceLogger : ITraceLogger
    {
        private readonly string _source;

        public StandardErrorTraceLogger(string source)
        {
            _source = source;
        }

        public void Error(string message)
        {
            Console.Error.WriteLine($"[{_source}] ERROR {message}");
        }

        public void Error(string format, params object[] args)
        {
            Error(string.Format(format, args));
        }

        public TracePoint MakeTracePoint(string name)
        {
            return new TracePoint(name);
        }

        public void Log(TracePoint tracePoint, string message)
        {
            Console.Error.WriteLine($"[{_source}] {tracePoint.Name} {message}");
        }
    }
}
