/*
 * Each test builds its own ServiceHarness, and so gets its own database, then drives the service
 * only through request messages and reads the typed responses. Create and List are the shared
 * steps: Create stores a template and fails the test on any error, and List passes its optional
 * ids, user, contents and embed location straight into a get request.
 */
using System.Collections.Generic;
using System.Linq;
using NationalInstruments.Skyline.DashboardBuilder.DashboardBuilderMessages;
using Xunit;

namespace DashboardBuilder.Tests
{
    /// <summary>
    /// Jobs 6 to 10: create, list, edit and delete templates, and find them by name.
    /// </summary>
    public class TemplateTests
    {
        internal static string Create(ServiceHarness harness, string name, string owner, bool shared = false)
        {
            // Every template gets the same contents, "<fpt/>". Send has already checked that
            // exactly one reply came back with the matching correlation id.
            var created = harness.Send(new DashboardBuilderCreateTemplateRequest(name, "<fpt/>", owner, shared)).ToDashboardBuilderCreateTemplateResponse();
            Assert.Null(created.Error);
            return created.Id;
        }

        internal static DashboardBuilderGetTemplatesResponse List(ServiceHarness harness, UserFilters filters, string user = null, List<string> ids = null, bool contents = false, string embedLocation = null)
        {
            return harness.Send(new DashboardBuilderGetTemplatesRequest(ids, user, filters, contents, embedLocation)).ToDashboardBuilderGetTemplatesResponse();
        }

        [Fact]
        public void CreateReturnsTheIdOfTheStoredTemplate()
        {
            using var harness = new ServiceHarness();
            var id = Create(harness, "Gauge", "alice", shared: true);

            // Asking for contents makes the stored "<fpt/>" come back, so all five fields can be
            // compared in one tuple.
            var template = Assert.Single(List(harness, UserFilters.None, ids: new List<string> { id }, contents: true).Templates);
            Assert.Equal(("Gauge", "<fpt/>", "alice", true, DashboardType.DashboardTemplate), (template.DashboardName, template.Contents, template.Owner, template.Shared, template.DashboardType));
        }

        [Fact]
        public void ListGivesTheSharedTemplates()
        {
            using var harness = new ServiceHarness();
            Create(harness, "A", "alice", shared: true);
            Create(harness, "B", "bob", shared: true);
            // Bob's unshared template is the case the Shared filter must leave out, so only A and
            // B are expected.
            Create(harness, "Private", "bob");

            var listed = List(harness, UserFilters.Shared);
            Assert.Null(listed.Error);
            Assert.Equal(new[] { "A", "B" }, DashboardTests.Names(listed.Templates));
            Assert.All(listed.Templates, t => Assert.Equal(DashboardType.DashboardTemplate, t.DashboardType));
        }

        [Fact]
        public void EditRenamesTheTemplate()
        {
            using var harness = new ServiceHarness();
            var id = Create(harness, "Old", "alice");

            // Only Name and Contents are flagged in the mask.
            var edited = harness.Send(new DashboardBuilderEditTemplateRequest(id, "alice", false, DashboardProperties.Name | DashboardProperties.Contents, "New", true, "<new/>")).ToDashboardBuilderEditTemplateResponse();
            Assert.Null(edited.Error);

            var template = Assert.Single(List(harness, UserFilters.None, contents: true).Templates);
            // The template was created unshared and is expected to stay that way, although the
            // request also carries a true value.
            Assert.Equal(("New", false, "<new/>"), (template.DashboardName, template.Shared, template.Contents));
        }

        [Fact]
        public void DeleteRemovesTheGivenTemplates()
        {
            using var harness = new ServiceHarness();
            var one = Create(harness, "One", "alice");
            var two = Create(harness, "Two", "alice");
            Create(harness, "Kept", "alice");

            // Two of the three ids are sent, so the test shows both that more than one template
            // goes and that an unnamed one stays.
            var deleted = harness.Send(new DashboardBuilderDeleteTemplatesRequest(new List<string> { one, two }, "alice", false)).ToDashboardBuilderDeleteTemplatesResponse();
            Assert.Null(deleted.Error);
            Assert.Equal(new[] { "Kept" }, DashboardTests.Names(List(harness, UserFilters.None).Templates));
        }

        [Fact]
        public void ByNameFindsEveryTemplateOfThatNameWithoutContents()
        {
            using var harness = new ServiceHarness();
            Create(harness, "Gauge", "alice");
            Create(harness, "Gauge", "bob");
            // "Gauge 2" checks that the name must match whole, not as a prefix.
            Create(harness, "Gauge 2", "alice");

            var found = harness.Send(new DashboardBuilderGetTemplatesByNameRequest("Gauge")).ToDashboardBuilderGetTemplatesByNameResponse();
            Assert.Null(found.Error);
            // The owners are sorted before comparing, so the order of the reply does not matter.
            Assert.Equal(new[] { "alice", "bob" }, found.Templates.Select(t => t.Owner).OrderBy(o => o));
            Assert.All(found.Templates, t => Assert.Null(t.Contents));
        }
    }
}
