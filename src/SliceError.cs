/*
 * Slicing error codes with explicit values: ModuleNotFound is the only negative one, at -1,
 * NoError is zero, codes then run from 1 to 16, and UnknownError is 99.
 */
#nullable enable

internal enum SliceError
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
