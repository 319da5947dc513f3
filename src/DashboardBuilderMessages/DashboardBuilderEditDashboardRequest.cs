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
    /// DashboardBuilderEditDashboardRequestBody
    /// </summary>   
    
    public class DashboardBuilderEditDashboardRequestBody
    {

        /// <summary>
        /// Stored as a BSON ObjectId, so the id must be a valid ObjectId hex string.
        /// </summary>
        [BsonId]
        [BsonRepresentation(BsonType.ObjectId)]
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("user")]
        public string User { get; set; }

        /// <summary>
        /// Force is a plain bool, so leaving it out of the JSON means false.
        /// </summary>
        [JsonProperty("force")]
        public bool Force { get; set; }

        /// <summary>
        /// Changes is carried as a nested object next to the separate name, shared and contents
        /// fields.
        /// </summary>
        [JsonProperty("changes")]
        public DashboardProperties Changes { get; set; }

        [JsonProperty("dashboardName")]
        public string DashboardName { get; set; }

        /// <summary>
        /// Because this is a plain bool, an edit that leaves it out sends false, not an unchanged
        /// value.
        /// </summary>
        [JsonProperty("shared")]
        public bool Shared { get; set; }

        [JsonProperty("contents")]
        public string Contents { get; set; }
    
        #region Constructors

        /// <summary>
        /// New empty dashboardBuilderEditDashboardRequestBody
        /// </summary>
        public DashboardBuilderEditDashboardRequestBody()
        {
        }
        #endregion
        

    }
    ///<summary>
    ///Modify a dashboard 
    ///</summary>
   
    [NationalInstruments.Skyline.MessageBus.Message(Name = Name)]
    public class DashboardBuilderEditDashboardRequest : RequestMessage
    {
        /// <summary>
        /// Gets or sets id property
        /// </summary>
        [JsonIgnore]
        public string Id
        {
            // All properties go through the single cached body; the first access chooses between
            // parsing and an empty body.
            get { return MessageBody.Id; }
            set { MessageBody.Id = value; }
        }

        /// <summary>
        /// Gets or sets user property
        /// </summary>
        [JsonIgnore]
        public string User
        {
            get { return MessageBody.User; }
            set { MessageBody.User = value; }
        }

        /// <summary>
        /// Gets or sets force property
        /// </summary>
        [JsonIgnore]
        public bool Force
        {
            get { return MessageBody.Force; }
            set { MessageBody.Force = value; }
        }

        /// <summary>
        /// Gets or sets changes property
        /// </summary>
        [JsonIgnore]
        public DashboardProperties Changes
        {
            get { return MessageBody.Changes; }
            set { MessageBody.Changes = value; }
        }

        /// <summary>
        /// Gets or sets dashboardName property
        /// </summary>
        [JsonIgnore]
        public string DashboardName
        {
            get { return MessageBody.DashboardName; }
            set { MessageBody.DashboardName = value; }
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

        /// <summary>
        /// Gets or sets contents property
        /// </summary>
        [JsonIgnore]
        public string Contents
        {
            get { return MessageBody.Contents; }
            set { MessageBody.Contents = value; }
        }
    
        #region Constructors

        /// <summary>
        /// New
        /// </summary>
        /// <param name="header">message header</param>
        /// <param name="body">message body</param>
        [JsonConstructor]
        public DashboardBuilderEditDashboardRequest(MessageHeader header, byte[] body) : base(header, body)
        {
        }
        
          /// <summary>
          /// New
          /// </summary>
          /// <param name="id">message inputs</param>        
          /// <param name="user">message inputs</param>        
          /// <param name="force">message inputs</param>        
          /// <param name="changes">message inputs</param>        
          /// <param name="dashboardName">message inputs</param>        
          /// <param name="shared">message inputs</param>        
          /// <param name="contents">message inputs</param>        
        public DashboardBuilderEditDashboardRequest(string id, string user, bool force, DashboardProperties changes, string dashboardName, bool shared, string contents) : base(Name, "application/json", RoutingParam)
        {
            // The first assignment creates the empty body, since a new outgoing request has no
            // body string.
            Id = id;
            User = user;
            Force = force;
            Changes = changes;
            DashboardName = dashboardName;
            Shared = shared;
            Contents = contents;
        }
        #endregion
        
        #region Public Constants    
        /// <summary>
        /// The name of this message
        /// </summary>
        public const string Name = "DashboardBuilderEditDashboardRequest";
            
        /// <summary>
        /// Same routing value as the other requests of this service.
        /// </summary>
        private const string RoutingParam = "DashboardBuilder";
        #endregion
        
       private DashboardBuilderEditDashboardRequestBody _body;

        [JsonIgnore]
        private DashboardBuilderEditDashboardRequestBody MessageBody
        {
            get
            {
                // The body is parsed once and then reused.
                if (_body == null)
                {
                    string bodyString = BodyString;
                    // An empty body gives null references and false for Force and Shared.
                    if (String.IsNullOrEmpty(bodyString))
                    {
                        _body = new DashboardBuilderEditDashboardRequestBody();
                    }
                    else
                    {
                        // Bad JSON throws here, on the first property access.
                        _body = JsonConvert.DeserializeObject<DashboardBuilderEditDashboardRequestBody>(bodyString, DefaultConverters);
                    }
                }
                return _body;
            }
        }
        
        /// <summary>
        /// Gets the messageBody into a byte array. Only serialize the DashboardBuilderEditDashboardRequestBody
        /// </summary>
        protected override byte[] GetMessageBodyAsBytes()
        {
            // What is sent is the cached body, including any changes made after receipt.
            return Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(MessageBody, DefaultConverters));
        }

        /// <summary>
        /// Converter for the body of the generic message to labview format
        /// </summary>
        /// <param name="generic">The generic that needs to be marshalled to labview format</param>
        public static void ToLv(GenericMessage generic)
        {
            // Replaces the message bytes with the LabVIEW-format JSON of the same body.
            var item = JsonConvert.DeserializeObject<DashboardBuilderEditDashboardRequestBody>(Encoding.UTF8.GetString(generic.BodyBytes), MessageBase.DefaultConverters);
            generic.BodyBytes = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(item, LabviewJsonConverter.Instance));
        }

        /// <summary>
        /// Converter for the body of the generic message back to the message body
        /// </summary>
        /// <param name="generic">The generic that needs to be marshalled from labview format</param>
        public static void FromLv(GenericMessage generic)
        {
            // Replaces LabVIEW-format bytes with standard JSON.
            var item = JsonConvert.DeserializeObject<DashboardBuilderEditDashboardRequestBody>(Encoding.UTF8.GetString(generic.BodyBytes), LabviewJsonConverter.Instance);
            generic.BodyBytes = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(item, MessageBase.DefaultConverters));
        }
        
        /// <summary>
        /// Gets the body log string containing the request fields
        /// </summary>
        /// <returns>A string representing the body</returns>
        public string GetBodyLogString()
        {
            // Changes is put in with its default ToString, and Contents is written in full.
            return
            "" +
            $"Id={Id} | " +
            $"User={User} | " +
            $"Force={Force} | " +
            $"Changes={Changes} | " +
            $"DashboardName={DashboardName} | " +
            $"Shared={Shared} | " +
            $"Contents={Contents} | " +
            $""; 
        }
    }
    
    /// <summary>
    /// DashboardBuilderEditDashboardResponseBody
    /// </summary>   
    public class DashboardBuilderEditDashboardResponseBody
    {

        #region Constructors

        /// <summary>
        /// New empty dashboardBuilderEditDashboardResponseBody
        /// </summary>
        public DashboardBuilderEditDashboardResponseBody()
        {
        }
        #endregion
        

    }
    
    ///<summary>
    ///Modify a dashboard 
    ///</summary>
   
    [NationalInstruments.Skyline.MessageBus.Message(Name = Name)]
    public class DashboardBuilderEditDashboardResponse : ResponseMessage
    {
        #region Constructors

        /// <summary>
        /// New
        /// </summary>
        /// <param name="header">message header</param>
        /// <param name="body">message body</param>
        [JsonConstructor]
        public DashboardBuilderEditDashboardResponse(MessageHeader header, byte[] body) : base(header, body)
        {
        }
        
          /// <summary>
          /// New
          /// </summary>
          /// <param name="routingSource">where this response is going</param>        
        public DashboardBuilderEditDashboardResponse(IRoutingSource routingSource) : base(Name, "application/json", routingSource.ReplyTo)
        {
            // The correlation id ties this empty reply to its edit request.
            CorrelationId = routingSource.CorrelationId;
        }
        
          /// <summary>
          /// New
          /// </summary>
          /// <param name="routingSource">where this response is going</param>        
          /// <param name="error">error to notify message received</param>
        public DashboardBuilderEditDashboardResponse(IRoutingSource routingSource, Error error) : base(Name, "application/json", routingSource.ReplyTo)
        {
            // An error reply keeps the correlation id so the failure can be matched to its
            // request.
            CorrelationId = routingSource.CorrelationId;
            Error = error;
        }
        #endregion
        
        #region Public Constants    
        /// <summary>
        /// The name of this message
        /// </summary>
        public const string Name = "DashboardBuilderEditDashboardResponse";
        #endregion
        
    }
}
