using System.Collections.Generic;
using NationalInstruments.Skyline.DashboardBuilder.DashboardBuilderMessages;
using NationalInstruments.Skyline.MessageBus;
using Xunit;

namespace DashboardBuilder.Tests
{
    /// <summary>
    /// The rules and error paths that the dashboard and template jobs rest on.
    /// </summary>
    public class RuleTests
    {
        private const string MissingId = "5f1d7f3e9b1e8a3d4c2b1a00";

        private static string Code(ResponseMessage response) => response.Error?.Code.Name;

        private static DashboardBuilderEditDashboardResponse Edit(ServiceHarness harness, string id, string user, bool force, DashboardProperties changes, string name)
        {
            return harness.Send(new DashboardBuilderEditDashboardRequest(id, user, force, changes, name, false, null)).ToDashboardBuilderEditDashboardResponse();
        }

        [Fact]
        public void CreateRejectsBlankOrInvalidNamesAndMissingOwners()
        {
            using var harness = new ServiceHarness();
            var blank = harness.Send(new DashboardBuilderCreateDashboardRequest(" ", "", "alice", false)).ToDashboardBuilderCreateDashboardResponse();
            var invalid = harness.Send(new DashboardBuilderCreateTemplateRequest("a|b", "", "alice", false)).ToDashboardBuilderCreateTemplateResponse();
            var ownerless = harness.Send(new DashboardBuilderCreateDashboardRequest("Main", "", "", false)).ToDashboardBuilderCreateDashboardResponse();

            Assert.Equal(("DashboardBuilder.EmptyName", "DashboardBuilder.InvalidName", "DashboardBuilder.InvalidUser"), (Code(blank), Code(invalid), Code(ownerless)));
            Assert.Contains("'a|b'", invalid.Error.Message);
            Assert.Null(blank.Id);
            Assert.Empty(DashboardTests.List(harness, UserFilters.None).Dashboards);
        }

        [Fact]
        public void EditByAnotherUserNeedsForce()
        {
            using var harness = new ServiceHarness();
            var id = DashboardTests.Create(harness, "Main", "alice");

            Assert.Equal("DashboardBuilder.InvalidUser", Code(Edit(harness, id, "bob", false, DashboardProperties.Name, "Bob's")));
            Assert.Equal("Main", DashboardTests.List(harness, UserFilters.None).Dashboards[0].DashboardName);

            Assert.Null(Code(Edit(harness, id, "bob", true, DashboardProperties.Name, "Bob's")));
            Assert.Equal("Bob's", DashboardTests.List(harness, UserFilters.None).Dashboards[0].DashboardName);
        }

        [Fact]
        public void EditReportsUnknownMalformedOrBlankIdsAndInvalidNames()
        {
            using var harness = new ServiceHarness();
            var id = DashboardTests.Create(harness, "Main", "alice");

            Assert.Equal("DashboardBuilder.NotFound", Code(Edit(harness, MissingId, "alice", false, DashboardProperties.Name, "X")));
            Assert.Equal("DashboardBuilder.NotFound", Code(Edit(harness, "not-an-id", "alice", false, DashboardProperties.Name, "X")));
            Assert.Equal("DashboardBuilder.EmptyId", Code(Edit(harness, "", "alice", false, DashboardProperties.Name, "X")));
            Assert.Equal("DashboardBuilder.InvalidName", Code(Edit(harness, id, "alice", false, DashboardProperties.Name, "a*b")));
            Assert.Equal("DashboardBuilder.EmptyName", Code(Edit(harness, id, "alice", false, DashboardProperties.Name, "")));
            Assert.Equal("Main", DashboardTests.List(harness, UserFilters.None).Dashboards[0].DashboardName);
        }

        [Fact]
        public void EditWithNoChangesLeavesTheItemAsItWas()
        {
            using var harness = new ServiceHarness();
            var id = DashboardTests.Create(harness, "Main", "alice");
            var before = DashboardTests.List(harness, UserFilters.None).Dashboards[0];

            Assert.Null(Code(Edit(harness, id, "alice", false, DashboardProperties.None, "Other")));

            var after = DashboardTests.List(harness, UserFilters.None).Dashboards[0];
            Assert.Equal((before.DashboardName, before.LastUpdated), (after.DashboardName, after.LastUpdated));
        }

        [Fact]
        public void DeleteKeepsAnotherUsersItemsAndReportsNotFound()
        {
            using var harness = new ServiceHarness();
            var mine = TemplateTests.Create(harness, "Mine", "alice");
            var theirs = TemplateTests.Create(harness, "Theirs", "bob");

            var deleted = harness.Send(new DashboardBuilderDeleteTemplatesRequest(new List<string> { mine, theirs }, "alice", false)).ToDashboardBuilderDeleteTemplatesResponse();

            Assert.Equal("DashboardBuilder.NotFound", Code(deleted));
            Assert.Equal(new[] { "Theirs" }, DashboardTests.Names(TemplateTests.List(harness, UserFilters.None).Templates));
        }

        [Fact]
        public void DeleteWithForceIgnoresMissingIds()
        {
            using var harness = new ServiceHarness();
            var theirs = DashboardTests.Create(harness, "Theirs", "bob");

            var deleted = harness.Send(new DashboardBuilderDeleteDashboardsRequest(new List<string> { theirs, MissingId }, "alice", true)).ToDashboardBuilderDeleteDashboardsResponse();

            Assert.Null(Code(deleted));
            Assert.Empty(DashboardTests.List(harness, UserFilters.None).Dashboards);
        }

        [Fact]
        public void ByNameRejectsABlankName()
        {
            using var harness = new ServiceHarness();
            var found = harness.Send(new DashboardBuilderGetTemplatesByNameRequest(" ")).ToDashboardBuilderGetTemplatesByNameResponse();
            Assert.Equal("DashboardBuilder.EmptyName", Code(found));
            Assert.Null(found.Templates);
        }

        [Fact]
        public void ListFiltersSelectTheUnionOfTheirItemsWithinTheIds()
        {
            using var harness = new ServiceHarness();
            var alicePrivate = DashboardTests.Create(harness, "AlicePrivate", "alice");
            DashboardTests.Create(harness, "AliceShared", "alice", shared: true);
            var bobPrivate = DashboardTests.Create(harness, "BobPrivate", "bob");

            string[] Names(UserFilters filters, string user = null, List<string> ids = null, string embedLocation = null) =>
                DashboardTests.Names(DashboardTests.List(harness, filters, user, ids, embedLocation: embedLocation).Dashboards);

            Assert.Equal(new[] { "AlicePrivate", "AliceShared", "BobPrivate" }, Names(UserFilters.None));
            Assert.Equal(new[] { "AlicePrivate", "AliceShared", "BobPrivate" }, Names(UserFilters.AnyUser));
            Assert.Equal(new[] { "AliceShared" }, Names(UserFilters.Shared, "bob"));
            Assert.Equal(new[] { "AliceShared", "BobPrivate" }, Names(UserFilters.GivenUser | UserFilters.Shared, "bob"));
            Assert.Equal(new[] { "AlicePrivate" }, Names(UserFilters.GivenUser, "alice", new List<string> { alicePrivate, bobPrivate }));
            Assert.Empty(Names(UserFilters.Embedded));
            Assert.Empty(Names(UserFilters.None, embedLocation: "module1"));
        }

        [Fact]
        public void ListGivesContentsOnlyWhenAsked()
        {
            using var harness = new ServiceHarness();
            TemplateTests.Create(harness, "Gauge", "alice");

            Assert.Null(TemplateTests.List(harness, UserFilters.None).Templates[0].Contents);
            Assert.Equal("<fpt/>", TemplateTests.List(harness, UserFilters.None, contents: true).Templates[0].Contents);
        }

        [Fact]
        public void ListRejectsAGivenUserFilterWithoutUserAndMalformedIds()
        {
            using var harness = new ServiceHarness();
            var noUser = DashboardTests.List(harness, UserFilters.GivenUser, " ");
            var malformed = DashboardTests.List(harness, UserFilters.None, ids: new List<string> { "not-an-id" });

            Assert.Equal(("DashboardBuilder.InvalidUser", "DashboardBuilder.NotFound"), (Code(noUser), Code(malformed)));
            Assert.Null(noUser.Dashboards);
        }
    }
}
