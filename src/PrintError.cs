/// <summary>
/// Print result codes with fixed values: ModuleNotFound is -1, NoError is 0, named failures run
/// from 1 to 16 and UnknownError is 99. Casting any other int gives an unnamed value.
/// </summary>
internal enum PrintError
{
    ModuleNotFound = -1,
    NoError = 0,
    PowerTableNotFound = 1,
    InvalidLayerCount = 2,
    NullString = 3,
    InvalidDirectory = 4,
    InvalidFileSize = 5,
    GenPrintFileTimeOut = 6,
    GenPrintFileFailed = 7,
    OpenFileFailed = 8,
    PrintTypeFailed = 9,
    Invalid3wnFile = 10,
    FileNotFound = 11,
    InvalidLayerType = 12,
    InvalidSpeedIndex = 13,
    InvalidMaterialIndex = 14,
    InvalidProfileFormat = 15,
    InvalidProfileType = 16,
    UnknownError = 99
}
