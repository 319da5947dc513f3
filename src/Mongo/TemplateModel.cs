/*
 * Templates reuse the dashboard document mapping; after the base copies every field, the result is
 * retagged DashboardTemplate.
 */
namespace NationalInstruments.Skyline.DashboardBuilder.Mongo
{
    internal class TemplateModel : DashboardModel
    {
        public override DashboardBuilderMessages.Dashboard ToAmqpObject(bool includeContents)
        {
            DashboardBuilderMessages.Dashboard dashboardObject = base.ToAmqpObject(includeContents);
            dashboardObject.DashboardType = DashboardBuilderMessages.DashboardType.DashboardTemplate;
            return dashboardObject;
        }
    }
}
