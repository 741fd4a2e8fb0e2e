/*
 * Result codes for license checks: Unknown first and Success second, then failures for signatures,
 * loading, expiry, system time, identity checks, debugging, leases and activations, and server or
 * connection errors.
 */
#nullable enable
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
