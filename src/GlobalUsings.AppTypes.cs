// Other names of shell types that callers still use.
global using bco = OnlineLicense;
global using PrinterSettings = PrintSettings;
global using NanoDLPProfile = FCore.fprinterconnect.nanodlp.FNanoDLPProfile;
global using CommandBar = ZalvaRa.ButtonBar;
// Icon types of the ElementBase2 commands, joined to the icon their CommandBase twin draws.
global using DefaultTool = PixelGridOffIcon;   // PixelGridCommand: the pixel-grid-off icon (its twin PixelGridCommand.2.cs names it so)
global using UpdatePanel = DiagramIcon;    // AppSettings update notices: the icon of the update command (MagicsHelpCommand, which opens UpdateForm)
global using ShapeDefaults = SphereIconDrawing; // ScanSettingsPage (the hollowing panel): the icon of its command, HollowingCommand (the scene layer's HollowOperation draws the same)
// The registry's scene module: its one user (PrismMesh.Draw, Gallaren.cs) draws with transform, colour,
// pick id and vertex count, the inputs its twin CubeGeometry.DrawBatch sends through PrintParametersPage.Refresh.
global using SceneView = PrintParametersPage;
