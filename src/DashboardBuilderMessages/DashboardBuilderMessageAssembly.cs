/*
 * Defines the serialized names and bit values for dashboard kinds, for the owner filters that
 * GetItems joins with OR, and for the property flags that EditItem checks to choose which stored
 * fields to overwrite.
 */
namespace NationalInstruments.Skyline.DashboardBuilder.DashboardBuilderMessages
{
    using global::System;
    using global::System.Runtime.Serialization;

    public enum DashboardType
    {
        [EnumMember(Value = "DASHBOARD")]
        Dashboard,
        [EnumMember(Value = "DASHBOARD_TEMPLATE")]
        DashboardTemplate
    }

    /// <summary>
    /// Each value is its own bit, so filters combine: GivenUser | Shared = 0x03 selects items that
    /// the user owns or that are shared.
    /// </summary>
    [Flags]
    public enum UserFilters
    {
        [EnumMember(Value = "NONE")]
        None = 0,

        [EnumMember(Value = "GIVEN_USER")]
        GivenUser = 0x01,

        [EnumMember(Value = "SHARED")]
        Shared = 0x02,

        [EnumMember(Value = "ANY_USER")]
        AnyUser = 0x04,

        [EnumMember(Value = "EMBEDDED")]
        Embedded = 0x08
    }

    [Flags]
    public enum DashboardProperties
    {
        [EnumMember(Value = "NONE")]
        None = 0, // internal value for no fields to update

        [EnumMember(Value = "NAME")]
        Name = 0x01,

        [EnumMember(Value = "SHARED")]
        Shared = 0x02,

        [EnumMember(Value = "CONTENTS")]
        Contents = 0x04,
    }
}
