/// <summary>
/// Outcome codes for license checks: Success, file and signature failures, expiry, mismatched
/// machine, product, device or type, server-side refusals and connection errors. Unknown is zero,
/// the default.
/// </summary>
internal enum LicenseStatus
{
    Unknown,
    Success,
    LicenseInvalidSignature,
    LicenseCouldNotLoadLicFile,
    LicenseCouldNotLoadString,
    LicenseExpired,
    MaintenanceExpired,
    IncorrectSystemTime,
    WrongMachineId,
    WrongProductId,
    WrongWhiteLabelId,    
    WrongDeviceId,
    WrongType,
    DebuggerDetected,
    CouldNotRenewLease,
    LicenseNotFoundOnServer,
    MalformedRequest,
    FailedTrialExpiredForDeviceId,
    MachineLockedMaximumActivationsReached,
    FloatingLicenseMaximumLeasesReached,
    InternalServerError,
    ConnectionError
}
