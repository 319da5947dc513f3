using System;
using System.Collections.Generic;
using System.Text;
using Newtonsoft.Json;
using NationalInstruments.Skyline.MessageBus;
using NationalInstruments.Skyline.MessageBus.JsonConverters;
using NationalInstruments.Skyline.MessageBus.Interfaces;
using MongoDB.Bson;
using MongoDB.Bson.Serialization.Attributes;

namespace NationalInstruments.Skyline.DashboardBuilder.DashboardBuilderMessages
{
    ///<summary>
    ///Delete a dashboard
    ///</summary>
   
    [NationalInstruments.Skyline.MessageBus.Message(Name = Name)]
    public class DashboardBuilderDeleteDashboardsRequest : RequestMessage
    {
        /// <summary>
        /// Gets or sets ids property
        /// </summary>
        [JsonIgnore]
        public List<string> Ids
        {
            // Reads and writes go straight to the lazily built body, so the first access of any
            // property decides whether the body comes from the received bytes or starts empty.
            get { return MessageBody.Ids; }
            set { MessageBody.Ids = value; }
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
    
        #region Constructors

        /// <summary>
        /// New
        /// </summary>
        /// <param name="header">message header</param>
        /// <param name="body">message body</param>
        [JsonConstructor]
        public DashboardBuilderDeleteDashboardsRequest(MessageHeader header, byte[] body) : base(header, body)
        {
        }
        
          /// <summary>
          /// New
          /// </summary>
          /// <param name="ids">message inputs</param>        
          /// <param name="user">message inputs</param>        
          /// <param name="force">message inputs</param>        
        public DashboardBuilderDeleteDashboardsRequest(List<string> ids, string user, bool force) : base(Name, "application/json", RoutingParam)
        {
            // Each assignment creates the empty body on first use, because a freshly built request
            // has no body string yet.
            Ids = ids;
            User = user;
            Force = force;
        }
        #endregion
        
        #region Public Constants    
        /// <summary>
        /// The name of this message
        /// </summary>
        public const string Name = "DashboardBuilderDeleteDashboardsRequest";
            
        /// <summary>
        /// Every request in this service uses the same routing value, so changing it here alone
        /// would send delete requests somewhere other than create, edit and template requests.
        /// </summary>
        private const string RoutingParam = "DashboardBuilder";
        #endregion
        
       /// <summary>
       /// Cached body, built once from the received bytes and kept afterwards, so later property
       /// changes act on this object and not on the raw bytes.
       /// </summary>
       private DashboardBuilderDeleteDashboardsRequestBody _body;

        [JsonIgnore]
        private DashboardBuilderDeleteDashboardsRequestBody MessageBody
        {
            get
            {
                // Parsing happens only on first access; after that the cached object is reused
                // even if the underlying bytes change.
                if (_body == null)
                {
                    string bodyString = BodyString;
                    // A missing or empty body gives default values (null ids and user, Force
                    // false) rather than an error.
                    if (String.IsNullOrEmpty(bodyString))
                    {
                        _body = new DashboardBuilderDeleteDashboardsRequestBody();
                    }
                    else
                    {
                        // Malformed JSON throws here, on the first property read, rather than when
                        // the message is received.
                        _body = JsonConvert.DeserializeObject<DashboardBuilderDeleteDashboardsRequestBody>(bodyString, DefaultConverters);
                    }
                }
                return _body;
            }
        }
        
        /// <summary>
        /// Gets the messageBody into a byte array. Only serialize the DashboardBuilderDeleteDashboardsRequestBody
        /// </summary>
        protected override byte[] GetMessageBodyAsBytes()
        {
            // Only the body object is serialized, so the bytes sent reflect any property changes
            // made after construction or receipt.
            return Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(MessageBody, DefaultConverters));
        }

        /// <summary>
        /// Converter for the body of the generic message to labview format
        /// </summary>
        /// <param name="generic">The generic that needs to be marshalled to labview format</param>
        public static void ToLv(GenericMessage generic)
        {
            // Reads the standard JSON first and rewrites it with the LabVIEW converter, replacing
            // the generic message's bytes in place.
            var item = JsonConvert.DeserializeObject<DashboardBuilderDeleteDashboardsRequestBody>(Encoding.UTF8.GetString(generic.BodyBytes), MessageBase.DefaultConverters);
            generic.BodyBytes = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(item, LabviewJsonConverter.Instance));
        }

        /// <summary>
        /// Converter for the body of the generic message back to the message body
        /// </summary>
        /// <param name="generic">The generic that needs to be marshalled from labview format</param>
        public static void FromLv(GenericMessage generic)
        {
            // Reverse of ToLv: parses the LabVIEW form and writes standard JSON back into the same
            // message.
            var item = JsonConvert.DeserializeObject<DashboardBuilderDeleteDashboardsRequestBody>(Encoding.UTF8.GetString(generic.BodyBytes), LabviewJsonConverter.Instance);
            generic.BodyBytes = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(item, MessageBase.DefaultConverters));
        }
        
        /// <summary>
        /// Gets the body log string containing the request fields
        /// </summary>
        /// <returns>A string representing the body</returns>
        public string GetBodyLogString()
        {
            // The list is put in with default formatting, so the ids themselves do not show up in
            // this string.
            return
            "" +
            $"Ids={Ids} | " +
            $"User={User} | " +
            $"Force={Force} | " +
            $""; 
        }
    }
    
    /// <summary>
    /// DashboardBuilderDeleteDashboardsResponseBody
    /// </summary>   
    public class DashboardBuilderDeleteDashboardsResponseBody
    {

        #region Constructors

        /// <summary>
        /// New empty dashboardBuilderDeleteDashboardsResponseBody
        /// </summary>
        public DashboardBuilderDeleteDashboardsResponseBody()
        {
        }
        #endregion
        

    }
    
    ///<summary>
    ///Delete a dashboard
    ///</summary>
   
    [NationalInstruments.Skyline.MessageBus.Message(Name = Name)]
    public class DashboardBuilderDeleteDashboardsResponse : ResponseMessage
    {
        #region Constructors

        /// <summary>
        /// New
        /// </summary>
        /// <param name="header">message header</param>
        /// <param name="body">message body</param>
        [JsonConstructor]
        public DashboardBuilderDeleteDashboardsResponse(MessageHeader header, byte[] body) : base(header, body)
        {
        }
        
          /// <summary>
          /// New
          /// </summary>
          /// <param name="routingSource">where this response is going</param>        
        public DashboardBuilderDeleteDashboardsResponse(IRoutingSource routingSource) : base(Name, "application/json", routingSource.ReplyTo)
        {
            // Copies the correlation id so the caller can match this reply to its request.
            CorrelationId = routingSource.CorrelationId;
        }
        
          /// <summary>
          /// New
          /// </summary>
          /// <param name="routingSource">where this response is going</param>        
          /// <param name="error">error to notify message received</param>
        public DashboardBuilderDeleteDashboardsResponse(IRoutingSource routingSource, Error error) : base(Name, "application/json", routingSource.ReplyTo)
        {
            // An error reply still carries the request's correlation id, so the caller can tell
            // which request failed.
            CorrelationId = routingSource.CorrelationId;
            Error = error;
        }
        #endregion
        
        #region Public Constants    
        /// <summary>
        /// The name of this message
        /// </summary>
        public const string Name = "DashboardBuilderDeleteDashboardsResponse";
        #endregion
        
    }
}
