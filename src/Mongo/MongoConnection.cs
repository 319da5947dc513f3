/*
 * Stores dashboards and templates in two MongoDB collections through one set of generic helpers.
 * Each public dashboard or template method picks a collection and forwards to InsertItem,
 * GetItems, EditItem or DeleteItems. The constructor builds the client, the database and both
 * collection handles once, and every later call shares them. Handled failures come back as Error
 * values: input checks return their own codes, FormatException from a malformed id maps to
 * NotFound, and Mongo or timeout exceptions map to a database error. A null Error means success,
 * and out results are filled only in that case.
 */
namespace NationalInstruments.Skyline.DashboardBuilder.Mongo
{
    using MongoDB.Bson;
    using MongoDB.Driver;
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Linq;
    using global::System.Net;
    using DashboardBuilderMessages = global::NationalInstruments.Skyline.DashboardBuilder.DashboardBuilderMessages;
    using Error = global::NationalInstruments.Skyline.MessageBus.Error;
    using ErrorCodes = global::NationalInstruments.Skyline.DashboardBuilder.Errors.ErrorCodes;
    using ITraceLogger = global::NationalInstruments.Skyline.MessageBus.Interfaces.ITraceLogger;

    internal partial class MongoConnection
    {
        /// <summary>
        /// Names of the two collections. The dashboard and template methods differ only in which of
        /// these handles they pass to the shared helpers.
        /// </summary>
        internal const string DashboardCollectionName = "dashboards";
        internal const string TemplateCollectionName = "templates";
        internal const string DefaultMongoUser = "nidashboardbuilder";
        internal const string DefaultMongoPassword = "<mongo-password>";
        internal const string DefaultMongoDatabase = "nidashboardbuilder";
        /// <summary>
        /// Characters that InsertItem and EditItem reject in a name. For example, "a/b" fails with
        /// InvalidName, and the error carries the rejected name.
        /// </summary>
        private readonly char[] _invalidNameCharacters = new[] { '\\', '/', ':', '*', '?', '"', '<', '>', '|' };
        private readonly IMongoDatabase _database;
        private readonly IMongoCollection<DashboardModel> _dashboardCollection;
        private readonly IMongoCollection<TemplateModel> _templateCollection;
        /// <summary>
        /// The account that TestConnection looks up with the usersInfo command.
        /// </summary>
        private readonly string _user;
        private readonly ITraceLogger _traceLogger;

        /// <summary>
        /// Building the client and the collection handles does not run a command. Bad credentials
        /// or an unreachable host therefore show up only when TestConnection or a later operation
        /// contacts the server.
        /// </summary>
        public MongoConnection(ITraceLogger traceLogger, string user, string password, string host, string port, string database)
        {
            _traceLogger = traceLogger;
            _user = user;
            var client = new MongoClient(GenerateMongoConnectionString(user, password, host, port, database));
            _database = client.GetDatabase(database);
            _dashboardCollection = _database.GetCollection<DashboardModel>(DashboardCollectionName);
            _templateCollection = _database.GetCollection<TemplateModel>(TemplateCollectionName);
        }

        /// <summary>
        /// Test the connection.
        /// </summary>
        public Error TestConnection()
        {
            try
            {
                // The usersInfo command needs an authenticated round trip to the server. A timeout
                // here is reported as a configuration problem rather than a database error.
                _database.RunCommand<BsonDocument>(new BsonDocument("usersInfo", _user));
                _dashboardCollection.Find(new BsonDocument());
                return null;
            }
            catch (TimeoutException exception)
            {
                _traceLogger.Error("Unable to authenticate connection to Mongo database. Please check DashboardBuilder.json in the Config directory: {0}.", exception.Message);
                return new Error(ErrorCodes.DashboardBuilderInvalidConfiguration);
            }
        }

        /// <summary>
        /// Create dashboard in Mongo.  
        /// </summary>
        public Error CreateDashboard(string name, string owner, string contents, bool shared, string embedLocation, out string id)
        {
            return InsertItem(_dashboardCollection, name, owner, contents, shared, embedLocation, out id);
        }

        /// <summary>
        /// Retrieve dashboards from Mongo.
        /// </summary>
        public Error GetDashboards(List<string> ids, string user, DashboardBuilderMessages.UserFilters userFilters, string embedLocation, bool includeContents, out List<DashboardBuilderMessages.Dashboard> dashboards)
        {
            // Stays null whenever GetItems returns an error, so callers must check the Error
            // before using the list.
            dashboards = null;
            List<DashboardModel> models;
            var error = GetItems(_dashboardCollection, ids, user, userFilters, embedLocation, out models);
            if (error == null)
            {
                // The includeContents flag is passed to each model's conversion, which builds the
                // result objects.
                dashboards = models.Select(x => x.ToAmqpObject(includeContents)).ToList();
            }
            return error;
        }

        /// <summary>
        /// Edit dashboard in Mongo.
        /// </summary>
        public Error EditDashboard(string id, string user, bool force, DashboardBuilderMessages.DashboardProperties changes, string name, bool shared, string contents)
        {
            return EditItem(_dashboardCollection, id, user, force, changes, name, shared, contents);
        }

        /// <summary>
        /// Delete dashboards from Mongo.  
        /// </summary>
        public Error DeleteDashboards(List<string> ids, string user, bool force)
        {
            return DeleteItems(_dashboardCollection, ids, user, force);
        }

        /// <summary>
        /// Create template in Mongo.  
        /// </summary>
        public Error CreateTemplate(string name, string owner, string contents, bool shared, string embedLocation, out string id)
        {
            return InsertItem(_templateCollection, name, owner, contents, shared, embedLocation, out id);
        }

        /// <summary>
        /// Retrieve templates from Mongo.
        /// </summary>
        public Error GetTemplates(List<string> ids, string user, DashboardBuilderMessages.UserFilters userFilters, string embedLocation, bool includeContents, out List<DashboardBuilderMessages.Dashboard> templates)
        {
            templates = null;
            List<TemplateModel> models;
            var error = GetItems(_templateCollection, ids, user, userFilters, embedLocation, out models);
            if (error == null)
            {
                // Templates convert to the same Dashboard message type as dashboards, so callers
                // handle both kinds with one type.
                templates = models.Select(x => x.ToAmqpObject(includeContents)).ToList();
            }
            return error;
        }

        /// <summary>
        /// Edit template in Mongo.  
        /// </summary>
        public Error EditTemplate(string id, string user, bool force, DashboardBuilderMessages.DashboardProperties changes, string name, bool shared, string contents)
        {
            return EditItem(_templateCollection, id, user, force, changes, name, shared, contents);
        }

        /// <summary>
        /// Delete templates from Mongo.  
        /// </summary>
        public Error DeleteTemplates(List<string> ids, string user, bool force)
        {
            return DeleteItems(_templateCollection, ids, user, force);
        }

        /// <summary>
        /// Get templates by name from Mongo.
        /// </summary>
        public Error GetTemplatesByName(string templateName, out List<DashboardBuilderMessages.Dashboard> templates)
        {
            templates = null;

            if (string.IsNullOrWhiteSpace(templateName))
            {
                return new Error(ErrorCodes.DashboardBuilderEmptyName);
            }

            // Matches the name exactly, so several templates can come back when they share a name.
            var filter = Builders<TemplateModel>.Filter.Eq(x => x.Name, templateName);
            try
            {
                var result = _templateCollection.Find(filter).ToList();
                // Passes false, so these results are converted the same way GetTemplates converts
                // them when includeContents is false.
                templates = result.Select(x => x.ToAmqpObject(false)).ToList();
                return null;
            }
            catch (Exception exception) when (exception is MongoException || exception is TimeoutException)
            {
                return new Error(ErrorCodes.DashboardBuilderDatabaseError);
            }
        }

        /// <summary>
        /// Insert a dashboard or template into the collection.
        /// </summary>
        private Error InsertItem<T>(IMongoCollection<T> collection, string name, string owner, string contents, bool shared, string embedLocation, out string id) where T : DashboardModel, new()
        {
            id = null;
            // Checks run in this order: a blank name gives EmptyName before the character check
            // runs, and the owner check comes last.
            if (string.IsNullOrWhiteSpace(name))
            {
                return new Error(ErrorCodes.DashboardBuilderEmptyName);
            }
            if (name.Any(x => _invalidNameCharacters.Contains(x)))
            {
                return new Error(ErrorCodes.DashboardBuilderInvalidName, name);
            }
            // An item needs an owner or an embed location. Embedded items may be stored without an
            // owner, but an item with neither is refused.
            if (string.IsNullOrWhiteSpace(owner) && string.IsNullOrWhiteSpace(embedLocation))
            {
                return new Error(ErrorCodes.DashboardBuilderInvalidUser);
            }
            // One timestamp is used for both fields, so a new item's created and last-updated
            // times are equal.
            var timestamp = DateTime.UtcNow;
            // The id is generated here as an ObjectId string, so it is known before the insert and
            // does not have to be read back from the server.
            var item = new T
            {
                Id = new BsonObjectId(ObjectId.GenerateNewId()).ToString(),
                Contents = contents,
                CreatedTimestamp = timestamp,
                LastUpdatedTimestamp = timestamp,
                Name = name,
                Owner = owner,
                Shared = shared,
                EmbedLocation = embedLocation
            };
            try
            {
                collection.InsertOne(item);
                // The id is set only after InsertOne returns, so a failed insert leaves it null.
                id = item.Id;
                return null;
            }
            catch (Exception exception) when (exception is MongoException || exception is TimeoutException)
            {
                return new Error(ErrorCodes.DashboardBuilderDatabaseError);
            }
        }

        /// <summary>
        /// Retrieve dashboards or templates from the collection. Blank ids and no filters put no
        /// constraint; the filter flags select the union of their items.
        /// </summary>
        private Error GetItems<T>(IMongoCollection<T> collection, List<string> ids, string user, DashboardBuilderMessages.UserFilters userFilters, string embedLocation, out List<T> models) where T : DashboardModel
        {
            // The list stays null unless the query succeeds.
            models = null;
            var filterBuilder = Builders<T>.Filter;
            // Starts from a filter that matches everything, and each clause below narrows it with
            // AND.
            var filter = filterBuilder.Empty;
            // A null or empty id list adds no id constraint.
            if (ids != null && ids.Any())
            {
                filter = filter & filterBuilder.In(x => x.Id, ids);
            }

            // These clauses are joined with OR. With ids [a, b], flags GivenUser | Shared and user
            // "u", the query becomes Id in [a, b] AND (Owner == "u" OR Shared == true).
            var userFilter = new List<FilterDefinition<T>>();
            if (userFilters.HasFlag(DashboardBuilderMessages.UserFilters.GivenUser))
            {
                // GivenUser without a user name is an error, even when other flags are also set.
                if (string.IsNullOrWhiteSpace(user))
                {
                    return new Error(ErrorCodes.DashboardBuilderInvalidUser);
                }
                userFilter.Add(filterBuilder.Eq(x => x.Owner, user));
            }
            if (userFilters.HasFlag(DashboardBuilderMessages.UserFilters.Shared))
            {
                userFilter.Add(filterBuilder.Eq(x => x.Shared, true));
            }
            // Embedded items are stored with an empty owner, and user items without an embed
            // location, so "has one" means neither missing nor empty.
            if (userFilters.HasFlag(DashboardBuilderMessages.UserFilters.AnyUser))
            {
                userFilter.Add(filterBuilder.Nin(x => x.Owner, new[] { null, string.Empty }));
            }
            if (userFilters.HasFlag(DashboardBuilderMessages.UserFilters.Embedded))
            {
                userFilter.Add(filterBuilder.Nin(x => x.EmbedLocation, new[] { null, string.Empty }));
            }
            // With None, no owner clause is added, so every item that passes the other clauses
            // matches.
            if (userFilter.Any())
            {
                filter = filter & filterBuilder.Or(userFilter);
            }

            // The embedLocation argument is ANDed in on its own, apart from the Embedded flag, and
            // narrows the result to that one location.
            if (!string.IsNullOrWhiteSpace(embedLocation))
            {
                filter = filter & filterBuilder.Eq(x => x.EmbedLocation, embedLocation);
            }

            try
            {
                // A malformed id in the list surfaces here as a FormatException and is caught
                // below.
                models = collection.Find(filter).ToList();
                return null;
            }
            catch (FormatException)
            {
                // Converting the object ID failed due to an invalid format
                return new Error(ErrorCodes.DashboardBuilderNotFound);
            }
            catch (Exception exception) when (exception is MongoException || exception is TimeoutException)
            {
                return new Error(ErrorCodes.DashboardBuilderDatabaseError);
            }
        }

        /// <summary>
        /// Edit a dashboard or template in the given collection.
        /// </summary>
        private Error EditItem<T>(IMongoCollection<T> collection, string id, string user, bool force, DashboardBuilderMessages.DashboardProperties changes, string name, bool shared, string contents) where T : DashboardModel
        {
            // A blank id is refused before any query runs.
            if (string.IsNullOrWhiteSpace(id))
            {
                return new Error(ErrorCodes.DashboardBuilderEmptyId);
            }
            // An empty change set returns success without reading the item or checking its owner.
            if (changes == DashboardBuilderMessages.DashboardProperties.None)
            {
                return null;
            }

            // clear out undesired changes:
            // if not changing name, then pass the same name for the replace operation
            // if not changing contents, then we need to preserve it
            // all other modifications should not be made

            var filter = Builders<T>.Filter.Eq(x => x.Id, id);

            try
            {
                var find = collection.Find(filter);
                // make sure we get exactly one object back
                if (find.Count() != 1) return new Error(ErrorCodes.DashboardBuilderNotFound);
                // The whole stored document is loaded, so fields not named in changes keep their
                // stored values when the full item is written back.
                var item = find.First();
                // make sure it's a valid change
                if (!force && item.Owner != user) return new Error(ErrorCodes.DashboardBuilderInvalidUser);
                // The timestamp is set on the in-memory copy before the name checks. A failed
                // check returns before ReplaceOne, so nothing is written.
                item.LastUpdatedTimestamp = DateTime.UtcNow;
                // Applies the same blank-name and invalid-character rules as InsertItem.
                if (changes.HasFlag(DashboardBuilderMessages.DashboardProperties.Name))
                {
                    if (string.IsNullOrWhiteSpace(name))
                    {
                        return new Error(ErrorCodes.DashboardBuilderEmptyName);
                    }
                    if (name.Any(x => _invalidNameCharacters.Contains(x)))
                    {
                        return new Error(ErrorCodes.DashboardBuilderInvalidName, name);
                    }
                    item.Name = name;
                }
                if (changes.HasFlag(DashboardBuilderMessages.DashboardProperties.Shared))
                {
                    item.Shared = shared;
                }
                // Contents is overwritten only when its flag is set, which keeps large contents
                // intact on a rename or a share change.
                if (changes.HasFlag(DashboardBuilderMessages.DashboardProperties.Contents))
                {
                    item.Contents = contents;
                }

                // replace the object with what we've got
                var result = collection.ReplaceOne(filter, item);
                // The new timestamp makes the replacement differ from the stored document, so a
                // successful replace is expected to report one modified document. Any other count
                // is reported as NotFound.
                if (!result.IsAcknowledged || result.ModifiedCount != 1)
                {
                    return new Error(ErrorCodes.DashboardBuilderNotFound);
                }

                return null;
            }
            catch (FormatException)
            {
                // Converting the object ID failed due to an invalid format
                return new Error(ErrorCodes.DashboardBuilderNotFound);
            }
            catch (Exception exception) when (exception is MongoException || exception is TimeoutException)
            {
                return new Error(ErrorCodes.DashboardBuilderDatabaseError);
            }
        }

        /// <summary>
        /// Delete a list of dashboards or templates from Mongo.
        /// </summary>
        private Error DeleteItems<T>(IMongoCollection<T> collection, List<string> ids, string user, bool force) where T : DashboardModel
        {
            // An empty list, or any blank entry in the list, rejects the whole request before the
            // database is contacted.
            if (!ids.Any() || ids.Any(string.IsNullOrWhiteSpace))
            {
                return new Error(ErrorCodes.DashboardBuilderEmptyId);
            }
            var filterBuilder = Builders<T>.Filter;
            var filter = filterBuilder.In(x => x.Id, ids);
            // Without force, only items owned by the user match. With force, the owner is ignored
            // and any listed id is deleted.
            if (!force)
            {
                if (string.IsNullOrWhiteSpace(user))
                {
                    return new Error(ErrorCodes.DashboardBuilderInvalidUser);
                }
                // For example, with user "u" and ids [a, b], the filter is Id in [a, b] AND Owner
                // == "u".
                filter = filter & filterBuilder.Eq(x => x.Owner, user);
            }

            try
            {
                // A single DeleteMany removes every matching item at once. The result count is
                // then compared with the list length.
                var result = collection.DeleteMany(filter);
                // Without force, a partial delete counts as a failure. For example, with 3 ids of
                // which 2 belong to the user, 2 items are deleted and NotFound is returned. A list
                // holding the same id twice also reports NotFound after deleting one item. With
                // force, ids that are not found are no error.
                return (!force && result.DeletedCount != ids.Count) ? new Error(ErrorCodes.DashboardBuilderNotFound) : null;
            }
            catch (FormatException)
            {
                // Converting the object ID failed due to an invalid format
                return new Error(ErrorCodes.DashboardBuilderNotFound);
            }
            catch (Exception exception) when (exception is MongoException || exception is TimeoutException)
            {
                return new Error(ErrorCodes.DashboardBuilderDatabaseError);
            }
        }

        /// <summary>
        /// Generate a valid MongoDB connection string to connect to the database.
        /// </summary>
        private static string GenerateMongoConnectionString(string user, string password, string host, string port, string database)
        {
            return $"mongodb://{user}:{WebUtility.UrlEncode(password)}@{host}:{port}/{database}";
        }
    }
}
