using NationalInstruments.Skyline.MessageBus;

namespace NationalInstruments.Skyline.DashboardBuilder.Errors
{
    /// <summary>
    /// Dashboard Builder error codes
    /// </summary>
    public static class ErrorCodes
    {
        /// <summary>
        /// Invalid configuration error
        /// </summary>
        public static readonly ErrorCode DashboardBuilderInvalidConfiguration = ErrorCode.Register("DashboardBuilder",
            "InvalidConfiguration",
            "The service was unable to start because its configuration file was not valid. Check DashboardBuilder.json in the Config directory.");

        /// <summary>
        /// Empty name specified error
        /// </summary>
        public static readonly ErrorCode DashboardBuilderEmptyName = ErrorCode.Register("DashboardBuilder",
            "EmptyName",
            "The name cannot be blank.");

        /// <summary>
        /// Invalid user specified error
        /// </summary>
        public static readonly ErrorCode DashboardBuilderInvalidUser = ErrorCode.Register("DashboardBuilder",
            "InvalidUser",
            "The current user may not perform the requested action.");

        /// <summary>
        /// Empty Id specified error
        /// </summary>
        public static readonly ErrorCode DashboardBuilderEmptyId = ErrorCode.Register("DashboardBuilder",
            "EmptyId",
            "An ID is required.");

        /// <summary>
        /// Item not found error
        /// </summary>
        public static readonly ErrorCode DashboardBuilderNotFound = ErrorCode.Register("DashboardBuilder",
            "NotFound",
            "The specified item was not found.");

        /// <summary>
        /// Invalid dashboard error
        /// </summary>
        public static readonly ErrorCode DashboardBuilderInvalidDashboardFormat = ErrorCode.Register("DashboardBuilder",
            "InvalidDashboardFormat",
            "The file is not valid.");

        /// <summary>
        /// Invalid name error
        /// </summary>
        public static readonly ErrorCode DashboardBuilderInvalidName = ErrorCode.Register("DashboardBuilder",
            "InvalidName",
            "The name is not valid: '{0}'. The name may not contain \\ / : * ? \" < > or |.");

        /// <summary>
        /// A database error occurred error
        /// </summary>
        public static readonly ErrorCode DashboardBuilderDatabaseError = ErrorCode.Register("DashboardBuilder",
            "DatabaseError",
            "An error occurred accessing the database.");
    }
}
