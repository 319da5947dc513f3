using System.Collections.Generic;
using System.Linq;
using NationalInstruments.Skyline.DashboardBuilder.DashboardBuilderMessages;
using Xunit;

namespace DashboardBuilder.Tests
{
    /// <summary>
    /// Jobs 2 to 5: create, list, edit and delete dashboards, through the service and the MongoDB stand-in.
    /// </summary>
    public class DashboardTests
    {
        internal static string Create(ServiceHarness harness, string name, string owner, bool shared = false, string contents = "<fp/>")
        {
            var created = harness.Send(new DashboardBuilderCreateDashboardRequest(name, contents, owner, shared)).ToDashboardBuilderCreateDashboardResponse();
            Assert.Null(created.Error);
            return created.Id;
        }

        internal static DashboardBuilderGetDashboardsResponse List(ServiceHarness harness, UserFilters filters, string user = null, List<string> ids = null, bool contents = false, string embedLocation = null)
        {
            return harness.Send(new DashboardBuilderGetDashboardsRequest(ids, user, filters, contents, embedLocation)).ToDashboardBuilderGetDashboardsResponse();
        }

        internal static string[] Names(IEnumerable<Dashboard> items) => items.Select(d => d.DashboardName).OrderBy(n => n).ToArray();

        [Fact]
        public void CreateReturnsTheIdOfTheStoredDashboard()
        {
            using var harness = new ServiceHarness();
            var id = Create(harness, "Main", "alice");

            var dashboard = Assert.Single(List(harness, UserFilters.None, ids: new List<string> { id }, contents: true).Dashboards);
            Assert.Equal(("Main", "<fp/>", "alice", false, DashboardType.Dashboard), (dashboard.DashboardName, dashboard.Contents, dashboard.Owner, dashboard.Shared, dashboard.DashboardType));
            Assert.Equal(dashboard.Created, dashboard.LastUpdated);
        }

        [Fact]
        public void ListGivesTheUsersDashboards()
        {
            using var harness = new ServiceHarness();
            Create(harness, "One", "alice");
            Create(harness, "Two", "alice");
            Create(harness, "Other", "bob");

            var listed = List(harness, UserFilters.GivenUser, "alice");
            Assert.Null(listed.Error);
            Assert.Equal(new[] { "One", "Two" }, Names(listed.Dashboards));
        }

        [Fact]
        public void EditChangesNameSharedAndContents()
        {
            using var harness = new ServiceHarness();
            var id = Create(harness, "Old", "alice");

            var edited = harness.Send(new DashboardBuilderEditDashboardRequest(id, "alice", false, DashboardProperties.Name | DashboardProperties.Shared | DashboardProperties.Contents, "New", true, "<new/>")).ToDashboardBuilderEditDashboardResponse();
            Assert.Null(edited.Error);

            var dashboard = Assert.Single(List(harness, UserFilters.None, ids: new List<string> { id }, contents: true).Dashboards);
            Assert.Equal(("New", true, "<new/>"), (dashboard.DashboardName, dashboard.Shared, dashboard.Contents));
        }

        [Fact]
        public void DeleteRemovesTheGivenDashboards()
        {
            using var harness = new ServiceHarness();
            var one = Create(harness, "One", "alice");
            var two = Create(harness, "Two", "alice");
            Create(harness, "Kept", "alice");

            var deleted = harness.Send(new DashboardBuilderDeleteDashboardsRequest(new List<string> { one, two }, "alice", false)).ToDashboardBuilderDeleteDashboardsResponse();
            Assert.Null(deleted.Error);
            Assert.Equal(new[] { "Kept" }, Names(List(harness, UserFilters.None).Dashboards));
        }
    }
}
