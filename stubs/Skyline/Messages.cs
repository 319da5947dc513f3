// Stand-in for the framework library's message types (NationalInstruments.Skyline.MessageBus).
// Only the members that DashboardBuilder and its host example call; no bus, queues or threads.
using System;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using NationalInstruments.Skyline.MessageBus.Interfaces;

namespace NationalInstruments.Skyline.MessageBus
{
    /// <summary>
    /// Routing data of a message: its name, content type, destination, reply address,
    /// correlation id and, on a response, the error it carries.
    /// </summary>
    public class MessageHeader
    {
        public string MessageName { get; set; }
        public string ContentType { get; set; }
        public string Routing { get; set; }
        public string ReplyTo { get; set; }
        public string CorrelationId { get; set; }
        public Error Error { get; set; }
    }

    /// <summary>
    /// A message as it travels: header and raw body bytes.
    /// </summary>
    public class GenericMessage
    {
        public GenericMessage(MessageHeader header, byte[] bodyBytes)
        {
            Header = header;
            BodyBytes = bodyBytes;
        }

        public MessageHeader Header { get; }
        public string MessageName => Header.MessageName;
        public byte[] BodyBytes { get; set; }
    }

    /// <summary>
    /// Names the message type that a class stands for.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class MessageAttribute : Attribute
    {
        public string Name { get; set; }
    }

    public abstract class MessageBase
    {
        /// <summary>
        /// Enums travel under their EnumMember names.
        /// </summary>
        public static readonly JsonConverter[] DefaultConverters = { new StringEnumConverter() };

        private readonly byte[] _receivedBody;

        protected MessageBase(MessageHeader header, byte[] body)
        {
            Header = header;
            _receivedBody = body;
        }

        protected MessageBase(string name, string contentType, string routing)
        {
            Header = new MessageHeader { MessageName = name, ContentType = contentType, Routing = routing };
        }

        public MessageHeader Header { get; }

        /// <summary>
        /// The received body as UTF-8 text; empty when there is none.
        /// </summary>
        protected string BodyString => _receivedBody == null ? string.Empty : Encoding.UTF8.GetString(_receivedBody);

        /// <summary>
        /// The body to send; empty for a message that carries none.
        /// </summary>
        protected virtual byte[] GetMessageBodyAsBytes()
        {
            return Array.Empty<byte>();
        }

        public GenericMessage ToGenericMessage()
        {
            return new GenericMessage(Header, GetMessageBodyAsBytes());
        }
    }

    public abstract class RequestMessage : MessageBase, IRoutingSource
    {
        protected RequestMessage(MessageHeader header, byte[] body) : base(header, body)
        {
        }

        protected RequestMessage(string name, string contentType, string routing) : base(name, contentType, routing)
        {
        }

        public string ReplyTo => Header.ReplyTo;

        public string CorrelationId => Header.CorrelationId;
    }

    public abstract class ResponseMessage : MessageBase
    {
        protected ResponseMessage(MessageHeader header, byte[] body) : base(header, body)
        {
        }

        protected ResponseMessage(string name, string contentType, string routing) : base(name, contentType, routing)
        {
        }

        public string CorrelationId
        {
            get => Header.CorrelationId;
            set => Header.CorrelationId = value;
        }

        public Error Error
        {
            get => Header.Error;
            set => Header.Error = value;
        }
    }

    /// <summary>
    /// The two body conversions of one message type: to the LabVIEW form and back.
    /// </summary>
    public class MessageConversion
    {
        public MessageConversion(Action<GenericMessage> toLv, Action<GenericMessage> fromLv)
        {
            ToLv = toLv;
            FromLv = fromLv;
        }

        public Action<GenericMessage> ToLv { get; }
        public Action<GenericMessage> FromLv { get; }
    }

    /// <summary>
    /// A registered error: its full name (category.name) and message text.
    /// </summary>
    public class ErrorCode
    {
        private ErrorCode(string name, string message)
        {
            Name = name;
            Message = message;
        }

        public string Name { get; }
        public string Message { get; }

        public static ErrorCode Register(string category, string name, string message)
        {
            return new ErrorCode(category + "." + name, message);
        }
    }

    /// <summary>
    /// An error raised by a service: its code and the code's text filled with the arguments.
    /// </summary>
    public class Error
    {
        public Error(ErrorCode code, params object[] args)
        {
            Code = code;
            Message = args.Length == 0 ? code.Message : string.Format(code.Message, args);
        }

        public ErrorCode Code { get; }
        public string Message { get; }

        public override string ToString()
        {
            return Code.Name + ": " + Message;
        }
    }
}
