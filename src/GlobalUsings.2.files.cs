// Joins of the file import/export part.
// FirmwareException (thrown when a project file's checksum does not match) is the project-load error.
global using FirmwareException = DocumentLoadException;
