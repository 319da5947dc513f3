/*
 * Defines the message-bus messages for listing, creating, editing, deleting and name-searching
 * dashboard templates, each pairing a message class with a plain body class that holds its JSON
 * fields. Requests are addressed to the "DashboardBuilder" routing target. Responses are addressed
 * to the requester's ReplyTo and carry over its CorrelationId. Each message with a body keeps it
 * in a lazily parsed field: the first property access deserializes BodyString or starts an empty
 * body, later reads and writes go to that one object, and GetMessageBodyAsBytes serializes it back
 * to UTF-8 JSON. Static ToLv and FromLv rewrite a GenericMessage's bytes between the default
 * converters and the LabVIEW converter, and GetBodyLogString renders the fields for logging.
 */
namespace NationalInstruments.Skyline.DashboardBuilder.DashboardBuilderMessages
{
    using System;
    using System.Text;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using NationalInstruments.Skyline.MessageBus;
    using Newtonsoft.Json;
    using NationalInstruments.Skyline.MessageBus.JsonConverters;
    using System.Globalization;
    using MongoDB.Bson.Serialization.Attributes;
    using MongoDB.Bson;

    /// <summary>
    /// Reply to a template listing, holding either a list of Dashboard templates or an Error in
    /// place of the list.
    /// </summary>
    [Message(Name = DashboardBuilderGetTemplatesResponse.Name)]
    public class DashboardBuilderGetTemplatesResponse : ResponseMessage
    {
        /// <summary>
        /// Name of the message on the message bus
        /// </summary>
        public const string Name = "DashboardBuilderGetTemplatesResponse";
        /// <summary>
        /// Cached parsed body, null until MessageBody is first read. From then on, every property
        /// works on this one instance, and the raw BodyString is never parsed again for this
        /// message.
        /// </summary>
        private DashboardBuilderGetTemplatesResponseBody _body;

        /// <summary>
        /// Used when a message arrives from the bus or is rebuilt from JSON. The body bytes go to
        /// the base class unparsed, so malformed body JSON only raises an error when a property is
        /// first read.
        /// </summary>
        [JsonConstructor]
        public DashboardBuilderGetTemplatesResponse(MessageHeader header, byte[] body)
            :base(header, body)
        {

        }

        /// <summary>
        /// Success reply, sent to the request's ReplyTo address with content type application/json.
        /// </summary>
        public DashboardBuilderGetTemplatesResponse(NationalInstruments.Skyline.MessageBus.Interfaces.IRoutingSource routingSource, List<Dashboard> templates)
            : base(Name, "application/json", routingSource.ReplyTo)
        {
            // Carries the request's correlation id over so the reply is tied to the request it
            // answers.
            this.CorrelationId = routingSource.CorrelationId;
            // The assignment goes through MessageBody, so the body object is created or parsed
            // before Templates is stored. The caller's list reference is stored as is, so later
            // changes to that list show up in the serialized reply.
            this.Templates = templates;
        }

        /// <summary>
        /// Failure reply: sets Error and leaves Templates unassigned, so the body holds no template
        /// list supplied by this constructor.
        /// </summary>
        public DashboardBuilderGetTemplatesResponse(NationalInstruments.Skyline.MessageBus.Interfaces.IRoutingSource routingSource, NationalInstruments.Skyline.MessageBus.Error error)
            : base(Name, "application/json", routingSource.ReplyTo)
        {
            this.CorrelationId = routingSource.CorrelationId;
            this.Error = error;
        }

        /// <summary>
        /// JsonIgnore keeps this pass-through out of the message object's own JSON. The value
        /// travels only inside the serialized body bytes.
        /// </summary>
        [JsonIgnore]
        public List<Dashboard> Templates
        {
            get { return MessageBody.Templates; }
            set { MessageBody.Templates = value; }
        }

        /// <summary>
        /// Single access point to the typed body. Templates and GetMessageBodyAsBytes both go
        /// through it, so whichever runs first triggers the one-time parse.
        /// </summary>
        [JsonIgnore]
        private DashboardBuilderGetTemplatesResponseBody MessageBody
        {
            get
            {
                // Parsing only when the cache is null means edits made through the properties are
                // kept, rather than overwritten by a re-read of BodyString, until
                // GetMessageBodyAsBytes writes them out.
                if (this._body == null)
                {
                    string bodyString = this.BodyString;
                    // A null or empty body string yields a fresh body with default field values
                    // instead of sending an empty string to the JSON parser.
                    this._body = String.IsNullOrEmpty(bodyString)
                        ? new DashboardBuilderGetTemplatesResponseBody()
                        : JsonConvert.DeserializeObject<DashboardBuilderGetTemplatesResponseBody>(bodyString, MessageBase.DefaultConverters);
                }
                return this._body;
            }
        }

        /// <summary>
        /// Overrides the body encoder. Reading MessageBody here means a body that was never touched
        /// is still parsed and re-serialized rather than passed through. Newtonsoft ignores unknown
        /// members when deserializing, so JSON keys not declared on the body class are not written
        /// back out.
        /// </summary>
        protected override byte[] GetMessageBodyAsBytes()
        {
            return Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(MessageBody, MessageBase.DefaultConverters));
        }

        /// <summary>
        /// Used for invoking thread for converting body to Labview enumerables
        /// </summary>
        /// <param name="generic">generic message</param>
        public static void ToLv(GenericMessage generic)
        {
            // Expects the bytes in the default C# JSON shape: decodes them as UTF-8 and parses
            // them with MessageBase.DefaultConverters into the typed body.
            DashboardBuilderGetTemplatesResponseBody messageBodyAsCSharp = JsonConvert.DeserializeObject<DashboardBuilderGetTemplatesResponseBody>(Encoding.UTF8.GetString(generic.BodyBytes), MessageBase.DefaultConverters);
            // Re-serializes the same typed body with LabviewJsonConverter alone and replaces the
            // GenericMessage's BodyBytes in place; the method returns nothing and changes its
            // argument.
            generic.BodyBytes = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(messageBodyAsCSharp, LabviewJsonConverter.Instance));

        }

        /// <summary>
        /// Used for invoking thread for converting body to Csharp enumerables
        /// </summary>
        /// <param name="generic">generic message</param>
        public static void FromLv(GenericMessage generic)
        {
            // Reverse of ToLv: the incoming bytes are read with the LabVIEW converter, and the
            // result replaces BodyBytes after serializing with the default converters.
            DashboardBuilderGetTemplatesResponseBody messageBodyAsLV = JsonConvert.DeserializeObject<DashboardBuilderGetTemplatesResponseBody>(Encoding.UTF8.GetString(generic.BodyBytes), LabviewJsonConverter.Instance);
            generic.BodyBytes = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(messageBodyAsLV, MessageBase.DefaultConverters));
        }

        /// <summary>
        /// Used for getting a log friendly string build up of body contents.
        /// This string is for logging purposes and will not be parsed.
        /// </summary>
        /// <returns></returns>
        public string GetBodyLogString()
        {
            // Each field adds "Name=value | ", so the string always ends with a separator. A
            // List<T> formats through Object.ToString, which gives the type name rather than the
            // items, e.g. "Templates=System.Collections.Generic.List`1[...] | ". A null list
            // renders as "Templates= | ". Reading Templates also forces the body parse if it has
            // not happened yet.
            return
                string.Empty +
                string.Format(CultureInfo.InvariantCulture, "Templates={0} | ", this.Templates)
                ;
        }
    }
    /// <summary>
    /// JSON body of a bulk delete, with the keys "ids", "user" and "force".
    /// </summary>
    public class DashboardBuilderDeleteTemplatesRequestBody
    {
        /// <summary>
        /// The template ids to remove, carried as one JSON array so a single message can name
        /// several templates.
        /// </summary>
        [JsonProperty("ids")]
        public List<string> Ids { get; set; }

        [JsonProperty("user")]
        public string User { get; set; }

        /// <summary>
        /// A missing "force" key deserializes as false, since that is the bool default; an absent
        /// flag cannot be told apart from an explicit false.
        /// </summary>
        [JsonProperty("force")]
        public bool Force { get; set; }
    }
    /// <summary>
    /// Request to delete several templates by id in one message, routed to the DashboardBuilder
    /// target.
    /// </summary>
    [Message(Name = DashboardBuilderDeleteTemplatesRequest.Name)]
    public class DashboardBuilderDeleteTemplatesRequest : RequestMessage
    {
        /// <summary>
        /// Name of the message on the message bus
        /// </summary>
        public const string Name = "DashboardBuilderDeleteTemplatesRequest";

        /// <summary>
        /// Name of the module on the message bus that this message is intended for
        /// </summary>
        private const string RoutingParam = "DashboardBuilder";

        /// <summary>
        /// Parsed body shared by Ids, User and Force; null until the first of them is accessed.
        /// </summary>
        private DashboardBuilderDeleteTemplatesRequestBody _body;

        /// <summary>
        /// Constructor for received messages. The body bytes are kept by the base class and parsed
        /// only on first property access.
        /// </summary>
        [JsonConstructor]
        public DashboardBuilderDeleteTemplatesRequest(MessageHeader header, byte[] body) 
            : base(header, body)
        {
        }

        /// <summary>
        /// Constructor for outgoing requests. The first assignment below creates or parses the body
        /// through MessageBody, and the later two write into that same object.
        /// </summary>
        public DashboardBuilderDeleteTemplatesRequest(List<string> ids, string user, bool force)
            : base(Name, "application/json", RoutingParam)
        {
            Ids = ids;
            User = user;
            Force = force;
        }

        /// <summary>
        /// Returns the body's list itself, not a copy, so adding to or removing from the returned
        /// list changes what GetMessageBodyAsBytes will send.
        /// </summary>
        [JsonIgnore]
        public List<string> Ids
        {
            get { return MessageBody.Ids; }
            set { MessageBody.Ids = value; }
        }

        [JsonIgnore]
        public string User
        {
            get { return MessageBody.User; }
            set { MessageBody.User = value; }
        }

        [JsonIgnore]
        public bool Force
        {
            get { return MessageBody.Force; }
            set { MessageBody.Force = value; }
        }

        /// <summary>
        /// Same lazy scheme as the other messages: parse once from BodyString, or start empty when
        /// there is no body text.
        /// </summary>
        [JsonIgnore]
        private DashboardBuilderDeleteTemplatesRequestBody MessageBody
        {
            get
            {
                // Without this guard, each property read would reparse BodyString and lose values
                // set through the setters.
                if (this._body == null)
                {
                    string bodyString = this.BodyString;
                    this._body = String.IsNullOrEmpty(bodyString)
                        ? new DashboardBuilderDeleteTemplatesRequestBody()
                        : JsonConvert.DeserializeObject<DashboardBuilderDeleteTemplatesRequestBody>(bodyString, MessageBase.DefaultConverters);
                }
                return this._body;
            }
        }

        /// <summary>
        /// Produces the outgoing bytes from the current typed body, so values set after
        /// construction are included.
        /// </summary>
        protected override byte[] GetMessageBodyAsBytes()
        {
            return Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(MessageBody, MessageBase.DefaultConverters));
        }

        /// <summary>
        /// Used for invoking thread for converting body to Labview enumerables
        /// </summary>
        /// <param name="generic">generic message</param>
        public static void ToLv(GenericMessage generic)
        {
            // Parses the C# shape with the default converters; the list of ids comes through
            // unchanged in content.
            DashboardBuilderDeleteTemplatesRequestBody messageBodyAsCSharp = JsonConvert.DeserializeObject<DashboardBuilderDeleteTemplatesRequestBody>(Encoding.UTF8.GetString(generic.BodyBytes), MessageBase.DefaultConverters);
            generic.BodyBytes = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(messageBodyAsCSharp, LabviewJsonConverter.Instance));

        }

        /// <summary>
        /// Used for invoking thread for converting body to Csharp enumerables
        /// </summary>
        /// <param name="generic">generic message</param>
        public static void FromLv(GenericMessage generic)
        {
            // Parses the LabVIEW shape, then writes the default shape back into the same
            // GenericMessage.
            DashboardBuilderDeleteTemplatesRequestBody messageBodyAsLV = JsonConvert.DeserializeObject<DashboardBuilderDeleteTemplatesRequestBody>(Encoding.UTF8.GetString(generic.BodyBytes), LabviewJsonConverter.Instance);
            generic.BodyBytes = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(messageBodyAsLV, MessageBase.DefaultConverters));
        }

        /// <summary>
        /// Used for getting a log friendly string build up of body contents.
        /// This string is for logging purposes and will not be parsed.
        /// </summary>
        /// <returns></returns>
        public string GetBodyLogString()
        {
            // Example: Ids ["a","b"], User "u1" and Force true give
            // "Ids=System.Collections.Generic.List`1[System.String] | User=u1 | Force=True | ".
            // The list shows its type name, not the ids, and bools render as True or False.
            return
                string.Empty +
                string.Format(CultureInfo.InvariantCulture, "Ids={0} | ", this.Ids) +
                string.Format(CultureInfo.InvariantCulture, "User={0} | ", this.User) +
                string.Format(CultureInfo.InvariantCulture, "Force={0} | ", this.Force)
                ;
        }
    }
    /// <summary>
    /// Body type for the delete reply. It declares no properties, so a serialized instance is an
    /// empty JSON object.
    /// </summary>
    public class DashboardBuilderDeleteTemplatesResponseBody
    {
        public DashboardBuilderDeleteTemplatesResponseBody()
        {
            //Users of this message only care about Ok|Error and the header.
        }
    }
    /// <summary>
    /// Delete reply that keeps no typed body of its own; its content is the correlation id and, on
    /// failure, the Error.
    /// </summary>
    [Message(Name = DashboardBuilderDeleteTemplatesResponse.Name)]
    public class DashboardBuilderDeleteTemplatesResponse : ResponseMessage
    {
        /// <summary>
        /// Name of the message on the message bus
        /// </summary>
        public const string Name = "DashboardBuilderDeleteTemplatesResponse";

        /// <summary>
        /// Constructor for received replies; there is no body field to parse here.
        /// </summary>
        [JsonConstructor]
        public DashboardBuilderDeleteTemplatesResponse(MessageHeader header, byte[] body)
            : base(header, body)
        {
        }

        /// <summary>
        /// Success reply: only the correlation id is set, and no Error is assigned.
        /// </summary>
        public DashboardBuilderDeleteTemplatesResponse(NationalInstruments.Skyline.MessageBus.Interfaces.IRoutingSource routingSource)
            : base(Name, "application/json", routingSource.ReplyTo)
        {
            this.CorrelationId = routingSource.CorrelationId;
        }

        /// <summary>
        /// Failure reply: the same addressing as success, plus the Error supplied by the handler.
        /// </summary>
        public DashboardBuilderDeleteTemplatesResponse(NationalInstruments.Skyline.MessageBus.Interfaces.IRoutingSource routingSource, NationalInstruments.Skyline.MessageBus.Error error)
            : base(Name, "application/json", routingSource.ReplyTo)
        {
            this.CorrelationId = routingSource.CorrelationId;
            this.Error = error;
        }
    }
    /// <summary>
    /// JSON body for creating a template. The template content travels as one string under
    /// "contents", alongside "templateName", "owner" and "shared".
    /// </summary>
    public class DashboardBuilderCreateTemplateRequestBody
    {
        [JsonProperty("templateName")]
        public string TemplateName { get; set; }

        [JsonProperty("contents")]
        public string Contents { get; set; }

        [JsonProperty("owner")]
        public string Owner { get; set; }

        /// <summary>
        /// A missing "shared" key deserializes as false.
        /// </summary>
        [JsonProperty("shared")]
        public bool Shared { get; set; }
    }
    /// <summary>
    /// Request to store a new template from a name, a contents string, an owner and a shared flag.
    /// </summary>
    [Message(Name = DashboardBuilderCreateTemplateRequest.Name)]
    public class DashboardBuilderCreateTemplateRequest : RequestMessage
    {
        /// <summary>
        /// Name of the message on the message bus
        /// </summary>
        public const string Name = "DashboardBuilderCreateTemplateRequest";

        /// <summary>
        /// Name of the module on the message bus that this message is intended for
        /// </summary>
        private const string RoutingParam = "DashboardBuilder";

        /// <summary>
        /// Parsed body backing TemplateName, Contents, Owner and Shared.
        /// </summary>
        private DashboardBuilderCreateTemplateRequestBody _body;

        [JsonConstructor]
        public DashboardBuilderCreateTemplateRequest(MessageHeader header, byte[] body) 
            : base(header, body)
        {
        }

        /// <summary>
        /// Arguments are stored in body order; each assignment passes through the same lazily
        /// created body object.
        /// </summary>
        public DashboardBuilderCreateTemplateRequest(string templateName, string contents, string owner, bool shared)
            : base(Name, "application/json", RoutingParam)
        {
            TemplateName = templateName;
            Contents = contents;
            Owner = owner;
            Shared = shared;
        }

        /// <summary>
        /// Pass-through to the body; JsonIgnore keeps it out of the message's own JSON.
        /// </summary>
        [JsonIgnore]
        public string TemplateName
        {
            get { return MessageBody.TemplateName; }
            set { MessageBody.TemplateName = value; }
        }

        [JsonIgnore]
        public string Contents
        {
            get { return MessageBody.Contents; }
            set { MessageBody.Contents = value; }
        }

        [JsonIgnore]
        public string Owner
        {
            get { return MessageBody.Owner; }
            set { MessageBody.Owner = value; }
        }

        [JsonIgnore]
        public bool Shared
        {
            get { return MessageBody.Shared; }
            set { MessageBody.Shared = value; }
        }

        /// <summary>
        /// Example: a BodyString of {"templateName":"t","shared":true} parses to TemplateName "t"
        /// and Shared true, with Contents and Owner left null.
        /// </summary>
        [JsonIgnore]
        private DashboardBuilderCreateTemplateRequestBody MessageBody
        {
            get
            {
                // Checked once; later calls return the same object so setter changes persist.
                if (this._body == null)
                {
                    string bodyString = this.BodyString;
                    this._body = String.IsNullOrEmpty(bodyString)
                        ? new DashboardBuilderCreateTemplateRequestBody()
                        : JsonConvert.DeserializeObject<DashboardBuilderCreateTemplateRequestBody>(bodyString, MessageBase.DefaultConverters);
                }
                return this._body;
            }
        }

        /// <summary>
        /// Serializes whatever the body holds at call time, including values set after
        /// construction.
        /// </summary>
        protected override byte[] GetMessageBodyAsBytes()
        {
            return Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(MessageBody, MessageBase.DefaultConverters));
        }

        /// <summary>
        /// Used for invoking thread for converting body to Labview enumerables
        /// </summary>
        /// <param name="generic">generic message</param>
        public static void ToLv(GenericMessage generic)
        {
            // Converts from the default shape into the LabVIEW shape, replacing BodyBytes in
            // place.
            DashboardBuilderCreateTemplateRequestBody messageBodyAsCSharp = JsonConvert.DeserializeObject<DashboardBuilderCreateTemplateRequestBody>(Encoding.UTF8.GetString(generic.BodyBytes), MessageBase.DefaultConverters);
            generic.BodyBytes = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(messageBodyAsCSharp, LabviewJsonConverter.Instance));

        }

        /// <summary>
        /// Used for invoking thread for converting body to Csharp enumerables
        /// </summary>
        /// <param name="generic">generic message</param>
        public static void FromLv(GenericMessage generic)
        {
            // Converts from the LabVIEW shape back to the default shape, replacing BodyBytes in
            // place.
            DashboardBuilderCreateTemplateRequestBody messageBodyAsLV = JsonConvert.DeserializeObject<DashboardBuilderCreateTemplateRequestBody>(Encoding.UTF8.GetString(generic.BodyBytes), LabviewJsonConverter.Instance);
            generic.BodyBytes = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(messageBodyAsLV, MessageBase.DefaultConverters));
        }

        /// <summary>
        /// Used for getting a log friendly string build up of body contents.
        /// This string is for logging purposes and will not be parsed.
        /// </summary>
        /// <returns></returns>
        public string GetBodyLogString()
        {
            // The whole Contents string is embedded in the log line, so its length grows with the
            // template size. Null strings render as empty, e.g. "Owner= | ".
            return
                string.Empty +
                string.Format(CultureInfo.InvariantCulture, "TemplateName={0} | ", this.TemplateName) +
                string.Format(CultureInfo.InvariantCulture, "Contents={0} | ", this.Contents) +
                string.Format(CultureInfo.InvariantCulture, "Owner={0} | ", this.Owner) +
                string.Format(CultureInfo.InvariantCulture, "Shared={0} | ", this.Shared)
                ;
        }
    }
    /// <summary>
    /// Body of the create reply, holding the new template's id under "id".
    /// </summary>
    public class DashboardBuilderCreateTemplateResponseBody
    {
        /// <summary>
        /// Id is a string in C# and in JSON, but BsonId and BsonRepresentation(ObjectId) make the
        /// MongoDB driver map it to the document's _id and store it as an ObjectId. The string must
        /// be a valid ObjectId for that conversion to succeed.
        /// </summary>
        [JsonProperty("id")]
        [BsonId]
        [BsonRepresentation(BsonType.ObjectId)]
        public string Id { get; set; }
    }
    /// <summary>
    /// Reply to a create request, holding the new id or an Error.
    /// </summary>
    [Message(Name = DashboardBuilderCreateTemplateResponse.Name)]
    public class DashboardBuilderCreateTemplateResponse : ResponseMessage
    {
        /// <summary>
        /// Name of the message on the message bus
        /// </summary>
        public const string Name = "DashboardBuilderCreateTemplateResponse";
        /// <summary>
        /// Parsed body holding Id; null until first access.
        /// </summary>
        private DashboardBuilderCreateTemplateResponseBody _body;

        /// <summary>
        /// Constructor for received replies; Id is parsed from the body only when first read.
        /// </summary>
        [JsonConstructor]
        public DashboardBuilderCreateTemplateResponse(MessageHeader header, byte[] body)
            :base(header, body)
        {

        }

        /// <summary>
        /// Success reply: copies the correlation id and stores the new id through the lazily
        /// created body.
        /// </summary>
        public DashboardBuilderCreateTemplateResponse(NationalInstruments.Skyline.MessageBus.Interfaces.IRoutingSource routingSource, string id)
            : base(Name, "application/json", routingSource.ReplyTo)
        {
            this.CorrelationId = routingSource.CorrelationId;
            this.Id = id;
        }

        /// <summary>
        /// Failure reply: Id is not assigned, only Error.
        /// </summary>
        public DashboardBuilderCreateTemplateResponse(NationalInstruments.Skyline.MessageBus.Interfaces.IRoutingSource routingSource, NationalInstruments.Skyline.MessageBus.Error error)
            : base(Name, "application/json", routingSource.ReplyTo)
        {
            this.CorrelationId = routingSource.CorrelationId;
            this.Error = error;
        }

        /// <summary>
        /// Pass-through to the body's Id, which keeps the ObjectId mapping only when the body
        /// itself is written as BSON.
        /// </summary>
        [JsonIgnore]
        public string Id
        {
            get { return MessageBody.Id; }
            set { MessageBody.Id = value; }
        }

        /// <summary>
        /// Lazy parse; an empty body gives an Id of null.
        /// </summary>
        [JsonIgnore]
        private DashboardBuilderCreateTemplateResponseBody MessageBody
        {
            get
            {
                if (this._body == null)
                {
                    string bodyString = this.BodyString;
                    this._body = String.IsNullOrEmpty(bodyString)
                        ? new DashboardBuilderCreateTemplateResponseBody()
                        : JsonConvert.DeserializeObject<DashboardBuilderCreateTemplateResponseBody>(bodyString, MessageBase.DefaultConverters);
                }
                return this._body;
            }
        }

        /// <summary>
        /// Writes the current Id into UTF-8 JSON under "id".
        /// </summary>
        protected override byte[] GetMessageBodyAsBytes()
        {
            return Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(MessageBody, MessageBase.DefaultConverters));
        }

        /// <summary>
        /// Used for invoking thread for converting body to Labview enumerables
        /// </summary>
        /// <param name="generic">generic message</param>
        public static void ToLv(GenericMessage generic)
        {
            // Default shape in, LabVIEW shape out; this body has a single string field.
            DashboardBuilderCreateTemplateResponseBody messageBodyAsCSharp = JsonConvert.DeserializeObject<DashboardBuilderCreateTemplateResponseBody>(Encoding.UTF8.GetString(generic.BodyBytes), MessageBase.DefaultConverters);
            generic.BodyBytes = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(messageBodyAsCSharp, LabviewJsonConverter.Instance));

        }

        /// <summary>
        /// Used for invoking thread for converting body to Csharp enumerables
        /// </summary>
        /// <param name="generic">generic message</param>
        public static void FromLv(GenericMessage generic)
        {
            // LabVIEW shape in, default shape out, written back into the same GenericMessage.
            DashboardBuilderCreateTemplateResponseBody messageBodyAsLV = JsonConvert.DeserializeObject<DashboardBuilderCreateTemplateResponseBody>(Encoding.UTF8.GetString(generic.BodyBytes), LabviewJsonConverter.Instance);
            generic.BodyBytes = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(messageBodyAsLV, MessageBase.DefaultConverters));
        }

        /// <summary>
        /// Used for getting a log friendly string build up of body contents.
        /// This string is for logging purposes and will not be parsed.
        /// </summary>
        /// <returns></returns>
        public string GetBodyLogString()
        {
            // Example: Id "abc" gives "Id=abc | "; a null Id gives "Id= | ".
            return
                string.Empty +
                string.Format(CultureInfo.InvariantCulture, "Id={0} | ", this.Id)
                ;
        }
    }
    /// <summary>
    /// JSON body for an edit. It targets one template by Id, with User and Force, and carries both
    /// a nested Changes object and flat TemplateName, Shared and Contents fields.
    /// </summary>
    public class DashboardBuilderEditTemplateRequestBody
    {
        /// <summary>
        /// Mapped to the BSON _id and stored as an ObjectId, as in the create reply; it must be a
        /// valid ObjectId string.
        /// </summary>
        [JsonProperty("id")]
        [BsonId]
        [BsonRepresentation(BsonType.ObjectId)]
        public string Id { get; set; }

        [JsonProperty("user")]
        public string User { get; set; }

        /// <summary>
        /// A missing "force" key deserializes as false.
        /// </summary>
        [JsonProperty("force")]
        public bool Force { get; set; }

        /// <summary>
        /// Nested object under "changes"; its JSON shape comes from DashboardProperties.
        /// </summary>
        [JsonProperty("changes")]
        public DashboardProperties Changes { get; set; }

        [JsonProperty("templateName")]
        public string TemplateName { get; set; }

        /// <summary>
        /// A plain bool, so a missing "shared" key deserializes as false, the same as an explicit
        /// false.
        /// </summary>
        [JsonProperty("shared")]
        public bool Shared { get; set; }

        [JsonProperty("contents")]
        public string Contents { get; set; }
    }
    /// <summary>
    /// Request to edit one template, routed to the DashboardBuilder target.
    /// </summary>
    [Message(Name = DashboardBuilderEditTemplateRequest.Name)]
    public class DashboardBuilderEditTemplateRequest : RequestMessage
    {
        /// <summary>
        /// Name of the message on the message bus
        /// </summary>
        public const string Name = "DashboardBuilderEditTemplateRequest";

        /// <summary>
        /// Name of the module on the message bus that this message is intended for
        /// </summary>
        private const string RoutingParam = "DashboardBuilder";

        /// <summary>
        /// Parsed body shared by all seven edit properties.
        /// </summary>
        private DashboardBuilderEditTemplateRequestBody _body;

        [JsonConstructor]
        public DashboardBuilderEditTemplateRequest(MessageHeader header, byte[] body) 
            : base(header, body)
        {
        }

        /// <summary>
        /// Sets all seven fields in body order. The first assignment creates or parses the body,
        /// and the rest write into that same object.
        /// </summary>
        public DashboardBuilderEditTemplateRequest(string id, string user, bool force, DashboardProperties changes, string templateName, bool shared, string contents)
            : base(Name, "application/json", RoutingParam)
        {
            Id = id;
            User = user;
            Force = force;
            Changes = changes;
            TemplateName = templateName;
            Shared = shared;
            Contents = contents;
        }

        [JsonIgnore]
        public string Id
        {
            get { return MessageBody.Id; }
            set { MessageBody.Id = value; }
        }

        [JsonIgnore]
        public string User
        {
            get { return MessageBody.User; }
            set { MessageBody.User = value; }
        }

        [JsonIgnore]
        public bool Force
        {
            get { return MessageBody.Force; }
            set { MessageBody.Force = value; }
        }

        /// <summary>
        /// Returns the body's DashboardProperties reference directly, so changes to that object
        /// alter the request that will be sent.
        /// </summary>
        [JsonIgnore]
        public DashboardProperties Changes
        {
            get { return MessageBody.Changes; }
            set { MessageBody.Changes = value; }
        }

        [JsonIgnore]
        public string TemplateName
        {
            get { return MessageBody.TemplateName; }
            set { MessageBody.TemplateName = value; }
        }

        [JsonIgnore]
        public bool Shared
        {
            get { return MessageBody.Shared; }
            set { MessageBody.Shared = value; }
        }

        [JsonIgnore]
        public string Contents
        {
            get { return MessageBody.Contents; }
            set { MessageBody.Contents = value; }
        }

        /// <summary>
        /// Same parse-once scheme; an empty body gives null strings, null Changes and false flags.
        /// </summary>
        [JsonIgnore]
        private DashboardBuilderEditTemplateRequestBody MessageBody
        {
            get
            {
                // Parsing only when null keeps setter changes from being replaced by a reparse of
                // BodyString.
                if (this._body == null)
                {
                    string bodyString = this.BodyString;
                    this._body = String.IsNullOrEmpty(bodyString)
                        ? new DashboardBuilderEditTemplateRequestBody()
                        : JsonConvert.DeserializeObject<DashboardBuilderEditTemplateRequestBody>(bodyString, MessageBase.DefaultConverters);
                }
                return this._body;
            }
        }

        /// <summary>
        /// Serializes the current body, including the nested Changes object, to UTF-8 JSON.
        /// </summary>
        protected override byte[] GetMessageBodyAsBytes()
        {
            return Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(MessageBody, MessageBase.DefaultConverters));
        }

        /// <summary>
        /// Used for invoking thread for converting body to Labview enumerables
        /// </summary>
        /// <param name="generic">generic message</param>
        public static void ToLv(GenericMessage generic)
        {
            // Reads the default shape, including the nested Changes, and rewrites BodyBytes in the
            // LabVIEW shape.
            DashboardBuilderEditTemplateRequestBody messageBodyAsCSharp = JsonConvert.DeserializeObject<DashboardBuilderEditTemplateRequestBody>(Encoding.UTF8.GetString(generic.BodyBytes), MessageBase.DefaultConverters);
            generic.BodyBytes = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(messageBodyAsCSharp, LabviewJsonConverter.Instance));

        }

        /// <summary>
        /// Used for invoking thread for converting body to Csharp enumerables
        /// </summary>
        /// <param name="generic">generic message</param>
        public static void FromLv(GenericMessage generic)
        {
            // Reads the LabVIEW shape and rewrites BodyBytes in the default shape.
            DashboardBuilderEditTemplateRequestBody messageBodyAsLV = JsonConvert.DeserializeObject<DashboardBuilderEditTemplateRequestBody>(Encoding.UTF8.GetString(generic.BodyBytes), LabviewJsonConverter.Instance);
            generic.BodyBytes = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(messageBodyAsLV, MessageBase.DefaultConverters));
        }

        /// <summary>
        /// Used for getting a log friendly string build up of body contents.
        /// This string is for logging purposes and will not be parsed.
        /// </summary>
        /// <returns></returns>
        public string GetBodyLogString()
        {
            // Changes is formatted through its own ToString, and Contents is embedded in full;
            // every field ends with " | ".
            return
                string.Empty +
                string.Format(CultureInfo.InvariantCulture, "Id={0} | ", this.Id) +
                string.Format(CultureInfo.InvariantCulture, "User={0} | ", this.User) +
                string.Format(CultureInfo.InvariantCulture, "Force={0} | ", this.Force) +
                string.Format(CultureInfo.InvariantCulture, "Changes={0} | ", this.Changes) +
                string.Format(CultureInfo.InvariantCulture, "TemplateName={0} | ", this.TemplateName) +
                string.Format(CultureInfo.InvariantCulture, "Shared={0} | ", this.Shared) +
                string.Format(CultureInfo.InvariantCulture, "Contents={0} | ", this.Contents)
                ;
        }
    }
    /// <summary>
    /// Body type for the edit reply. It has no properties, so it serializes as an empty JSON
    /// object.
    /// </summary>
    public class DashboardBuilderEditTemplateResponseBody
    {
        public DashboardBuilderEditTemplateResponseBody()
        {
            //Users of this message only care about Ok|Error and the header.
        }
    }
    /// <summary>
    /// Edit reply that keeps no typed body; the correlation id and an optional Error are its whole
    /// content.
    /// </summary>
    [Message(Name = DashboardBuilderEditTemplateResponse.Name)]
    public class DashboardBuilderEditTemplateResponse : ResponseMessage
    {
        /// <summary>
        /// Name of the message on the message bus
        /// </summary>
        public const string Name = "DashboardBuilderEditTemplateResponse";

        /// <summary>
        /// Constructor for received edit replies; there is nothing here to parse.
        /// </summary>
        [JsonConstructor]
        public DashboardBuilderEditTemplateResponse(MessageHeader header, byte[] body)
            : base(header, body)
        {
        }

        /// <summary>
        /// Success reply: only the correlation id is copied.
        /// </summary>
        public DashboardBuilderEditTemplateResponse(NationalInstruments.Skyline.MessageBus.Interfaces.IRoutingSource routingSource)
            : base(Name, "application/json", routingSource.ReplyTo)
        {
            this.CorrelationId = routingSource.CorrelationId;
        }

        /// <summary>
        /// Failure reply: adds the Error to the same addressing.
        /// </summary>
        public DashboardBuilderEditTemplateResponse(NationalInstruments.Skyline.MessageBus.Interfaces.IRoutingSource routingSource, NationalInstruments.Skyline.MessageBus.Error error)
            : base(Name, "application/json", routingSource.ReplyTo)
        {
            this.CorrelationId = routingSource.CorrelationId;
            this.Error = error;
        }
    }
    /// <summary>
    /// JSON body of a name search, holding a single "templateName" key.
    /// </summary>
    public class DashboardBuilderGetTemplatesByNameRequestBody
    {
        [JsonProperty("templateName")]
        public string TemplateName { get; set; }
    }
    /// <summary>
    /// Request for templates matching one name, routed to the DashboardBuilder target.
    /// </summary>
    [Message(Name = DashboardBuilderGetTemplatesByNameRequest.Name)]
    public class DashboardBuilderGetTemplatesByNameRequest : RequestMessage
    {
        /// <summary>
        /// Name of the message on the message bus
        /// </summary>
        public const string Name = "DashboardBuilderGetTemplatesByNameRequest";

        /// <summary>
        /// Name of the module on the message bus that this message is intended for
        /// </summary>
        private const string RoutingParam = "DashboardBuilder";

        /// <summary>
        /// Parsed body holding TemplateName; null until first access.
        /// </summary>
        private DashboardBuilderGetTemplatesByNameRequestBody _body;

        [JsonConstructor]
        public DashboardBuilderGetTemplatesByNameRequest(MessageHeader header, byte[] body) 
            : base(header, body)
        {
        }

        /// <summary>
        /// The assignment creates or parses the body through MessageBody before storing the name.
        /// </summary>
        public DashboardBuilderGetTemplatesByNameRequest(string templateName)
            : base(Name, "application/json", RoutingParam)
        {
            TemplateName = templateName;
        }

        [JsonIgnore]
        public string TemplateName
        {
            get { return MessageBody.TemplateName; }
            set { MessageBody.TemplateName = value; }
        }

        /// <summary>
        /// An empty body string gives a body with a null TemplateName.
        /// </summary>
        [JsonIgnore]
        private DashboardBuilderGetTemplatesByNameRequestBody MessageBody
        {
            get
            {
                if (this._body == null)
                {
                    string bodyString = this.BodyString;
                    this._body = String.IsNullOrEmpty(bodyString)
                        ? new DashboardBuilderGetTemplatesByNameRequestBody()
                        : JsonConvert.DeserializeObject<DashboardBuilderGetTemplatesByNameRequestBody>(bodyString, MessageBase.DefaultConverters);
                }
                return this._body;
            }
        }

        /// <summary>
        /// Writes the name as UTF-8 JSON under "templateName".
        /// </summary>
        protected override byte[] GetMessageBodyAsBytes()
        {
            return Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(MessageBody, MessageBase.DefaultConverters));
        }

        /// <summary>
        /// Used for invoking thread for converting body to Labview enumerables
        /// </summary>
        /// <param name="generic">generic message</param>
        public static void ToLv(GenericMessage generic)
        {
            // Default shape in, LabVIEW shape out, replacing BodyBytes in place.
            DashboardBuilderGetTemplatesByNameRequestBody messageBodyAsCSharp = JsonConvert.DeserializeObject<DashboardBuilderGetTemplatesByNameRequestBody>(Encoding.UTF8.GetString(generic.BodyBytes), MessageBase.DefaultConverters);
            generic.BodyBytes = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(messageBodyAsCSharp, LabviewJsonConverter.Instance));

        }

        /// <summary>
        /// Used for invoking thread for converting body to Csharp enumerables
        /// </summary>
        /// <param name="generic">generic message</param>
        public static void FromLv(GenericMessage generic)
        {
            // LabVIEW shape in, default shape out, replacing BodyBytes in place.
            DashboardBuilderGetTemplatesByNameRequestBody messageBodyAsLV = JsonConvert.DeserializeObject<DashboardBuilderGetTemplatesByNameRequestBody>(Encoding.UTF8.GetString(generic.BodyBytes), LabviewJsonConverter.Instance);
            generic.BodyBytes = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(messageBodyAsLV, MessageBase.DefaultConverters));
        }

        /// <summary>
        /// Used for getting a log friendly string build up of body contents.
        /// This string is for logging purposes and will not be parsed.
        /// </summary>
        /// <returns></returns>
        public string GetBodyLogString()
        {
            // Example: TemplateName "t" gives "TemplateName=t | ".
            return
                string.Empty +
                string.Format(CultureInfo.InvariantCulture, "TemplateName={0} | ", this.TemplateName)
                ;
        }
    }
    /// <summary>
    /// Body holding the templates that match a name under "templates", using the same List of
    /// Dashboard type as the full listing reply.
    /// </summary>
    public class DashboardBuilderGetTemplatesByNameResponseBody
    {
        [JsonProperty("templates")]
        public List<Dashboard> Templates { get; set; }
    }
}
