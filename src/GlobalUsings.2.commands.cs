// Names the command code uses for types that exist under another name.
// Toolbar category of a command: the ElementBase2 commands name it CommandCategory in
// [ToolbarHint], the CommandBase commands name the same enum SettingsPage in [ImageAttribute]
// (same members: File, Edit, View, Move, Mesh, Supports, SliceCurves, Job, Help ...).
global using CommandCategory = SettingsPage;
