// Joins made for the scene/model and mesh parts: names callers use for types that exist under another name.
global using MeshErrorType = MeshDefect;
global using SingleItemCommand = ItemSelectionHandler;
global using HoleExtrusionPanel = LineEditorPanel;
