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
    /// <summary>
    /// DashboardBuilderGetTemplatesRequestBody
    /// </summary>   
    
    public class DashboardBuilderGetTemplatesRequestBody
    {

        /// <summary>
        /// These JSON names form the wire contract with other clients.
        /// </summary>
        [JsonProperty("ids")]
        public List<string> Ids { get; set; }

        [JsonProperty("user")]
        public string User { get; set; }

        [JsonProperty("filters")]
        public UserFilters Filters { get; set; }

        /// <summary>
        /// A plain bool, so a request that leaves it out gets false.
        /// </summary>
        [JsonProperty("includeTemplateContents")]
        public bool IncludeTemplateContents { get; set; }

        [JsonProperty("embedLocation")]
        public string EmbedLocation { get; set; }
    
        #region Constructors

        /// <summary>
        /// New empty dashboardBuilderGetTemplatesRequestBody
        /// </summary>
        public DashboardBuilderGetTemplatesRequestBody()
        {
        }
        #endregion
        

    }
    ///<summary>
    ///Returns a list of templates, optionally including their contents. 
    ///</summary>
   
    [NationalInstruments.Skyline.MessageBus.Message(Name = Name)]
    public class DashboardBuilderGetTemplatesRequest : RequestMessage
    {
        /// <summary>
        /// Gets or sets ids property
        /// </summary>
        [JsonIgnore]
        public List<string> Ids
        {
            // Goes through the lazily parsed body, so the first access decides between parsing and
            // an empty body.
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
        /// Gets or sets filters property
        /// </summary>
        [JsonIgnore]
        public UserFilters Filters
        {
            get { return MessageBody.Filters; }
            set { MessageBody.Filters = value; }
        }

        /// <summary>
        /// Gets or sets includeTemplateContents property
        /// </summary>
        [JsonIgnore]
        public bool IncludeTemplateContents
        {
            get { return MessageBody.IncludeTemplateContents; }
            set { MessageBody.IncludeTemplateContents = value; }
        }

        /// <summary>
        /// Gets or sets embedLocation property
        /// </summary>
        [JsonIgnore]
        public string EmbedLocation
        {
            get { return MessageBody.EmbedLocation; }
            set { MessageBody.EmbedLocation = value; }
        }
    
        #region Constructors

        /// <summary>
        /// New
        /// </summary>
        /// <param name="header">message header</param>
        /// <param name="body">message body</param>
        [JsonConstructor]
        public DashboardBuilderGetTemplatesRequest(MessageHeader header, byte[] body) : base(header, body)
        {
        }
        
          /// <summary>
          /// New
          /// </summary>
          /// <param name="ids">message inputs</param>        
          /// <param name="user">message inputs</param>        
          /// <param name="filters">message inputs</param>        
          /// <param name="includeTemplateContents">message inputs</param>        
          /// <param name="embedLocation">message inputs</param>        
        public DashboardBuilderGetTemplatesRequest(List<string> ids, string user, UserFilters filters, bool includeTemplateContents, string embedLocation) : base(Name, "application/json", RoutingParam)
        {
            // The first assignment creates the empty body for an outgoing request.
            Ids = ids;
            User = user;
            Filters = filters;
            IncludeTemplateContents = includeTemplateContents;
            EmbedLocation = embedLocation;
        }
        #endregion
        
        #region Public Constants    
        /// <summary>
        /// The name of this message
        /// </summary>
        public const string Name = "DashboardBuilderGetTemplatesRequest";
            
        /// <summary>
        /// Same routing value as the other requests of this service.
        /// </summary>
        private const string RoutingParam = "DashboardBuilder";
        #endregion
        
       private DashboardBuilderGetTemplatesRequestBody _body;

        [JsonIgnore]
        private DashboardBuilderGetTemplatesRequestBody MessageBody
        {
            get
            {
                // The body is parsed at most once.
                if (_body == null)
                {
                    string bodyString = BodyString;
                    // An empty body leaves Ids, Filters and the strings null and
                    // IncludeTemplateContents false.
                    if (String.IsNullOrEmpty(bodyString))
                    {
                        _body = new DashboardBuilderGetTemplatesRequestBody();
                    }
                    else
                    {
                        // Malformed JSON throws on the first property access.
                        _body = JsonConvert.DeserializeObject<DashboardBuilderGetTemplatesRequestBody>(bodyString, DefaultConverters);
                    }
                }
                return _body;
            }
        }
        
        /// <summary>
        /// Gets the messageBody into a byte array. Only serialize the DashboardBuilderGetTemplatesRequestBody
        /// </summary>
        protected override byte[] GetMessageBodyAsBytes()
        {
            // Serializes the cached body, so property edits are what get sent.
            return Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(MessageBody, DefaultConverters));
        }

        /// <summary>
        /// Converter for the body of the generic message to labview format
        /// </summary>
        /// <param name="generic">The generic that needs to be marshalled to labview format</param>
        public static void ToLv(GenericMessage generic)
        {
            // Rewrites the message bytes in LabVIEW format.
            var item = JsonConvert.DeserializeObject<DashboardBuilderGetTemplatesRequestBody>(Encoding.UTF8.GetString(generic.BodyBytes), MessageBase.DefaultConverters);
            generic.BodyBytes = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(item, LabviewJsonConverter.Instance));
        }

        /// <summary>
        /// Converter for the body of the generic message back to the message body
        /// </summary>
        /// <param name="generic">The generic that needs to be marshalled from labview format</param>
        public static void FromLv(GenericMessage generic)
        {
            // Rewrites LabVIEW-format bytes back to standard JSON.
            var item = JsonConvert.DeserializeObject<DashboardBuilderGetTemplatesRequestBody>(Encoding.UTF8.GetString(generic.BodyBytes), LabviewJsonConverter.Instance);
            generic.BodyBytes = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(item, MessageBase.DefaultConverters));
        }
        
        /// <summary>
        /// Gets the body log string containing the request fields
        /// </summary>
        /// <returns>A string representing the body</returns>
        public string GetBodyLogString()
        {
            // Ids and Filters are put in with default ToString, so their contents are not shown.
            return
            "" +
            $"Ids={Ids} | " +
            $"User={User} | " +
            $"Filters={Filters} | " +
            $"IncludeTemplateContents={IncludeTemplateContents} | " +
            $"EmbedLocation={EmbedLocation} | " +
            $""; 
        }
    }
    
    /// <summary>
    /// DashboardBuilderGetTemplatesResponseBody
    /// </summary>   
    
    public class DashboardBuilderGetTemplatesResponseBody
    {

        /// <summary>
        /// The templates are carried as Dashboard objects under the JSON name "templates".
        /// </summary>
        [JsonProperty("templates")]
        public List<Dashboard> Templates { get; set; }
    
        #region Constructors

        /// <summary>
        /// New empty dashboardBuilderGetTemplatesResponseBody
        /// </summary>
        public DashboardBuilderGetTemplatesResponseBody()
        {
        }
        #endregion
        

    }
}
