/*
 * Registers the LabVIEW body converters for the Dashboard Builder messages with the message bus
 * through a MEF export of ILvConversion. Each entry pairs a message's Name constant, the value
 * recorded in the bus message header, with a MessageConversion built from that message class's
 * static ToLv and FromLv methods. As the GetTemplatesByName response shows, these methods rewrite
 * GenericMessage.BodyBytes in place. They deserialize the UTF-8 JSON body with one converter set
 * and serialize it again with the other. The list has fourteen entries: request and response pairs
 * for the get and create operations, and request-only entries for delete and edit. A new message
 * type needs its own pair here, or this list supplies no conversion for it. Because callers may
 * load these pairs into a dictionary, each name should appear only once.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using NationalInstruments.Skyline.MessageBus;
using NationalInstruments.Skyline.MessageBus.Interfaces;

namespace NationalInstruments.Skyline.DashboardBuilder.DashboardBuilderMessages.LvConversion
{
    /// <summary>
    /// Defines routing and conversion routines for custom message types for DashboardBuilder
    /// </summary>
    [Export(typeof(ILvConversion))]
    public class DashboardBuilderLvConversion : ILvConversion
    {
        /// <summary>
        /// Holds a list of converters
        /// </summary>
        static readonly List<KeyValuePair<string, MessageConversion>> ConversionList = new List<KeyValuePair<string, MessageConversion>>
        {
            new KeyValuePair<string, MessageConversion>(DashboardBuilderGetDashboardsRequest.Name, new MessageConversion(DashboardBuilderGetDashboardsRequest.ToLv, DashboardBuilderGetDashboardsRequest.FromLv)),
            new KeyValuePair<string, MessageConversion>(DashboardBuilderGetDashboardsResponse.Name, new MessageConversion(DashboardBuilderGetDashboardsResponse.ToLv, DashboardBuilderGetDashboardsResponse.FromLv)),

            new KeyValuePair<string, MessageConversion>(DashboardBuilderDeleteDashboardsRequest.Name, new MessageConversion(DashboardBuilderDeleteDashboardsRequest.ToLv, DashboardBuilderDeleteDashboardsRequest.FromLv)),

            new KeyValuePair<string, MessageConversion>(DashboardBuilderCreateDashboardRequest.Name, new MessageConversion(DashboardBuilderCreateDashboardRequest.ToLv, DashboardBuilderCreateDashboardRequest.FromLv)),
            new KeyValuePair<string, MessageConversion>(DashboardBuilderCreateDashboardResponse.Name, new MessageConversion(DashboardBuilderCreateDashboardResponse.ToLv, DashboardBuilderCreateDashboardResponse.FromLv)),

            new KeyValuePair<string, MessageConversion>(DashboardBuilderEditDashboardRequest.Name, new MessageConversion(DashboardBuilderEditDashboardRequest.ToLv, DashboardBuilderEditDashboardRequest.FromLv)),

            new KeyValuePair<string, MessageConversion>(DashboardBuilderGetTemplatesRequest.Name, new MessageConversion(DashboardBuilderGetTemplatesRequest.ToLv, DashboardBuilderGetTemplatesRequest.FromLv)),
            new KeyValuePair<string, MessageConversion>(DashboardBuilderGetTemplatesResponse.Name, new MessageConversion(DashboardBuilderGetTemplatesResponse.ToLv, DashboardBuilderGetTemplatesResponse.FromLv)),

            new KeyValuePair<string, MessageConversion>(DashboardBuilderDeleteTemplatesRequest.Name, new MessageConversion(DashboardBuilderDeleteTemplatesRequest.ToLv, DashboardBuilderDeleteTemplatesRequest.FromLv)),

            new KeyValuePair<string, MessageConversion>(DashboardBuilderCreateTemplateRequest.Name, new MessageConversion(DashboardBuilderCreateTemplateRequest.ToLv, DashboardBuilderCreateTemplateRequest.FromLv)),
            new KeyValuePair<string, MessageConversion>(DashboardBuilderCreateTemplateResponse.Name, new MessageConversion(DashboardBuilderCreateTemplateResponse.ToLv, DashboardBuilderCreateTemplateResponse.FromLv)),

            new KeyValuePair<string, MessageConversion>(DashboardBuilderEditTemplateRequest.Name, new MessageConversion(DashboardBuilderEditTemplateRequest.ToLv, DashboardBuilderEditTemplateRequest.FromLv)),

            new KeyValuePair<string, MessageConversion>(DashboardBuilderGetTemplatesByNameRequest.Name, new MessageConversion(DashboardBuilderGetTemplatesByNameRequest.ToLv, DashboardBuilderGetTemplatesByNameRequest.FromLv)),
            new KeyValuePair<string, MessageConversion>(DashboardBuilderGetTemplatesByNameResponse.Name, new MessageConversion(DashboardBuilderGetTemplatesByNameResponse.ToLv, DashboardBuilderGetTemplatesByNameResponse.FromLv))
        };

        /// <summary>
        /// Gets a list of conversion methods for custom message types as
        /// a list of key/value pairs that may be used to initialize a searchable
        /// dictionary.
        /// </summary>
        public IEnumerable<KeyValuePair<string, MessageConversion>> Conversions
        {
            // Returns the single static list built at type initialization. Every instance and
            // every caller gets that same List object behind the IEnumerable, not a copy.
            get { return ConversionList; }
        }
    }
}
