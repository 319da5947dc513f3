/*
 * Maps a dashboard record stored in MongoDB to the message-layer Dashboard object. The BsonElement
 * attributes bind each property to its snake_case document field.
 */
using MongoDB.Bson;
using MongoDB.Bson.Serialization.Attributes;

namespace NationalInstruments.Skyline.DashboardBuilder.Mongo
{
    internal class DashboardModel
    {
        /// <summary>
        /// The string Id is stored as a BSON ObjectId, so it must be a valid ObjectId string to
        /// serialize.
        /// </summary>
        [BsonId]
        [BsonRepresentation(BsonType.ObjectId)]
        public string Id { get; set; }

        [BsonElement("name")]
        public string Name { get; set; }

        [BsonElement("created")]
        public System.DateTime CreatedTimestamp { get; set; }

        [BsonElement("last_updated")]
        public System.DateTime LastUpdatedTimestamp { get; set; }

        [BsonElement("owner")]
        public string Owner { get; set; }

        [BsonElement("shared")]
        public bool Shared { get; set; }

        [BsonElement("embed_location")]
        public string EmbedLocation { get; set; }

        [BsonElement("contents")]
        public string Contents { get; set; }

        /// <summary>
        /// Virtual so that a derived model can keep this field copy and change only the reported
        /// type.
        /// </summary>
        public virtual DashboardBuilderMessages.Dashboard ToAmqpObject(bool includeContents)
        {
            var dashboardObject = new DashboardBuilderMessages.Dashboard
            {
                Id = Id,
                DashboardName = Name,
                Created = CreatedTimestamp,
                LastUpdated = LastUpdatedTimestamp,
                Owner = Owner,
                Shared = Shared,
                EmbedLocation = EmbedLocation,
                DashboardType = DashboardBuilderMessages.DashboardType.Dashboard
            };

            // When false, Contents is left at the Dashboard default, so listings can omit the
            // stored contents.
            if (includeContents)
            {
                dashboardObject.Contents = Contents;
            }

            return dashboardObject;
        }
    }
}
