// Joins of the file import/export part.
// FirmwareException (thrown when a project file's checksum does not match) is the project-load error.
global using FirmwareException = DocumentLoadException;
// The 3MF <object> element of Resources2 is ModelObject (meshes, name, property ids).
global using VmfGeometry = ModelObject;
// The object group's analysis overlay is named OverlayAnalysis where the minimum-size page creates it.
global using OverlayAnalysis = ObjectOverlay;
// The machine importer's fallback loader (any extension besides the two known ones) reads the program's own XML machine file.
global using DefaultFileLoader = MachineSettingsReader;
// The import-file command's icon is the import icon its sibling ImportCommand shows.
global using ImportDialog = PolygonPreviewOverlay;
