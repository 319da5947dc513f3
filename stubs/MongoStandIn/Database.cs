// Stand-in for a MongoDB server: the databases and collections, kept in memory, and the data
// commands that DashboardBuilder's calls send (insert, find, count, update, delete), with the
// query operators that its filters render to.
using System.Collections.Generic;
using System.Linq;
using MongoDB.Bson;

namespace MongoStandIn
{
    internal sealed class Database
    {
        private readonly Dictionary<string, List<BsonDocument>> _collections = new Dictionary<string, List<BsonDocument>>();
        private readonly object _lock = new object();

        public BsonDocument Run(string name, BsonDocument command, string database)
        {
            if (!new[] { "insert", "find", "count", "update", "delete" }.Contains(name))
            {
                throw new CommandException(59, "CommandNotFound", $"no such command: '{name}'");
            }
            lock (_lock)
            {
                var collection = Collection(database, command[0]);
                switch (name)
                {
                    case "insert": return Insert(collection, command["documents"].AsBsonArray);
                    // Only the filter, skip and limit are applied; sort and projection are
                    // ignored. Every match comes back in firstBatch with cursor id 0, whereas a
                    // real server splits large results into batches and leaves a cursor open for
                    // getMore.
                    case "find": return Find(collection, command, database);
                    case "count": return Reply(Matching(collection, command.GetValue("query", new BsonDocument()).AsBsonDocument, command).Count());
                    case "update": return Update(collection, command["updates"].AsBsonArray);
                    default: return Delete(collection, command["deletes"].AsBsonArray);
                }
            }
        }

        private List<BsonDocument> Collection(string database, BsonValue name)
        {
            string key = database + "." + name.ToString();
            if (!_collections.TryGetValue(key, out var collection))
            {
                _collections[key] = collection = new List<BsonDocument>();
            }
            return collection;
        }

        private static BsonDocument Insert(List<BsonDocument> collection, BsonArray documents)
        {
            int inserted = 0;
            var writeErrors = new BsonArray();
            // The ordered option is not read, so inserts always stop at the first duplicate. A
            // real server given ordered false goes on past it.
            foreach (var document in documents.Select(d => d.AsBsonDocument))
            {
                if (!document.Contains("_id"))
                {
                    document.InsertAt(0, new BsonElement("_id", ObjectId.GenerateNewId()));
                }
                if (collection.Any(d => d["_id"].Equals(document["_id"])))
                {
                    writeErrors.Add(new BsonDocument { { "index", inserted }, { "code", 11000 }, { "errmsg", $"E11000 duplicate key error: _id {document["_id"]}" } });
                    break; // ordered inserts stop at the first error
                }
                collection.Add(document);
                inserted++;
            }
            var reply = Reply(inserted);
            if (writeErrors.Count > 0)
            {
                reply.InsertAt(1, new BsonElement("writeErrors", writeErrors));
            }
            return reply;
        }

        private static BsonDocument Find(List<BsonDocument> collection, BsonDocument command, string database)
        {
            var batch = new BsonArray(Matching(collection, command.GetValue("filter", new BsonDocument()).AsBsonDocument, command));
            var cursor = new BsonDocument { { "firstBatch", batch }, { "id", 0L }, { "ns", database + "." + command[0] } };
            return new BsonDocument { { "cursor", cursor }, { "ok", 1.0 } };
        }

        /// <summary>
        /// Each update replaces the first matching document (all with multi), keeping its _id.
        /// </summary>
        private static BsonDocument Update(List<BsonDocument> collection, BsonArray updates)
        {
            int matched = 0, modified = 0;
            foreach (var update in updates.Select(u => u.AsBsonDocument))
            {
                var replacement = update["u"].AsBsonDocument;
                if (replacement.Names.Any(n => n.StartsWith("$")))
                {
                    throw new CommandException(9, "FailedToParse", "this stand-in takes replacement documents only");
                }
                var targets = collection.Where(d => Filter.Matches(d, update["q"].AsBsonDocument)).ToList();
                // Upsert is not read, so an update that matches nothing inserts nothing, unlike a
                // real server with upsert true. An _id in the replacement is dropped here, where a
                // real server refuses one that changes the stored _id.
                foreach (var target in update.GetValue("multi", false).ToBoolean() ? targets : targets.Take(1))
                {
                    var document = new BsonDocument("_id", target["_id"]).AddRange(replacement.Where(e => e.Name != "_id"));
                    matched++;
                    if (!document.Equals(target))
                    {
                        collection[collection.IndexOf(target)] = document;
                        modified++;
                    }
                }
            }
            var reply = Reply(matched);
            reply.InsertAt(1, new BsonElement("nModified", modified));
            return reply;
        }

        /// <summary>
        /// Each delete removes every match, or the first with limit 1.
        /// </summary>
        private static BsonDocument Delete(List<BsonDocument> collection, BsonArray deletes)
        {
            int deleted = 0;
            foreach (var delete in deletes.Select(d => d.AsBsonDocument))
            {
                var targets = collection.Where(d => Filter.Matches(d, delete["q"].AsBsonDocument)).ToList();
                foreach (var target in delete.GetValue("limit", 0).ToInt32() == 1 ? targets.Take(1) : targets)
                {
                    collection.Remove(target);
                    deleted++;
                }
            }
            return Reply(deleted);
        }

        private static IEnumerable<BsonDocument> Matching(List<BsonDocument> collection, BsonDocument filter, BsonDocument command)
        {
            var matches = collection.Where(d => Filter.Matches(d, filter)).Skip(command.GetValue("skip", 0).ToInt32());
            int limit = System.Math.Abs(command.GetValue("limit", 0).ToInt32());
            return limit > 0 ? matches.Take(limit) : matches;
        }

        private static BsonDocument Reply(int n)
        {
            return new BsonDocument { { "n", n }, { "ok", 1.0 } };
        }
    }

    /// <summary>
    /// Query evaluation: field equality, $eq, $ne, $in, $nin, $and and $or. A missing field
    /// compares as null. Any other operator is refused.
    /// </summary>
    internal static class Filter
    {
        public static bool Matches(BsonDocument document, BsonDocument filter)
        {
            return filter.All(element => Matches(document, element));
        }

        private static bool Matches(BsonDocument document, BsonElement element)
        {
            switch (element.Name)
            {
                case "$and": return element.Value.AsBsonArray.All(f => Matches(document, f.AsBsonDocument));
                case "$or": return element.Value.AsBsonArray.Any(f => Matches(document, f.AsBsonDocument));
            }
            if (element.Name.StartsWith("$"))
            {
                throw Unsupported(element.Name);
            }
            // The field name is looked up as written, so a dotted path does not reach into
            // embedded documents, and an array field equals a value only as a whole. A real server
            // does both, matching an array when any element matches.
            var value = document.GetValue(element.Name, BsonNull.Value);
            if (element.Value is BsonDocument operators && operators.ElementCount > 0 && operators.GetElement(0).Name.StartsWith("$"))
            {
                return operators.All(o => Compare(value, o));
            }
            return value.Equals(element.Value);
        }

        private static bool Compare(BsonValue value, BsonElement condition)
        {
            switch (condition.Name)
            {
                case "$eq": return value.Equals(condition.Value);
                case "$ne": return !value.Equals(condition.Value);
                case "$in": return condition.Value.AsBsonArray.Contains(value);
                case "$nin": return !condition.Value.AsBsonArray.Contains(value);
                default: throw Unsupported(condition.Name);
            }
        }

        private static CommandException Unsupported(string name)
        {
            return new CommandException(2, "BadValue", $"unknown operator: {name}");
        }
    }
}
