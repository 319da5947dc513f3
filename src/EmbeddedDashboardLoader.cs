/*
 * Five seconds after construction, a one-shot timer copies embedded dashboards and templates from
 * subdirectories of the configuration directory into the Mongo store. Each subdirectory's
 * lowercased name is its embed location, and its manifest.json gates the load. Once the .fpg
 * dashboard and every .fpt template are created, the manifest is rewritten with DirectoryLoaded
 * set, so later runs skip that directory. Embed locations found in the database that have no
 * directory with a readable manifest are deleted at the end. File and JSON errors for one
 * directory are logged and skip only that directory.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using NationalInstruments.Skyline.DashboardBuilder.DashboardBuilderMessages;
using NationalInstruments.Skyline.DashboardBuilder.Mongo;
using NationalInstruments.Skyline.MessageBus;
using NationalInstruments.Skyline.MessageBus.Errors;
using NationalInstruments.Skyline.MessageBus.Interfaces;
using NationalInstruments.Skyline.SkylineUtilities;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Security;
using System.Timers;

namespace NationalInstruments.Skyline.DashboardBuilder
{
    internal class EmbeddedDashboardLoader : IDisposable
    {
        /// <summary>
        /// Folder under SkylinePathConstants.ConfigurationDirectory whose child directories are
        /// each treated as one embed location.
        /// </summary>
        private const string EmbeddedDashboardDirectoryName = "EmbeddedDashboards";

        /// <summary>
        /// Search patterns for Directory.GetFiles. The manifest pattern has no wildcard, so it
        /// matches only a file with exactly that name. Only the first .fpg match is loaded, but
        /// every .fpt match is loaded.
        /// </summary>
        private const string ManifestMatchingString = "manifest.json";
        private const string DashboardMatchingString = "*.fpg";
        private const string TemplateMatchingString = "*.fpt";

        // 5 seconds after service startup, safe to say deployment has finished (and can start for embedded dashboards)
        private const int DashboardLoadTimeoutSeconds = 5;

        /// <summary>
        /// AutoReset is false, so LoadEmbeddedDashboards runs once per loader instance. Dispose
        /// releases the timer.
        /// </summary>
        private readonly Timer _embeddedDashboardCreationTimer;
        private readonly string _itemDirectory;

        private readonly ITraceLogger _traceLogger;
        private readonly MongoConnection _mongoConnection;
        private readonly TracePoint _embeddedDashboardsInfoTracepoint;

        /// <summary>
        /// The same settings both read and rewrite the manifest, so the rewritten file keeps the
        /// camel-case property names the reader expects. Include makes default values such as a
        /// false flag appear in the written JSON.
        /// </summary>
        private readonly JsonSerializerSettings _jsonSerializerSettings;

        /// <summary>
        /// Makes a second Dispose call a no-op.
        /// </summary>
        private bool _disposed;

        /// <summary>
        /// Construct supporter
        /// </summary>
        public EmbeddedDashboardLoader(ITraceLogger traceLogger, MongoConnection mongoConnection)
        {
            _itemDirectory = Path.Combine(SkylinePathConstants.ConfigurationDirectory, EmbeddedDashboardDirectoryName);

            _traceLogger = traceLogger;
            _embeddedDashboardsInfoTracepoint = _traceLogger.MakeTracePoint("EmbeddedDashboardsInfo");

            _mongoConnection = mongoConnection;

            _jsonSerializerSettings = new JsonSerializerSettings
            {
                ContractResolver = new SkylineCamelCasePropertyNamesContractResolver(),
                Converters = Serialization.DefaultConverters,
                DefaultValueHandling = DefaultValueHandling.Include
            };

            // 5 seconds become 5000 milliseconds. System.Timers.Timer raises Elapsed on a
            // thread-pool thread, so the load runs off the constructing thread.
            _embeddedDashboardCreationTimer = new Timer(TimeSpan.FromSeconds(DashboardLoadTimeoutSeconds).TotalMilliseconds)
            {
                AutoReset = false
            };
            _embeddedDashboardCreationTimer.Elapsed += LoadEmbeddedDashboards;

            // Constructing the loader is enough to schedule the load; callers make no further
            // call.
            _embeddedDashboardCreationTimer.Start();
        }

        /// <summary>
        /// Loads the embedded dashboards from the local directory
        /// </summary>
        protected virtual void LoadEmbeddedDashboards(object sender, ElapsedEventArgs elapsedEventArgs)
        {
            // Get current embedded dashboards
            Error listError = _mongoConnection.GetDashboards(new List<string>(), string.Empty, UserFilters.Embedded, string.Empty, false, out List<Dashboard> installedEmbeds);
            // Locations still in this list at the end are deleted. If the listing fails it stays
            // empty, so nothing is cleaned up.
            List<string> embedLocations = new List<string>();

            if (listError != null)
            {
                _traceLogger.Log(_embeddedDashboardsInfoTracepoint, "Failed to list embedded dashboards. Unused dashboards will not be cleaned up.");
            }
            else
            {
                // Distinct lets each location be unloaded once, e.g. three dashboards in "alarms"
                // and one in "assets" give ["alarms", "assets"].
                embedLocations = installedEmbeds.Select(d => d.EmbedLocation).Distinct().ToList();
            }

            // With no embedded folder at all, every installed embed location counts as uninstalled
            // and is removed.
            if (!Directory.Exists(_itemDirectory))
            {
                _traceLogger.Log(_embeddedDashboardsInfoTracepoint, "No embedded dashboards to load.");
                UnloadUninstalledItems(embedLocations);
                return;
            }

            // This outer catch covers the directory listing. Execution then falls through, so the
            // cleanup below still runs.
            try
            {
                var embeddedDirectories = Directory.GetDirectories(_itemDirectory);

                foreach (string itemDirectory in embeddedDirectories)
                {
                    try
                    {
                        var manifestPath = Directory.GetFiles(itemDirectory, ManifestMatchingString).FirstOrDefault();
                        if (manifestPath == null)
                        {
                            _traceLogger.Error($"No embedded dashboard manifest found in {itemDirectory}. The directory was skipped.");
                            continue;
                        }

                        // A manifest that deserializes to null, such as the JSON literal null, is
                        // skipped below. Its location then stays in embedLocations and gets
                        // cleaned up.
                        var manifest = JsonConvert.DeserializeObject<EmbeddedDashboardManifestFile>(File.ReadAllText(manifestPath), _jsonSerializerSettings);
                        if (manifest == null)
                        {
                            _traceLogger.Error($"Empty manifest file at {manifestPath}. The directory was skipped.");
                            continue;
                        }

                        // For example, a directory named "Alarms" gives "alarms". This must equal
                        // the EmbedLocation stored at creation for the Remove call and the Mongo
                        // filters to match.
                        string embedLocation = Path.GetFileName(itemDirectory).ToLower();

                        // Keep this embedded dashboard
                        embedLocations.Remove(embedLocation);

                        // If this embedded dashboard is already loaded, don't reload dashboards from file
                        if (manifest.DirectoryLoaded)
                        {
                            _traceLogger.Log(_embeddedDashboardsInfoTracepoint, $"Skipping the dashboards in {itemDirectory} as they were already loaded.");
                            continue;
                        }

                        // Remove any pre-existing redundant embedded items (could happen on service crash)
                        UnloadDashboards(embedLocation);
                        UnloadTemplates(embedLocation);

                        // Only the first dashboard file returned is loaded. Any other .fpg files
                        // in the directory are ignored.
                        string dashboardFile = Directory.GetFiles(itemDirectory, DashboardMatchingString).FirstOrDefault();
                        if (dashboardFile == null)
                        {
                            // DirectoryLoaded is not set here, so the directory is examined again
                            // on the next run.
                            _traceLogger.Log(_embeddedDashboardsInfoTracepoint, $"No dashboard to load in {itemDirectory}.");
                            continue;
                        }

                        // Load dashboard first, the template does not need the display values
                        if (LoadDashboard(embedLocation, dashboardFile) != null)
                            continue;

                        // Every template is attempted even after one fails. Any failure leaves the
                        // manifest unmarked, so the next run unloads and reloads this whole
                        // location.
                        bool error = false;
                        string[] templateFiles = Directory.GetFiles(itemDirectory, TemplateMatchingString);
                        foreach (string templateFile in templateFiles)
                        {
                            Error e = LoadTemplate(embedLocation, templateFile);
                            error |= e != null;
                        }

                        if (error)
                            continue;

                        // After dashboard and template are loaded successfully, update manifest to indicate they have been loaded
                        manifest.DirectoryLoaded = true;
                        // Writing the flag comes last so it is only persisted after a full load.
                        // If the write throws, the inner catch logs it and the next run reloads
                        // from scratch.
                        File.WriteAllText(manifestPath, JsonConvert.SerializeObject(manifest, _jsonSerializerSettings));
                        _traceLogger.Log(_embeddedDashboardsInfoTracepoint, $"Loaded dashboards and templates in {itemDirectory}");
                    }
                    // IO: impossible to complete due to file system issues, Unauthorized: file flags, Security: does not have permissions, Json: file is not in proper JSON format
                    catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException || ex is SecurityException || ex is JsonException)
                    {
                        // Covers manifest reads and parses, file listing and the manifest rewrite.
                        // Only the current directory is abandoned; the loop continues.
                        _traceLogger.Error($"Exception while trying to load manifest in {itemDirectory}: {ex}");
                    }
                }
            }
            // IO: impossible to complete due to file system issues, Unauthorized: file flags
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
            {
                _traceLogger.Error($"Exception while trying to load embedded dashboards: {ex}");
            }

            // Deletes locations whose directory vanished or whose manifest was missing, null or
            // unreadable.
            UnloadUninstalledItems(embedLocations);
        }

        /// <summary>
        /// Removes the embedded dashboards and templates that are no longer installed.
        /// </summary>
        private void UnloadUninstalledItems(List<string> embedLocations)
        {
            // Dashboards are removed before templates for each location. A listing or delete
            // failure is logged and does not stop the remaining locations.
            foreach (var embedLocation in embedLocations)
            {
                UnloadDashboards(embedLocation);
                UnloadTemplates(embedLocation);

                _traceLogger.Log(_embeddedDashboardsInfoTracepoint,
                    $"Cleaned up unused embedded items in {embedLocation}.");
            }
        }

        /// <summary>
        /// Removes all embedded Dashboards for the given module/feature
        /// </summary>
        /// <param name="embedLocation">The module/feature embed location</param>
        private void UnloadDashboards(string embedLocation)
        {
            // The empty id list and empty user are passed the same way as in the initial listing
            // in LoadEmbeddedDashboards. The embedLocation argument narrows the query to this one
            // location.
            Error error = _mongoConnection.GetDashboards(new List<string>(), string.Empty, UserFilters.Embedded, embedLocation, false, out List<Dashboard> embeddedDashboards);

            if (error != null)
            {
                _traceLogger.Error($"An error occurred while listing embedded dashboards: {error}.");
                return;
            }

            if (!embeddedDashboards.Any())
            {
                // Many directories have no dashboards
                return;
            }

            // Only entries with an empty Owner are deleted; owned entries at this location are
            // left alone. Passing true for the last argument matches the request's force option,
            // so ids that have already vanished are not reported as errors.
            List<string> ids = embeddedDashboards.Where(d => string.IsNullOrEmpty(d.Owner)).Select(d => d.Id).ToList();
            Error newError = _mongoConnection.DeleteDashboards(ids, string.Empty, true);

            if (newError != null)
            {
                _traceLogger.Error($"An error occurred while deleting old embedded dashboards in {embedLocation}. There may be duplicate entries.");
            }
        }

        /// <summary>
        /// Removes all embedded Templates for the given module/feature
        /// </summary>
        /// <param name="embedLocation">The module/feature embed location</param>
        private void UnloadTemplates(string embedLocation)
        {
            // Mirrors UnloadDashboards, but lists and deletes templates through the template calls
            // of MongoConnection.
            Error error = _mongoConnection.GetTemplates(new List<string>(), string.Empty, UserFilters.Embedded, embedLocation, false, out List<Dashboard> embeddedTemplates);

            if (error != null)
            {
                _traceLogger.Error($"An error occurred while listing embedded templates: {error}.");
                return;
            }

            if (!embeddedTemplates.Any())
            {
                // Many directories have no templates
                return;
            }

            // As with dashboards, only entries without an owner are selected, and the delete is
            // forced.
            List<string> ids = embeddedTemplates.Where(t => string.IsNullOrEmpty(t.Owner)).Select(t => t.Id).ToList();
            Error newError = _mongoConnection.DeleteTemplates(ids, string.Empty, true);

            if (newError != null)
            {
                _traceLogger.Error($"An error occurred while deleting old embedded templates in {embedLocation}. There may be duplicate entries.");
            }
        }

        /// <summary>
        /// Loads the dashboard.
        /// </summary>
        /// <param name="embedLocation">The module/feature this dashboard is embedded in</param>
        /// <param name="dashboardFile">The dashboard file location</param>
        private Error LoadDashboard(string embedLocation, string dashboardFile)
        {
            try
            {
                string dashboardContents = File.ReadAllText(dashboardFile);
                // The stored name is the file name without its extension, e.g. "Overview.fpg"
                // becomes "Overview".
                string dashboardName = Path.GetFileNameWithoutExtension(dashboardFile);

                // The new dashboard's id is discarded; it is tagged only with embedLocation so the
                // unload methods can find it.
                Error error = _mongoConnection.CreateDashboard(dashboardName, string.Empty, dashboardContents, false, embedLocation, out string _);
                if (error != null)
                {
                    _traceLogger.Error($"Error creating embedded dashboard {dashboardFile}.");
                    return error;
                }

                return null;
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException || ex is SecurityException)
            {
                _traceLogger.Error($"Exception while trying to load dashboard {dashboardFile}.");
                // File access failures become InternalServiceError. Callers only check for
                // non-null, so file and database failures are handled alike.
                return new Error(SkylineErrorCodes.InternalServiceError);
            }
        }

        /// <summary>
        /// Loads the template.
        /// </summary>
        /// <param name="embedLocation">The module/feature this template is embedded in</param>
        /// <param name="templateFile">The template file location</param>
        private Error LoadTemplate(string embedLocation, string templateFile)
        {
            try
            {
                string templateContents = File.ReadAllText(templateFile);
                string templateName = Path.GetFileNameWithoutExtension(templateFile);

                // Same pattern as LoadDashboard: the name comes from the file name, the contents
                // are the raw file text, and the returned id is discarded.
                Error error = _mongoConnection.CreateTemplate(templateName, string.Empty, templateContents, false, embedLocation, out string _);
                if (error != null)
                {
                    _traceLogger.Error($"Error creating embedded template {templateFile}.");
                    return error;
                }

                return null;
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException || ex is SecurityException)
            {
                _traceLogger.Error($"Exception while trying to load template {templateFile}.");
                return new Error(SkylineErrorCodes.InternalServiceError);
            }
        }

        /// <summary>
        /// Standard dispose pattern. Disposing stops a pending timer, but a load already running on
        /// the thread pool is not interrupted.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only managed disposal does work; the timer is disposed at most once because of
        /// _disposed.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing && !_disposed)
            {
                _embeddedDashboardCreationTimer.Dispose();

                _disposed = true;
            }
        }
    }
}
