using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using MongoDB.Bson;
using MongoDB.Driver;
using NationalInstruments.Skyline.DashboardBuilder.DashboardBuilderMessages;
using Xunit;

namespace DashboardBuilder.Tests
{
    /// <summary>
    /// Job 11: the dashboards and templates that a module installs under EmbeddedDashboards/.
    /// </summary>
    public class EmbeddedDashboardTests
    {
        private static bool WaitFor(Func<bool> condition)
        {
            var until = DateTime.UtcNow.AddSeconds(20);
            while (!condition())
            {
                if (DateTime.UtcNow > until)
                {
                    return false;
                }
                Thread.Sleep(200);
            }
            return true;
        }

        /// <summary>
        /// Checks the module's items and gives their ids.
        /// </summary>
        private static string[] AssertLoaded(ServiceHarness harness)
        {
            var dashboard = Assert.Single(DashboardTests.List(harness, UserFilters.Embedded, contents: true).Dashboards);
            Assert.Equal(("Main", "module1", "<dashboard/>"), (dashboard.DashboardName, dashboard.EmbedLocation, dashboard.Contents));
            Assert.True(string.IsNullOrEmpty(dashboard.Owner));

            var templates = TemplateTests.List(harness, UserFilters.Embedded, embedLocation: "module1", contents: true).Templates;
            Assert.Equal(new[] { "Chart:<chart/>", "Gauge:<gauge/>" }, templates.Select(t => t.DashboardName + ":" + t.Contents).OrderBy(n => n));
            Assert.All(templates, t => Assert.True(string.IsNullOrEmpty(t.Owner)));
            return templates.Select(t => t.Id).Append(dashboard.Id).OrderBy(id => id).ToArray();
        }

        /// <summary>
        /// Installs Module1 (a dashboard and two templates, not yet loaded) and gives its manifest's path.
        /// </summary>
        private static string InstallModule(string directory)
        {
            var module = Directory.CreateDirectory(Path.Combine(directory, "EmbeddedDashboards", "Module1")).FullName;
            var manifest = Path.Combine(module, "manifest.json");
            File.WriteAllText(manifest, "{\"directoryLoaded\": false}");
            File.WriteAllText(Path.Combine(module, "Main.fpg"), "<dashboard/>");
            File.WriteAllText(Path.Combine(module, "Gauge.fpt"), "<gauge/>");
            File.WriteAllText(Path.Combine(module, "Chart.fpt"), "<chart/>");
            return manifest;
        }

        [Fact]
        public void ModuleItemsAreLoadedOnceAndRemovedWhenTheModuleIsGone()
        {
            var directory = ServiceHarness.NewConfigDirectory();
            var manifest = InstallModule(directory);

            string[] loaded;
            using (var harness = new ServiceHarness(directory))
            {
                Assert.True(WaitFor(() => File.ReadAllText(manifest).Contains("\"directoryLoaded\":true")));
                loaded = AssertLoaded(harness);
            }

            using (var harness = new ServiceHarness(directory))
            {
                // Past the second service's load, which finds the folder marked as loaded.
                Thread.Sleep(TimeSpan.FromSeconds(6.5));
                Assert.Equal(loaded, AssertLoaded(harness));
            }

            Directory.Delete(Path.GetDirectoryName(manifest), true);
            using (var harness = new ServiceHarness(directory))
            {
                Assert.True(WaitFor(() => DashboardTests.List(harness, UserFilters.Embedded).Dashboards.Count == 0
                    && TemplateTests.List(harness, UserFilters.Embedded).Templates.Count == 0));
            }
            Directory.Delete(directory, true);
        }

        [Fact]
        public void ModuleItemsAreKeptBesideAnotherDashboardAtTheirEmbedLocation()
        {
            var settings = ServiceHarness.Settings();
            var directory = ServiceHarness.NewConfigDirectory(new Dictionary<string, object> { { "DashboardBuilder", settings } });
            var manifest = InstallModule(directory);

            using (var harness = new ServiceHarness(directory))
            {
                Assert.True(WaitFor(() => File.ReadAllText(manifest).Contains("\"directoryLoaded\":true")));
            }

            // A user's copy of the module's dashboard, stored at the same embed location.
            var database = new MongoClient($"mongodb://{settings["Mongo.User"]}:{settings["Mongo.Password"]}@localhost:{settings["Mongo.Port"]}/{settings["Mongo.Database"]}")
                .GetDatabase(settings["Mongo.Database"]);
            database.GetCollection<BsonDocument>("dashboards").InsertOne(new BsonDocument
            {
                { "_id", ObjectId.GenerateNewId() }, { "name", "Main" }, { "owner", "alice" }, { "shared", false }, { "embed_location", "module1" }, { "contents", "<dashboard/>" }
            });

            using (var harness = new ServiceHarness(directory))
            {
                Thread.Sleep(TimeSpan.FromSeconds(6.5));
                Assert.Equal(new[] { "", "alice" }, DashboardTests.List(harness, UserFilters.Embedded).Dashboards.Select(d => d.Owner).OrderBy(o => o));
                Assert.Equal(2, TemplateTests.List(harness, UserFilters.Embedded).Templates.Count);
            }
            Directory.Delete(directory, true);
        }
    }
}
