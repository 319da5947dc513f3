using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using NationalInstruments.Skyline.DashboardBuilder.DashboardBuilderMessages;
using NationalInstruments.Skyline.DashboardBuilder.DashboardBuilderMessages.LvConversion;
using NationalInstruments.Skyline.MessageBus;
using Newtonsoft.Json.Linq;
using Xunit;

namespace DashboardBuilder.Tests
{
    public class LvConversionTests
    {
        private static readonly Dictionary<string, MessageConversion> Conversions =
            new DashboardBuilderLvConversion().Conversions.ToDictionary(c => c.Key, c => c.Value);

        private static GenericMessage Generic(MessageBase message) => message.ToGenericMessage();

        private static JObject Body(GenericMessage message) => JObject.Parse(Encoding.UTF8.GetString(message.BodyBytes));

        [Fact]
        public void GetDashboardsRequestFiltersTravelAsNumbersToLabviewAndBack()
        {
            var message = Generic(new DashboardBuilderGetDashboardsRequest(new List<string> { "a" }, "user", UserFilters.Embedded, false, "module1"));
            Assert.Equal("EMBEDDED", (string)Body(message)["filters"]);

            Conversions[message.MessageName].ToLv(message);
            Assert.Equal(JTokenType.Integer, Body(message)["filters"].Type);
            Assert.Equal(8, (int)Body(message)["filters"]);

            Conversions[message.MessageName].FromLv(message);
            Assert.Equal("EMBEDDED", (string)Body(message)["filters"]);
            Assert.Equal("module1", (string)Body(message)["embedLocation"]);
        }

        [Fact]
        public void GetTemplatesResponseKeepsItsTemplatesAcrossBothConversions()
        {
            var request = new DashboardBuilderGetTemplatesRequest(null, "user", UserFilters.GivenUser, true, null);
            var template = new Dashboard { Id = "5f1d7f3e9b1e8a3d4c2b1a00", DashboardName = "T", Contents = "<x/>", Owner = "user", DashboardType = DashboardType.DashboardTemplate, Created = new DateTime(2026, 1, 2, 3, 4, 5, DateTimeKind.Utc) };
            var message = Generic(new DashboardBuilderGetTemplatesResponse(request, new List<Dashboard> { template }));

            Conversions[message.MessageName].ToLv(message);
            Assert.Equal(1, (int)Body(message)["templates"][0]["dashboardType"]);

            Conversions[message.MessageName].FromLv(message);
            var templates = new DashboardBuilderGetTemplatesResponse(message.Header, message.BodyBytes).Templates;
            var result = Assert.Single(templates);
            Assert.Equal(("5f1d7f3e9b1e8a3d4c2b1a00", "T", "<x/>", "user", DashboardType.DashboardTemplate, template.Created),
                (result.Id, result.DashboardName, result.Contents, result.Owner, result.DashboardType, result.Created));
            Assert.Equal("DASHBOARD_TEMPLATE", (string)Body(message)["templates"][0]["dashboardType"]);
        }
    }
}
