using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using NationalInstruments.Skyline.MessageBus;
using NationalInstruments.Skyline.MessageBus.Interfaces;
using NationalInstruments.Skyline.MessageBus.JsonConverters;

namespace NationalInstruments.Skyline.DashboardBuilder.DashboardBuilderMessages
{
    /// <summary>
    /// Message from Dashboard Builder in response to a DashboardBuilderGetTemplatesByNameRequest carrying the requested templates
    /// </summary>
    [Message(Name = Name)]
    public class DashboardBuilderGetTemplatesByNameResponse : ResponseMessage
    {
        /// <summary>
        /// The name of this message. This is the value that is used to record /
        /// retrieve this specific message in a message bus message header.
        /// </summary>
        public const string Name = "DashboardBuilderGetTemplatesByNameResponse";

        /// <summary>
        /// The strongly type message body that will be transmitted in this message.
        /// </summary>
        DashboardBuilderGetTemplatesByNameResponseBody _body;

        /// <summary>
        /// Initializes a new instance of the DashboardBuilderGetTemplatesByNameResponse class.
        /// </summary>
        /// <param name="header">Message header populated by the Message Bus</param>
        /// <param name="body">Message body populated by the Message Bus</param>
        [JsonConstructor]
        public DashboardBuilderGetTemplatesByNameResponse(MessageHeader header, byte[] body)
            : base(header, body)
        {
        }

        /// <summary>
        /// Initializes a new instance of the DashboardBuilderGetTemplatesByNameResponse
        /// class without an attached error.
        /// </summary>
        /// <param name="routingSource">Message header of the request to which this will be a response.</param>
        /// <param name="templates">the templates that were found for the requested names</param>
        public DashboardBuilderGetTemplatesByNameResponse(IRoutingSource routingSource, List<Dashboard> templates)
            : base(Name, "application/json", routingSource.ReplyTo)
        {
            // Copying the request's correlation id lets the requester match this reply to its
            // pending request; without it the reply would reach the ReplyTo queue but could not be
            // paired.
            CorrelationId = routingSource.CorrelationId;
            // Setting Templates goes through MessageBody, so this builds an empty body first and
            // then stores the list in it.
            Templates = templates;
        }

        /// <summary>
        /// Initializes a new instance of the DashboardBuilderGetTemplatesByNameResponse
        /// class with an attached error.
        /// </summary>
        /// <param name="routingSource">Message header of the request to which this will be a response.</param>
        /// <param name="error">Error that occurred while servicing the request.</param>
        public DashboardBuilderGetTemplatesByNameResponse(IRoutingSource routingSource, Error error)
            : base(Name, "application/json", routingSource.ReplyTo)
        {
            // An error reply carries the same correlation id as a success reply so the requester
            // can still pair it; Templates is left unset here.
            CorrelationId = routingSource.CorrelationId;
            Error = error;
        }

        /// <summary>
        /// the templates that were found
        /// </summary>
        [JsonIgnore]
        public List<Dashboard> Templates
        {
            get
            {
                // Reading Templates may trigger the lazy parse of the received body, so a
                // malformed body surfaces as a deserialization exception here rather than at
                // construction.
                return MessageBody.Templates;
            }

            set
            {
                // The list is stored by reference in the cached body, so later changes to the
                // caller's list appear in what GetMessageBodyAsBytes serializes.
                MessageBody.Templates = value;
            }
        }

        /// <summary>
        /// Gets message body.
        /// </summary>
        [JsonIgnore]
        DashboardBuilderGetTemplatesByNameResponseBody MessageBody
        {
            get
            {
                // The body is parsed at most once and then cached; after the first access, edits
                // go to _body and BodyString is no longer consulted.
                if (_body == null)
                {
                    string bodyString = BodyString;
                    // A null or empty received body yields a fresh empty body object instead of a
                    // parse call, so a message built for sending starts with a usable body.
                    _body = string.IsNullOrEmpty(bodyString)
                        ? new DashboardBuilderGetTemplatesByNameResponseBody()
                        : JsonConvert.DeserializeObject<DashboardBuilderGetTemplatesByNameResponseBody>(bodyString, MessageBase.DefaultConverters);
                }

                return _body;
            }
        }

        /// <summary>
        /// Gets the message body to transmit.
        /// </summary>
        /// <returns>A byte[] representing the message body to transmit.</returns>
        protected override byte[] GetMessageBodyAsBytes()
        {
            // Serializing MessageBody rather than copying the received bytes means any change made
            // through Templates is what gets transmitted.
            return Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(MessageBody, MessageBase.DefaultConverters));
        }

        /// <summary>
        /// Converter to convert a message from message bus standard object
        /// normalized notation to LabVIEW normalized object notation.
        /// </summary>
        /// <param name="generic">message being routed</param>
        public static void ToLv(GenericMessage generic)
        {
            // The body is read with the bus converters and written back with the LabVIEW
            // converter; the two steps must use opposite converter sets or the format would not
            // change.
            DashboardBuilderGetTemplatesByNameResponseBody messageBody = JsonConvert.DeserializeObject<DashboardBuilderGetTemplatesByNameResponseBody>(Encoding.UTF8.GetString(generic.BodyBytes), MessageBase.DefaultConverters);
            // Only BodyBytes is replaced; the header of the routed message is left as it was.
            generic.BodyBytes = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(messageBody, LabviewJsonConverter.Instance));
        }

        /// <summary>
        /// Converter to convert a message from LabVIEW normalized object
        /// notation to message bus standard object normalized notation.
        /// </summary>
        /// <param name="generic">message being routed</param>
        public static void FromLv(GenericMessage generic)
        {
            // Mirror of ToLv: parse with the LabVIEW converter, then write with the bus
            // converters, so a round trip through both methods should give back the bus form.
            DashboardBuilderGetTemplatesByNameResponseBody messageBody = JsonConvert.DeserializeObject<DashboardBuilderGetTemplatesByNameResponseBody>(Encoding.UTF8.GetString(generic.BodyBytes), LabviewJsonConverter.Instance);
            generic.BodyBytes = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(messageBody, MessageBase.DefaultConverters));
        }

        /// <summary>
        /// Utility method to transform the body of the message contents into a form
        /// suitable for logging.
        /// </summary>
        /// <returns>
        /// A string describing the body of the message in a manner that is
        /// suitable for a log.
        /// </returns>
        [SuppressMessage("Microsoft.Usage", "CA2241:ProvideCorrectArgumentsToFormattingMethods", Justification = "The style short name does not need double quotes when logged as constant label on a string.")]
        public string GetBodyLogString()
        {
            // ReSharper disable FormatStringProblem
            return string.Empty + string.Format(CultureInfo.InvariantCulture, "Templates={0} | ", Templates);

            // ReSharper restore FormatStringProblem
        }
    }
}
