/*
 * Turns a generic message-bus message into one of the typed DashboardBuilder request or response
 * messages. Each method compares the generic message's MessageName with the exact name of its
 * target type. On a mismatch it returns null; on a match it builds the typed message from the
 * generic's Header and BodyBytes. The dashboard and template request handlers in the service call
 * these methods before reading any request field. Defining CODE_ANALYSIS keeps the SuppressMessage
 * attribute below in the build, because that attribute is conditional on this symbol.
 */
#define CODE_ANALYSIS

using System.Diagnostics.CodeAnalysis;
using DashboardBuilderMessages = NationalInstruments.Skyline.DashboardBuilder.DashboardBuilderMessages;
using MessageBus = NationalInstruments.Skyline.MessageBus;

/// <summary>
/// The class sits in the global namespace, so callers can use these extension methods without
/// importing a namespace; the suppression keeps the namespace design rule quiet about that.
/// </summary>
[SuppressMessage( "Microsoft.Design", "CA1050:DeclareTypesInNamespaces" )]
public static class DashboardBuilderDashboardBuilderMessagesMessageExtensions
{
    /// <summary>
    /// For example, a generic message whose MessageName is exactly
    /// "DashboardBuilderGetDashboardsRequest" yields a new request built from its header and body
    /// bytes. Any other name yields null, including a different case or the matching response name,
    /// because string != is an ordinal, case-sensitive comparison. A null generic throws, since
    /// MessageName is read first.
    /// </summary>
    public static DashboardBuilderMessages.DashboardBuilderGetDashboardsRequest ToDashboardBuilderGetDashboardsRequest( this MessageBus.GenericMessage generic ) { if ( generic.MessageName != "DashboardBuilderGetDashboardsRequest" ) { return null; } else { return new DashboardBuilderMessages.DashboardBuilderGetDashboardsRequest( generic.Header, generic.BodyBytes ); } }

    /// <summary>
    /// Requests and responses are converted separately: passing a request message to this response
    /// converter returns null, so the caller must pick the converter for the direction it expects.
    /// </summary>
    public static DashboardBuilderMessages.DashboardBuilderGetDashboardsResponse ToDashboardBuilderGetDashboardsResponse( this MessageBus.GenericMessage generic ) { if ( generic.MessageName != "DashboardBuilderGetDashboardsResponse" ) { return null; } else { return new DashboardBuilderMessages.DashboardBuilderGetDashboardsResponse( generic.Header, generic.BodyBytes ); } }

    public static DashboardBuilderMessages.DashboardBuilderDeleteDashboardsRequest ToDashboardBuilderDeleteDashboardsRequest( this MessageBus.GenericMessage generic ) { if ( generic.MessageName != "DashboardBuilderDeleteDashboardsRequest" ) { return null; } else { return new DashboardBuilderMessages.DashboardBuilderDeleteDashboardsRequest( generic.Header, generic.BodyBytes ); } }

    public static DashboardBuilderMessages.DashboardBuilderDeleteDashboardsResponse ToDashboardBuilderDeleteDashboardsResponse( this MessageBus.GenericMessage generic ) { if ( generic.MessageName != "DashboardBuilderDeleteDashboardsResponse" ) { return null; } else { return new DashboardBuilderMessages.DashboardBuilderDeleteDashboardsResponse( generic.Header, generic.BodyBytes ); } }

    /// <summary>
    /// This method does not read the body; the bytes are handed to the typed constructor together
    /// with the header.
    /// </summary>
    public static DashboardBuilderMessages.DashboardBuilderCreateDashboardRequest ToDashboardBuilderCreateDashboardRequest( this MessageBus.GenericMessage generic ) { if ( generic.MessageName != "DashboardBuilderCreateDashboardRequest" ) { return null; } else { return new DashboardBuilderMessages.DashboardBuilderCreateDashboardRequest( generic.Header, generic.BodyBytes ); } }

    public static DashboardBuilderMessages.DashboardBuilderCreateDashboardResponse ToDashboardBuilderCreateDashboardResponse( this MessageBus.GenericMessage generic ) { if ( generic.MessageName != "DashboardBuilderCreateDashboardResponse" ) { return null; } else { return new DashboardBuilderMessages.DashboardBuilderCreateDashboardResponse( generic.Header, generic.BodyBytes ); } }

    public static DashboardBuilderMessages.DashboardBuilderEditDashboardRequest ToDashboardBuilderEditDashboardRequest( this MessageBus.GenericMessage generic ) { if ( generic.MessageName != "DashboardBuilderEditDashboardRequest" ) { return null; } else { return new DashboardBuilderMessages.DashboardBuilderEditDashboardRequest( generic.Header, generic.BodyBytes ); } }

    public static DashboardBuilderMessages.DashboardBuilderEditDashboardResponse ToDashboardBuilderEditDashboardResponse( this MessageBus.GenericMessage generic ) { if ( generic.MessageName != "DashboardBuilderEditDashboardResponse" ) { return null; } else { return new DashboardBuilderMessages.DashboardBuilderEditDashboardResponse( generic.Header, generic.BodyBytes ); } }

    /// <summary>
    /// Because the name must match in full, a "DashboardBuilderGetTemplatesByNameRequest" message
    /// returns null here even though the two names share a prefix.
    /// </summary>
    public static DashboardBuilderMessages.DashboardBuilderGetTemplatesRequest ToDashboardBuilderGetTemplatesRequest( this MessageBus.GenericMessage generic ) { if ( generic.MessageName != "DashboardBuilderGetTemplatesRequest" ) { return null; } else { return new DashboardBuilderMessages.DashboardBuilderGetTemplatesRequest( generic.Header, generic.BodyBytes ); } }

    public static DashboardBuilderMessages.DashboardBuilderGetTemplatesResponse ToDashboardBuilderGetTemplatesResponse( this MessageBus.GenericMessage generic ) { if ( generic.MessageName != "DashboardBuilderGetTemplatesResponse" ) { return null; } else { return new DashboardBuilderMessages.DashboardBuilderGetTemplatesResponse( generic.Header, generic.BodyBytes ); } }

    public static DashboardBuilderMessages.DashboardBuilderDeleteTemplatesRequest ToDashboardBuilderDeleteTemplatesRequest( this MessageBus.GenericMessage generic ) { if ( generic.MessageName != "DashboardBuilderDeleteTemplatesRequest" ) { return null; } else { return new DashboardBuilderMessages.DashboardBuilderDeleteTemplatesRequest( generic.Header, generic.BodyBytes ); } }

    public static DashboardBuilderMessages.DashboardBuilderDeleteTemplatesResponse ToDashboardBuilderDeleteTemplatesResponse( this MessageBus.GenericMessage generic ) { if ( generic.MessageName != "DashboardBuilderDeleteTemplatesResponse" ) { return null; } else { return new DashboardBuilderMessages.DashboardBuilderDeleteTemplatesResponse( generic.Header, generic.BodyBytes ); } }

    public static DashboardBuilderMessages.DashboardBuilderCreateTemplateRequest ToDashboardBuilderCreateTemplateRequest( this MessageBus.GenericMessage generic ) { if ( generic.MessageName != "DashboardBuilderCreateTemplateRequest" ) { return null; } else { return new DashboardBuilderMessages.DashboardBuilderCreateTemplateRequest( generic.Header, generic.BodyBytes ); } }

    public static DashboardBuilderMessages.DashboardBuilderCreateTemplateResponse ToDashboardBuilderCreateTemplateResponse( this MessageBus.GenericMessage generic ) { if ( generic.MessageName != "DashboardBuilderCreateTemplateResponse" ) { return null; } else { return new DashboardBuilderMessages.DashboardBuilderCreateTemplateResponse( generic.Header, generic.BodyBytes ); } }

    public static DashboardBuilderMessages.DashboardBuilderEditTemplateRequest ToDashboardBuilderEditTemplateRequest( this MessageBus.GenericMessage generic ) { if ( generic.MessageName != "DashboardBuilderEditTemplateRequest" ) { return null; } else { return new DashboardBuilderMessages.DashboardBuilderEditTemplateRequest( generic.Header, generic.BodyBytes ); } }

    public static DashboardBuilderMessages.DashboardBuilderEditTemplateResponse ToDashboardBuilderEditTemplateResponse( this MessageBus.GenericMessage generic ) { if ( generic.MessageName != "DashboardBuilderEditTemplateResponse" ) { return null; } else { return new DashboardBuilderMessages.DashboardBuilderEditTemplateResponse( generic.Header, generic.BodyBytes ); } }

    /// <summary>
    /// This is the by-name counterpart of the template lookup. It matches only its own full name,
    /// so a plain GetTemplates message converted here gives null.
    /// </summary>
    public static DashboardBuilderMessages.DashboardBuilderGetTemplatesByNameRequest ToDashboardBuilderGetTemplatesByNameRequest( this MessageBus.GenericMessage generic ) { if ( generic.MessageName != "DashboardBuilderGetTemplatesByNameRequest" ) { return null; } else { return new DashboardBuilderMessages.DashboardBuilderGetTemplatesByNameRequest( generic.Header, generic.BodyBytes ); } }

    /// <summary>
    /// Like every converter in this class, this one has no fallback: an unknown message name gives
    /// null and never throws.
    /// </summary>
    public static DashboardBuilderMessages.DashboardBuilderGetTemplatesByNameResponse ToDashboardBuilderGetTemplatesByNameResponse( this MessageBus.GenericMessage generic ) { if ( generic.MessageName != "DashboardBuilderGetTemplatesByNameResponse" ) { return null; } else { return new DashboardBuilderMessages.DashboardBuilderGetTemplatesByNameResponse( generic.Header, generic.BodyBytes ); } }
}
