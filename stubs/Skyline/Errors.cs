// Stand-in for the framework library's shared error codes (NationalInstruments.Skyline.MessageBus.Errors).
namespace NationalInstruments.Skyline.MessageBus.Errors
{
    public static class SkylineErrorCodes
    {
        public static readonly ErrorCode InternalServiceError = ErrorCode.Register("Skyline",
            "InternalServiceError",
            "An internal error occurred in the service.");
    }
}
