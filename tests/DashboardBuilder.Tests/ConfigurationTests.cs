using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using NationalInstruments.Skyline.SkylineUtilities;
using Newtonsoft.Json.Linq;
using Xunit;

namespace DashboardBuilder.Tests
{
    /// <summary>
    /// Jobs 1 and 12 as the host runs them: composition by option, configuration, and LabVIEW clients.
    /// </summary>
    public class ConfigurationTests
    {
        [Fact]
        public void HostComposesTheServiceByItsOptionAndAnswersInBothForms()
        {
            var directory = ServiceHarness.NewConfigDirectory();
            // Run takes no directory argument, so the configuration directory goes through the
            // environment, and stays set for the rest of the process.
            Environment.SetEnvironmentVariable(SkylinePathConstants.ConfigurationDirectoryVariable, directory);
            var input = new StringReader(string.Join("\n",
                "{\"message\": \"DashboardBuilderCreateDashboardRequest\", \"body\": {\"dashboardName\": \"Main\", \"owner\": \"alice\"}}",
                "{\"message\": \"DashboardBuilderGetDashboardsRequest\", \"labview\": true, \"body\": {\"user\": \"alice\", \"filters\": 1}}",
                "{\"message\": \"DashboardBuilderGetDashboardsRequest\", \"body\": {\"user\": \"alice\", \"filters\": \"GIVEN_USER\"}}"));
            var output = new StringWriter();

            Assert.Equal(0, DashboardBuilderHost.Program.Run(new[] { "-dash" }, input, output));

            var replies = output.ToString().Split('\n', StringSplitOptions.RemoveEmptyEntries).Select(JObject.Parse).ToList();
            Assert.Equal(3, replies.Count);
            Assert.All(replies, r => Assert.Equal(JTokenType.Null, r["error"].Type));
            Assert.Equal("DashboardBuilderCreateDashboardResponse", (string)replies[0]["message"]);
            // The second line asks in LabVIEW form with filters 1, and the third uses
            // "GIVEN_USER". Both must find the dashboard the first line created.
            Assert.Equal((string)replies[0]["body"]["id"], (string)replies[1]["body"]["dashboards"][0]["id"]);
            // The LabVIEW form gives the enum as its number, the JSON form as its name.
            Assert.Equal(0, (int)replies[1]["body"]["dashboards"][0]["dashboardType"]);
            Assert.Equal("DASHBOARD", (string)replies[2]["body"]["dashboards"][0]["dashboardType"]);
            Directory.Delete(directory, true);
        }

        [Fact]
        public void MissingSectionOrEmptyValueGivesInvalidConfigurationWithoutConnecting()
        {
            var settings = ServiceHarness.Settings();
            settings["Mongo.User"] = "";
            // Nothing listens on port 1: a connection attempt would only end with the driver's 30 s timeout.
            settings["Mongo.Port"] = "1";
            var watch = Stopwatch.StartNew();
            // The first pass puts the settings under a section the service does not read. The
            // second puts them under DashboardBuilder with the empty user. Both must fail.
            foreach (var sections in new object[] { new { Other = settings }, new Dictionary<string, object> { { "DashboardBuilder", settings } } })
            {
                var directory = ServiceHarness.NewConfigDirectory(sections);
                using (var service = ServiceHarness.Start(directory))
                {
                    Assert.Equal("DashboardBuilder.InvalidConfiguration", service.ConfigurationError?.Code.Name);
                }
                Directory.Delete(directory, true);
            }
            // Well under the 30 s driver timeout, so no pass tried to connect.
            Assert.True(watch.Elapsed < TimeSpan.FromSeconds(10));
        }
    }
}
