using System.Collections.Generic;
using MongoDB.Bson;
using MongoDB.Bson.Serialization.Attributes;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using NationalInstruments.Skyline.MessageBus;
using NationalInstruments.Skyline.MessageBus.Interfaces;
using NationalInstruments.Skyline.MessageBus.JsonConverters;
using Newtonsoft.Json.Serialization;
using System;
using System.Globalization;
using System.Text;

namespace NationalInstruments.Skyline.DashboardBuilder.DashboardBuilderMessages
{
    /// <summary>
    /// A dashboard or template record. It is stored in MongoDB and also sent as JSON in messages.
    /// </summary>
    public class Dashboard
    {
        [JsonConstructor]
        public Dashboard()
        { }

        /// <summary>
        /// The id is stored as an ObjectId in the database but handled as a string in code and
        /// JSON.
        /// </summary>
        [BsonId]
        [BsonRepresentation(BsonType.ObjectId)]
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("created")]
        public DateTime Created { get; set; }

        [JsonProperty("lastUpdated")]
        public DateTime LastUpdated { get; set; }

        [JsonProperty("dashboardName")]
        public string DashboardName { get; set; }

        [JsonProperty("contents")]
        public string Contents { get; set; }

        /// <summary>
        /// The owner of the dashboard.
        /// Must be a valid user identifier or the empty string for a shared dashboard.
        /// </summary>
        [JsonProperty("owner")]
        public string Owner { get; set; }

        /// <summary>
        /// Indicates if the dashboard is shared among all users.
        /// </summary>
        [JsonProperty("shared")]
        public bool Shared { get; set; }

        [JsonProperty("dashboardType")]
        public DashboardType DashboardType { get; set; }

        /// <summary>
        /// The lower-case name of the module or feature directory for embedded items. The loader
        /// uses it as the key when cleaning up.
        /// </summary>
        [JsonProperty("embedLocation")]
        public string EmbedLocation { get; set; }
    }

    public class DashboardBuilderGetDashboardsRequestBody
    {
        /// <summary>
        /// A list of Ids to look for. Leave fields blank to remove constraints. On a blank request, list all.
        /// </summary>
        [JsonProperty("ids")]
        public List<string> Ids { get; set; }

        /// <summary>
        /// The user making this request. This is used to enforce Shared and UserDashboards filters.
        /// Requests from internal skyline components may not set this field.
        /// Requests from end users should not set this field.
        /// </summary>
        [JsonProperty("user")]
        public string User { get; set; }

        /// <summary>
        /// A filter to use for searching dashboards. This field will be ignored if set by an end user.
        /// </summary>
        [JsonProperty("filters")]
        public UserFilters Filters { get; set; }

        /// <summary>
        /// Indicates if the content field of the response messsage should be included
        /// </summary>
        [JsonProperty("includeDashboardContents")]
        public bool IncludeDashboardContents { get; set; }

        /// <summary>
        /// Filter to return embedded dashboards/templates associated with the specified module/feature,
        /// can be used in connection with UserFilters.Embedded
        /// </summary>
        [JsonProperty("embedLocation")]
        public string EmbedLocation { get; set; }
    }

    /// <summary>
    /// Represents a request to create a new Skyline Message named DashboardBuilderGetDashboardsRequest
    /// </summary>
    [Message(Name = Name)]
    public class DashboardBuilderGetDashboardsRequest : RequestMessage
    {
        /// <summary>
        /// The identifier for the DashboardBuilderGetDashboardsRequest skyline message
        /// </summary>
        public const string Name = "DashboardBuilderGetDashboardsRequest";

        private const string RoutingParam = "DashboardBuilder";
        /// <summary>
        /// The body is deserialized lazily from the raw message bytes and then cached, so setters
        /// change the cached copy, not the bytes.
        /// </summary>
        private DashboardBuilderGetDashboardsRequestBody _body;

        /// <summary>
        /// The constructor used to creatre a new instance of a DashboardBuilderGetDashboardsRequest skyline message
        /// </summary>
        /// <param name="header">The header used by the DashboardBuilderGetDashboardsRequest skyline message</param>
        /// <param name="body">The body used by the DashboardBuilderGetDashboardsRequest skyline message</param>
        [JsonConstructor]
        public DashboardBuilderGetDashboardsRequest(MessageHeader header, byte[] body)
            : base(header, body)
        { }

        /// <summary>
        /// The constructor used to create a new instance of a DashboardBuilderGetDashboardsRequest skyline message
        /// </summary>
        public DashboardBuilderGetDashboardsRequest(List<string> ids, string user, UserFilters filters, bool includeDashboardContents, string embedLocation)
            : base(Name, "application/json", RoutingParam)
        {
            Ids = ids;
            User = user;
            Filters = filters;
            IncludeDashboardContents = includeDashboardContents;
            EmbedLocation = embedLocation;
        }

        /// <summary>
        /// A list of Ids to look for. Leave fields blank to remove constraints. On a blank request, list all.
        /// </summary>
        [JsonIgnore]
        public List<string> Ids
        {
            get => MessageBody.Ids;
            set => MessageBody.Ids = value;
        }

        /// <summary>
        /// The user making this request. This is used to enforce Shared and UserDashboards filters.
        /// Requests from internal skyline components may not set this field.
        /// Requests from end users should not set this field.
        /// </summary>
        [JsonIgnore]
        public string User
        {
            get => MessageBody.User;
            set => MessageBody.User = value;
        }

        /// <summary>
        /// A filter to use for searching dashboards. This field will be ignored if set by an end user.
        /// </summary>
        [JsonIgnore]
        public UserFilters Filters
        {
            get => MessageBody.Filters;
            set => MessageBody.Filters = value;
        }

        /// <summary>
        /// Indicates if the content field of the response messsage should be included
        /// </summary>
        [JsonIgnore]
        public bool IncludeDashboardContents
        {
            get => MessageBody.IncludeDashboardContents;
            set => MessageBody.IncludeDashboardContents = value;
        }

        /// <summary>
        /// Used together with UserFilters.Embedded to limit results to one module or feature.
        /// </summary>
        [JsonIgnore]
        public string EmbedLocation
        {
            get => MessageBody.EmbedLocation;
            set => MessageBody.EmbedLocation = value;
        }

        /// <summary>
        /// The messages body
        /// </summary>
        [JsonIgnore]
        private DashboardBuilderGetDashboardsRequestBody MessageBody
        {
            get
            {
                // A missing or empty body gives default values, so an empty request lists
                // everything.
                if (_body == null)
                {
                    string bodyString = BodyString;
                    _body = string.IsNullOrEmpty(bodyString)
                        ? new DashboardBuilderGetDashboardsRequestBody()
                        : JsonConvert.DeserializeObject<DashboardBuilderGetDashboardsRequestBody>(bodyString, DefaultConverters);
                }

                return _body;
            }
        }

        /// <summary>
        /// returns the json body of the message
        /// </summary>
        /// <returns>byte[]</returns>
        protected override byte[] GetMessageBodyAsBytes()
        {
            // Serializes the cached body, so any changes made through the properties are included.
            return Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(MessageBody, DefaultConverters));
        }

        /// <summary>
        /// Convert the Newtonsoft.Json default JSON format of this message to a format LabVIEW can consume [StringEnumConverter -> LabviewJsonConverter]
        /// </summary>
        /// <param name="generic"></param>
        public static void ToLv(GenericMessage generic)
        {
            // Converts the enum format from the default string form to the form LabVIEW expects.
            // The body is read from the bytes and written back in place.
            DashboardBuilderGetDashboardsRequestBody body = JsonConvert.DeserializeObject<DashboardBuilderGetDashboardsRequestBody>(Encoding.UTF8.GetString(generic.BodyBytes), DefaultConverters);
            generic.BodyBytes = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(body, LabviewJsonConverter.Instance));
        }

        /// <summary>
        /// Convert the LabVIEW JSON format of this message to the Newtonsoft.Json default format [LabviewJsonConverter -> StringEnumConverter]
        /// </summary>
        /// <param name="generic"></param>
        public static void FromLv(GenericMessage generic)
        {
            // The reverse of ToLv: LabVIEW format is read and rewritten in the default format.
            DashboardBuilderGetDashboardsRequestBody body = JsonConvert.DeserializeObject<DashboardBuilderGetDashboardsRequestBody>(Encoding.UTF8.GetString(generic.BodyBytes), LabviewJsonConverter.Instance);
            generic.BodyBytes = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(body, DefaultConverters));
        }

        /// <summary>
        /// Generates a string of the message body for logging
        /// </summary>
        /// <returns>logString</returns>
        public string GetBodyLogString()
        {
            string logString = string.Empty;
            // A List is formatted by its type name, not its contents, so the ids themselves do not
            // appear in the log.
            logString += string.Format(CultureInfo.InvariantCulture, "Ids={0} | ", Ids);
            logString += string.Format(CultureInfo.InvariantCulture, "User={0} | ", User);
            logString += string.Format(CultureInfo.InvariantCulture, "Filters={0} | ", Filters);
            logString += string.Format(CultureInfo.InvariantCulture, "IncludeDashboardContents={0} | ", IncludeDashboardContents);
            logString += string.Format(CultureInfo.InvariantCulture, "EmbedLocation={0} | ", EmbedLocation);

            return logString;
        }
    }

    public class DashboardBuilderGetDashboardsResponseBody
    {
        [JsonProperty("dashboards")]
        public List<Dashboard> Dashboards { get; set; }
    }

    /// <summary>
    /// Represents a response to DashboardBuilderGetDashboardsRequest skyline message
    /// </summary>
    [Message(Name = Name)]
    public class DashboardBuilderGetDashboardsResponse : ResponseMessage
    {
        /// <summary>
        /// The identifier for the DashboardBuilderGetDashboardsResponse skyline message
        /// </summary>
        public const string Name = "DashboardBuilderGetDashboardsResponse";

        /// <summary>
        /// Cached body with the same lazy behaviour as the request.
        /// </summary>
        private DashboardBuilderGetDashboardsResponseBody _body;

        /// <summary>
        /// The constructor used to creatre a new instance of a DashboardBuilderGetDashboardsResponse skyline message
        /// </summary>
        /// <param name="header">The header used by the DashboardBuilderGetDashboardsResponse skyline message</param>
        /// <param name="body">The body used by the DashboardBuilderGetDashboardsResponse skyline message</param>
        [JsonConstructor]
        public DashboardBuilderGetDashboardsResponse(MessageHeader header, byte[] body)
            : base(header, body)
        { }

        /// <summary>
        /// The constructor used to create a new instance of a DashboardBuilderGetDashboardsResponse skyline message
        /// </summary>
        public DashboardBuilderGetDashboardsResponse(IRoutingSource routingSource, List<Dashboard> dashboards)
            : base(Name, "application/json", routingSource.ReplyTo)
        {
            CorrelationId = routingSource.CorrelationId;
            Dashboards = dashboards;
        }

        /// <summary>
        /// Constructs a response message with an error result
        /// </summary>
        /// <returns>DashboardBuilderGetDashboardsResponse</returns>
        public DashboardBuilderGetDashboardsResponse(IRoutingSource routingSource, Error error)
            : base(Name, "application/json", routingSource.ReplyTo)
        {
            // An error response leaves the dashboard list unset, so Dashboards is null.
            CorrelationId = routingSource.CorrelationId;
            Error = error;
        }

        [JsonIgnore]
        public List<Dashboard> Dashboards
        {
            get => MessageBody.Dashboards;
            set => MessageBody.Dashboards = value;
        }

        /// <summary>
        /// The messages body
        /// </summary>
        [JsonIgnore]
        private DashboardBuilderGetDashboardsResponseBody MessageBody
        {
            get
            {
                if (_body == null)
                {
                    string bodyString = BodyString;
                    _body = string.IsNullOrEmpty(bodyString)
                        ? new DashboardBuilderGetDashboardsResponseBody()
                        : JsonConvert.DeserializeObject<DashboardBuilderGetDashboardsResponseBody>(bodyString, DefaultConverters);
                }

                return _body;
            }
        }

        /// <summary>
        /// returns the json body of the message
        /// </summary>
        /// <returns>byte[]</returns>
        protected override byte[] GetMessageBodyAsBytes()
        {
            return Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(MessageBody, DefaultConverters));
        }

        /// <summary>
        /// Convert the Newtonsoft.Json default JSON format of this message to a format LabVIEW can consume [StringEnumConverter -> LabviewJsonConverter]
        /// </summary>
        /// <param name="generic"></param>
        public static void ToLv(GenericMessage generic)
        {
            DashboardBuilderGetDashboardsResponseBody body = JsonConvert.DeserializeObject<DashboardBuilderGetDashboardsResponseBody>(Encoding.UTF8.GetString(generic.BodyBytes), DefaultConverters);
            generic.BodyBytes = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(body, LabviewJsonConverter.Instance));
        }

        /// <summary>
        /// Convert the LabVIEW JSON format of this message to the Newtonsoft.Json default format [LabviewJsonConverter -> StringEnumConverter]
        /// </summary>
        /// <param name="generic"></param>
        public static void FromLv(GenericMessage generic)
        {
            DashboardBuilderGetDashboardsResponseBody body = JsonConvert.DeserializeObject<DashboardBuilderGetDashboardsResponseBody>(Encoding.UTF8.GetString(generic.BodyBytes), LabviewJsonConverter.Instance);
            generic.BodyBytes = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(body, DefaultConverters));
        }

        /// <summary>
        /// Generates a string of the message body for logging
        /// </summary>
        /// <returns>logString</returns>
        public string GetBodyLogString()
        {
            string logString = string.Empty;
            // As with the request, the list is logged by its type name only.
            logString += string.Format(CultureInfo.InvariantCulture, "Dashboards={0} | ", Dashboards);

            return logString;
        }
    }

    /// <summary>
    /// Force decides whether ids that are not found count as errors. The loader sets it to true, so
    /// repeated cleanup goes through quietly.
    /// </summary>
    public class DashboardBuilderDeleteDashboardsRequestBody
    {
        /// <summary>
        /// A list of Ids to look for. Leave fields blank to remove constraints.
        /// </summary>
        [JsonProperty("ids")]
        public List<string> Ids { get; set; }

        /// <summary>
        /// The user making this request. This is used to enforce filters and ownership rights.
        /// Requests from internal skyline components may not set this field.
        /// Requests from end users should not set this field.
        /// </summary>
        [JsonProperty("user")]
        public string User { get; set; }

        /// <summary>
        /// Specifies the delete behavior if an ID is not found.
        /// If false, DashboardBuilder will return an error.
        /// If true, DashboardBuilder will not return an error. An optional debug log will be printed.
        /// </summary>
        [JsonProperty("force")]
        public bool Force { get; set; }
    }
}
