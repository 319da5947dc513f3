/*
 * Runs the DashboardBuilder service. It reads Mongo settings from the configuration, builds a
 * Mongo connection and an embedded dashboard loader, and answers dashboard and template requests
 * from the message bus. The constructor maps each of nine request types to a handler. Every
 * handler converts the generic message with the extension methods, forwards its fields to the
 * shared Mongo connection, and publishes a response carrying either the result or the returned
 * error. The handlers rely on _mongoConnection, which is assigned only in TrySetConfiguration, and
 * Dispose releases the loader once before calling the base class.
 */
using MongoDB.Bson;
using MongoDB.Driver;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Threading;
using ErrorCodes = NationalInstruments.Skyline.DashboardBuilder.Errors.ErrorCodes;
using MessageBus = NationalInstruments.Skyline.MessageBus;
using System.Collections.Concurrent;
using NationalInstruments.Skyline.DashboardBuilder.Mongo;

namespace NationalInstruments.Skyline.DashboardBuilder
{
    using SkylineUtilities;

    /// <summary>
    /// MEF exports this class as a ManagedServiceBase, with metadata giving the service name and
    /// the "-dash" option for an importer to read.
    /// </summary>
    [Export(typeof(ManagedServiceBase))]
    [ExportMetadata( "ServiceName", Name )]
    [ExportMetadata( "Option", "-dash" )]
    public class DashboardBuilderService : ManagedServiceBase
    {
        public const string Name = "DashboardBuilder";

        /// <summary>
        /// This connection is shared by every request handler and by the dashboard loader;
        /// TrySetConfiguration replaces it on each successful validation.
        /// </summary>
        private Mongo.MongoConnection _mongoConnection;
        private EmbeddedDashboardLoader _dashboardLoader;
        /// <summary>
        /// This flag guards Dispose so that the loader is released at most once.
        /// </summary>
        private bool _disposed;

        /// <summary>
        /// MEF calls this constructor with the shared shutdown event, which goes to the base class
        /// along with the service name.
        /// </summary>
        [ImportingConstructor]
        public DashboardBuilderService( [Import] ManualResetEvent shutdownEvent )
            : base( DashboardBuilderService.Name, shutdownEvent )
        {
            // Each registration ties one request type to its handler. The create, get, edit and
            // delete handlers for dashboards mirror those for templates, and one extra handler
            // looks templates up by name.
            RegisterWorkSubscriberCallback( typeof( DashboardBuilderMessages.DashboardBuilderCreateDashboardRequest ), CreateDashboard );
            RegisterWorkSubscriberCallback( typeof( DashboardBuilderMessages.DashboardBuilderGetDashboardsRequest ), GetDashboards );
            RegisterWorkSubscriberCallback( typeof( DashboardBuilderMessages.DashboardBuilderEditDashboardRequest ), EditDashboard );
            RegisterWorkSubscriberCallback( typeof( DashboardBuilderMessages.DashboardBuilderDeleteDashboardsRequest ), DeleteDashboards );

            RegisterWorkSubscriberCallback( typeof( DashboardBuilderMessages.DashboardBuilderCreateTemplateRequest ), CreateTemplate );
            RegisterWorkSubscriberCallback( typeof( DashboardBuilderMessages.DashboardBuilderGetTemplatesRequest ), GetTemplates );
            RegisterWorkSubscriberCallback( typeof( DashboardBuilderMessages.DashboardBuilderEditTemplateRequest ), EditTemplate );
            RegisterWorkSubscriberCallback( typeof( DashboardBuilderMessages.DashboardBuilderDeleteTemplatesRequest ), DeleteTemplates );
            RegisterWorkSubscriberCallback( typeof( DashboardBuilderMessages.DashboardBuilderGetTemplatesByNameRequest ), GetTemplatesByName );

            // Initialize is called only after all nine callbacks are registered.
            Initialize();
        }

        protected override MessageBus.Error TrySetConfiguration( List<SkylineMessageLibrary.ConfigurationMessages.SectionKeyValues> sections )
        {
            // A missing DashboardBuilder section returns InvalidConfiguration here, and the
            // existing connection and loader fields are left as they were.
            var section = ConfigurationManagerService.GetSection(sections, Name);
            if (section == null)
            {
                TraceLogger.Error( "DashboardBuilder Configuration Missing. Please check DashboardBuilder.json in the Config directory." );
                return new MessageBus.Error(ErrorCodes.DashboardBuilderInvalidConfiguration);
            }
            
            var host = ConfigurationManagerService.GetValue( section, "Mongo.Host", "localhost" );
            var port = ConfigurationManagerService.GetValue( section, "Mongo.Port", "27018" );
            // A configured port of "0" is treated like an unset one, so Mongo.Port = 0 ends up
            // connecting on 27018.
            if ( port == "0" )
            {
                port = "27018";
            }
            var user = ConfigurationManagerService.GetValue( section, "Mongo.User", MongoConnection.DefaultMongoUser );
            var password = ConfigurationManagerService.GetValue( section, "Mongo.Password", "<password>" );
            var dbName = ConfigurationManagerService.GetValue( section, "Mongo.Database", MongoConnection.DefaultMongoDatabase );

            // Any null or empty value rejects the whole configuration before anything is built, so
            // a blank host, user or database never reaches MongoConnection.
            if ( String.IsNullOrEmpty( host ) || String.IsNullOrEmpty( port ) || String.IsNullOrEmpty( user ) || String.IsNullOrEmpty( password ) || String.IsNullOrEmpty( dbName ) )
            {
                TraceLogger.Error( "Invalid database configuration. Please check DashboardBuilder.json in the Config directory." );
                return new MessageBus.Error( ErrorCodes.DashboardBuilderInvalidConfiguration );
            }

            // The loader receives this same connection instance, so the loader and the handlers
            // share it.
            _mongoConnection = new MongoConnection( TraceLogger, user, password, host, port, dbName );
            _dashboardLoader = new EmbeddedDashboardLoader( TraceLogger, _mongoConnection );

            // The new fields stay assigned even when the test returns an error, so a failed test
            // does not bring back the previous connection.
            return _mongoConnection.TestConnection();
        }

        #region Request Handlers
        private void CreateDashboard( MessageBus.GenericMessage message )
        {
            var request = message.ToDashboardBuilderCreateDashboardRequest();
            String newDashId;
            // The fifth argument is passed as null. The new id in newDashId is used only when no
            // error comes back.
            var error = _mongoConnection.CreateDashboard( request.DashboardName, request.Owner, request.Contents, request.Shared, null, out newDashId );
            // A null error means success. Any other value selects the error form of the response,
            // and in that case newDashId is not included.
            var response = error == null
                ? new DashboardBuilderMessages.DashboardBuilderCreateDashboardResponse( request, newDashId )
                : new DashboardBuilderMessages.DashboardBuilderCreateDashboardResponse( request, error );
            PublishResponse( response );
        }

        private void GetDashboards( MessageBus.GenericMessage message )
        {
            var request = message.ToDashboardBuilderGetDashboardsRequest();
            List<DashboardBuilderMessages.Dashboard> resultDashes;
            // The id list, user, filters, embed location and contents flag are forwarded exactly
            // as the request holds them.
            var error = _mongoConnection.GetDashboards( request.Ids, request.User, request.Filters, request.EmbedLocation, request.IncludeDashboardContents, out resultDashes );
            var response = error == null
                ? new DashboardBuilderMessages.DashboardBuilderGetDashboardsResponse( request, resultDashes )
                : new DashboardBuilderMessages.DashboardBuilderGetDashboardsResponse( request, error );
            PublishResponse( response );
        }

        private void EditDashboard( MessageBus.GenericMessage message )
        {
            var request = message.ToDashboardBuilderEditDashboardRequest();

            // Force and Changes are passed along with the new name, shared flag and contents. On
            // success the response carries only the request and no data.
            var error = _mongoConnection.EditDashboard( request.Id, request.User, request.Force, request.Changes, request.DashboardName, request.Shared, request.Contents );
            var response = error == null
                ? new DashboardBuilderMessages.DashboardBuilderEditDashboardResponse( request )
                : new DashboardBuilderMessages.DashboardBuilderEditDashboardResponse( request, error );
            PublishResponse( response );
        }

        private void DeleteDashboards( MessageBus.GenericMessage message )
        {
            var request = message.ToDashboardBuilderDeleteDashboardsRequest();
            // All listed ids go to the connection in one call, and one error value stands for the
            // whole batch, so the response cannot report results per id.
            var error = _mongoConnection.DeleteDashboards( request.Ids, request.User, request.Force );
            var response = error == null
                ? new DashboardBuilderMessages.DashboardBuilderDeleteDashboardsResponse( request )
                : new DashboardBuilderMessages.DashboardBuilderDeleteDashboardsResponse( request, error );
            PublishResponse( response );
        }

        private void CreateTemplate( MessageBus.GenericMessage message )
        {
            var request = message.ToDashboardBuilderCreateTemplateRequest();
            String newTemplateId;
            // This follows the same pattern as CreateDashboard, including the null fifth argument
            // and the id returned only on success.
            var error = _mongoConnection.CreateTemplate( request.TemplateName, request.Owner, request.Contents, request.Shared, null, out newTemplateId );
            var response = error == null
                ? new DashboardBuilderMessages.DashboardBuilderCreateTemplateResponse( request, newTemplateId )
                : new DashboardBuilderMessages.DashboardBuilderCreateTemplateResponse( request, error );
            PublishResponse( response );
        }

        private void GetTemplates( MessageBus.GenericMessage message )
        {
            var request = message.ToDashboardBuilderGetTemplatesRequest();
            List<DashboardBuilderMessages.Dashboard> resultTemplates;
            // Templates come back as Dashboard objects, the same type that dashboards use.
            var error = _mongoConnection.GetTemplates( request.Ids, request.User, request.Filters, request.EmbedLocation, request.IncludeTemplateContents, out resultTemplates );
            var response = error == null
                ? new DashboardBuilderMessages.DashboardBuilderGetTemplatesResponse( request, resultTemplates )
                : new DashboardBuilderMessages.DashboardBuilderGetTemplatesResponse( request, error );
            PublishResponse( response );
        }

        private void EditTemplate( MessageBus.GenericMessage message )
        {
            var request = message.ToDashboardBuilderEditTemplateRequest();

            var error = _mongoConnection.EditTemplate( request.Id, request.User, request.Force, request.Changes, request.TemplateName, request.Shared, request.Contents );
            var response = error == null
                ? new DashboardBuilderMessages.DashboardBuilderEditTemplateResponse( request )
                : new DashboardBuilderMessages.DashboardBuilderEditTemplateResponse( request, error );
            PublishResponse( response );
        }

        private void DeleteTemplates( MessageBus.GenericMessage message )
        {
            var request = message.ToDashboardBuilderDeleteTemplatesRequest();
            var error = _mongoConnection.DeleteTemplates( request.Ids, request.User, request.Force );
            var response = error == null
                ? new DashboardBuilderMessages.DashboardBuilderDeleteTemplatesResponse( request )
                : new DashboardBuilderMessages.DashboardBuilderDeleteTemplatesResponse( request, error );
            PublishResponse( response );
        }

        private void GetTemplatesByName( MessageBus.GenericMessage message )
        {
            var request = message.ToDashboardBuilderGetTemplatesByNameRequest();
            List<DashboardBuilderMessages.Dashboard> resultTemplates;
            // Only the template name is sent, so ids, user and filters play no part in this
            // lookup.
            var error = _mongoConnection.GetTemplatesByName( request.TemplateName, out resultTemplates );
            var response = error == null
                ? new DashboardBuilderMessages.DashboardBuilderGetTemplatesByNameResponse( request, resultTemplates )
                : new DashboardBuilderMessages.DashboardBuilderGetTemplatesByNameResponse( request, error );
            PublishResponse( response );
        }
        #endregion

        #region Dispose Support

        protected override void Dispose( bool disposing )
        {
            // Managed cleanup runs only when disposing is true and has not run before, so repeated
            // calls release the loader once. A null loader, as when configuration never succeeded,
            // is skipped.
            if( disposing && !this._disposed )
            {
                if ( _dashboardLoader != null )
                {
                    _dashboardLoader.Dispose();
                }
                this._disposed = true;
            }
            // The base class is called on every path, including repeat calls and calls with
            // disposing false.
            base.Dispose( disposing );
        }

        #endregion
    }
}
