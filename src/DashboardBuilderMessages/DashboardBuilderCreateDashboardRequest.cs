using System;
using System.Text;
using Newtonsoft.Json;
using NationalInstruments.Skyline.MessageBus;
using NationalInstruments.Skyline.MessageBus.JsonConverters;
using NationalInstruments.Skyline.MessageBus.Interfaces;
using MongoDB.Bson;
using MongoDB.Bson.Serialization.Attributes;

namespace NationalInstruments.Skyline.DashboardBuilder.DashboardBuilderMessages
{
    /// <summary>
    /// DashboardBuilderCreateDashboardRequestBody
    /// </summary>   
    
    public class DashboardBuilderCreateDashboardRequestBody
    {

        /// <summary>
        /// The JSON names here are the wire contract; renaming them breaks senders and receivers
        /// that use the current names.
        /// </summary>
        [JsonProperty("dashboardName")]
        public string DashboardName { get; set; }

        [JsonProperty("contents")]
        public string Contents { get; set; }

        [JsonProperty("owner")]
        public string Owner { get; set; }

        /// <summary>
        /// Shared is a plain bool, so a body that leaves it out reads as false.
        /// </summary>
        [JsonProperty("shared")]
        public bool Shared { get; set; }
    
        #region Constructors

        /// <summary>
        /// New empty dashboardBuilderCreateDashboardRequestBody
        /// </summary>
        public DashboardBuilderCreateDashboardRequestBody()
        {
        }
        #endregion
        

    }
    ///<summary>
    ///Create a new dashboard 
    ///</summary>
   
    [NationalInstruments.Skyline.MessageBus.Message(Name = Name)]
    public class DashboardBuilderCreateDashboardRequest : RequestMessage
    {
        /// <summary>
        /// Gets or sets dashboardName property
        /// </summary>
        [JsonIgnore]
        public string DashboardName
        {
            // Each wrapper property forwards to the lazily parsed body, and the first access
            // decides where that body comes from.
            get { return MessageBody.DashboardName; }
            set { MessageBody.DashboardName = value; }
        }

        /// <summary>
        /// Gets or sets contents property
        /// </summary>
        [JsonIgnore]
        public string Contents
        {
            get { return MessageBody.Contents; }
            set { MessageBody.Contents = value; }
        }

        /// <summary>
        /// Gets or sets owner property
        /// </summary>
        [JsonIgnore]
        public string Owner
        {
            get { return MessageBody.Owner; }
            set { MessageBody.Owner = value; }
        }

        /// <summary>
        /// Gets or sets shared property
        /// </summary>
        [JsonIgnore]
        public bool Shared
        {
            get { return MessageBody.Shared; }
            set { MessageBody.Shared = value; }
        }
    
        #region Constructors

        /// <summary>
        /// New
        /// </summary>
        /// <param name="header">message header</param>
        /// <param name="body">message body</param>
        [JsonConstructor]
        public DashboardBuilderCreateDashboardRequest(MessageHeader header, byte[] body) : base(header, body)
        {
        }
        
          /// <summary>
          /// New
          /// </summary>
          /// <param name="dashboardName">message inputs</param>        
          /// <param name="contents">message inputs</param>        
          /// <param name="owner">message inputs</param>        
          /// <param name="shared">message inputs</param>        
        public DashboardBuilderCreateDashboardRequest(string dashboardName, string contents, string owner, bool shared) : base(Name, "application/json", RoutingParam)
        {
            // The first assignment creates an empty body, because an outgoing request has no body
            // string to parse yet.
            DashboardName = dashboardName;
            Contents = contents;
            Owner = owner;
            Shared = shared;
        }
        #endregion
        
        #region Public Constants    
        /// <summary>
        /// The name of this message
        /// </summary>
        public const string Name = "DashboardBuilderCreateDashboardRequest";
            
        /// <summary>
        /// All requests in this service use the same routing value; keep them matching.
        /// </summary>
        private const string RoutingParam = "DashboardBuilder";
        #endregion
        
       /// <summary>
       /// Cached body; once built it takes precedence over the raw bytes for both reading and
       /// sending.
       /// </summary>
       private DashboardBuilderCreateDashboardRequestBody _body;

        [JsonIgnore]
        private DashboardBuilderCreateDashboardRequestBody MessageBody
        {
            get
            {
                // The body is parsed at most once per instance.
                if (_body == null)
                {
                    string bodyString = BodyString;
                    // An empty or missing body gives all-null strings and Shared false.
                    if (String.IsNullOrEmpty(bodyString))
                    {
                        _body = new DashboardBuilderCreateDashboardRequestBody();
                    }
                    else
                    {
                        // Malformed JSON surfaces as an exception from the first property access.
                        _body = JsonConvert.DeserializeObject<DashboardBuilderCreateDashboardRequestBody>(bodyString, DefaultConverters);
                    }
                }
                return _body;
            }
        }
        
        /// <summary>
        /// Gets the messageBody into a byte array. Only serialize the DashboardBuilderCreateDashboardRequestBody
        /// </summary>
        protected override byte[] GetMessageBodyAsBytes()
        {
            // Serializes the cached body, so edits made through the properties are what get sent.
            return Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(MessageBody, DefaultConverters));
        }

        /// <summary>
        /// Converter for the body of the generic message to labview format
        /// </summary>
        /// <param name="generic">The generic that needs to be marshalled to labview format</param>
        public static void ToLv(GenericMessage generic)
        {
            // Conversion replaces the bytes of the given message; the standard form is read, then
            // written with the LabVIEW converter.
            var item = JsonConvert.DeserializeObject<DashboardBuilderCreateDashboardRequestBody>(Encoding.UTF8.GetString(generic.BodyBytes), MessageBase.DefaultConverters);
            generic.BodyBytes = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(item, LabviewJsonConverter.Instance));
        }

        /// <summary>
        /// Converter for the body of the generic message back to the message body
        /// </summary>
        /// <param name="generic">The generic that needs to be marshalled from labview format</param>
        public static void FromLv(GenericMessage generic)
        {
            // Inverse of ToLv, so a body can go to LabVIEW form and back.
            var item = JsonConvert.DeserializeObject<DashboardBuilderCreateDashboardRequestBody>(Encoding.UTF8.GetString(generic.BodyBytes), LabviewJsonConverter.Instance);
            generic.BodyBytes = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(item, MessageBase.DefaultConverters));
        }
        
        /// <summary>
        /// Gets the body log string containing the request fields
        /// </summary>
        /// <returns>A string representing the body</returns>
        public string GetBodyLogString()
        {
            // Contents is put in whole, so a large dashboard makes the log string just as large.
            return
            "" +
            $"DashboardName={DashboardName} | " +
            $"Contents={Contents} | " +
            $"Owner={Owner} | " +
            $"Shared={Shared} | " +
            $""; 
        }
    }
    
    /// <summary>
    /// DashboardBuilderCreateDashboardResponseBody
    /// </summary>   
    
    public class DashboardBuilderCreateDashboardResponseBody
    {

        /// <summary>
        /// The id is a string in code but stored as a BSON ObjectId, so it must be a valid
        /// 24-character hex string when written to the database.
        /// </summary>
        [BsonId]
        [BsonRepresentation(BsonType.ObjectId)]
        [JsonProperty("id")]
        public string Id { get; set; }
    
        #region Constructors

        /// <summary>
        /// New empty dashboardBuilderCreateDashboardResponseBody
        /// </summary>
        public DashboardBuilderCreateDashboardResponseBody()
        {
        }
        #endregion
        

    }
    
    ///<summary>
    ///Create a new dashboard 
    ///</summary>
   
    [NationalInstruments.Skyline.MessageBus.Message(Name = Name)]
    public class DashboardBuilderCreateDashboardResponse : ResponseMessage
    {
        /// <summary>
        /// Gets or sets id property
        /// </summary>
        [JsonIgnore]
        public string Id
        {
            // The id is read from the lazily parsed response body, like the request properties.
            get { return MessageBody.Id; }
            set { MessageBody.Id = value; }
        }
    
        #region Constructors

        /// <summary>
        /// New
        /// </summary>
        /// <param name="header">message header</param>
        /// <param name="body">message body</param>
        [JsonConstructor]
        public DashboardBuilderCreateDashboardResponse(MessageHeader header, byte[] body) : base(header, body)
        {
        }
        
          /// <summary>
          /// New
          /// </summary>
          /// <param name="routingSource">where this response is going</param>        
          /// <param name="id">response outputs</param>        
        public DashboardBuilderCreateDashboardResponse(IRoutingSource routingSource, string id) : base(Name, "application/json", routingSource.ReplyTo)
        {
            // The reply goes to the request's ReplyTo address and carries its correlation id so it
            // can be matched.
            CorrelationId = routingSource.CorrelationId;
            Id = id;
        }
        
          /// <summary>
          /// New
          /// </summary>
          /// <param name="routingSource">where this response is going</param>        
          /// <param name="error">error to notify message received</param>
        public DashboardBuilderCreateDashboardResponse(IRoutingSource routingSource, Error error) : base(Name, "application/json", routingSource.ReplyTo)
        {
            // The error form sets no id, so Id reads null on the receiving side.
            CorrelationId = routingSource.CorrelationId;
            Error = error;
        }
        #endregion
        
        #region Public Constants    
        /// <summary>
        /// The name of this message
        /// </summary>
        public const string Name = "DashboardBuilderCreateDashboardResponse";
        #endregion
        
       /// <summary>
       /// Cached response body, parsed once from the received bytes.
       /// </summary>
       private DashboardBuilderCreateDashboardResponseBody _body;

        [JsonIgnore]
        private DashboardBuilderCreateDashboardResponseBody MessageBody
        {
            get
            {
                if (_body == null)
                {
                    string bodyString = BodyString;
                    // An empty body, as in an error reply, gives a body whose Id is null.
                    if (String.IsNullOrEmpty(bodyString))
                    {
                        _body = new DashboardBuilderCreateDashboardResponseBody();
                    }
                    else
                    {
                        _body = JsonConvert.DeserializeObject<DashboardBuilderCreateDashboardResponseBody>(bodyString, DefaultConverters);
                    }
                }
                return _body;
            }
        }
        
        /// <summary>
        /// Gets the messageBody into a byte array. Only serialize the DashboardBuilderCreateDashboardResponseBody
        /// </summary>
        protected override byte[] GetMessageBodyAsBytes()
        {
            // Sends only the body object; header fields such as the error travel separately.
            return Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(MessageBody, DefaultConverters));
        }

        /// <summary>
        /// Converter for the body of the generic message to labview format
        /// </summary>
        /// <param name="generic">The generic that needs to be marshalled to labview format</param>
        public static void ToLv(GenericMessage generic)
        {
            // Standard JSON in, LabVIEW JSON out, overwriting the message bytes.
            var item = JsonConvert.DeserializeObject<DashboardBuilderCreateDashboardResponseBody>(Encoding.UTF8.GetString(generic.BodyBytes), MessageBase.DefaultConverters);
            generic.BodyBytes = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(item, LabviewJsonConverter.Instance));
        }

        /// <summary>
        /// Converter for the body of the generic message back to the message body
        /// </summary>
        /// <param name="generic">The generic that needs to be marshalled from labview format</param>
        public static void FromLv(GenericMessage generic)
        {
            // LabVIEW JSON in, standard JSON out, overwriting the message bytes.
            var item = JsonConvert.DeserializeObject<DashboardBuilderCreateDashboardResponseBody>(Encoding.UTF8.GetString(generic.BodyBytes), LabviewJsonConverter.Instance);
            generic.BodyBytes = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(item, MessageBase.DefaultConverters));
        }
        
        /// <summary>
        /// Gets the body log string containing the response fields
        /// </summary>
        /// <returns>A string representing the body</returns>
        public string GetBodyLogString()
        {
            return
            "" +
            $"Id={Id} | " +
            $""; 
        }
    }
}
