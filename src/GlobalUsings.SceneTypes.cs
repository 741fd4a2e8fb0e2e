// Names the scene, model and mesh code uses for types that exist under another name.
global using MeshErrorType = MeshDefect;
global using SingleItemCommand = ItemSelectionHandler;
global using HoleExtrusionPanel = LineEditorPanel;
