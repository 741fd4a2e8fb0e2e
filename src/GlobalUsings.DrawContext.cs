// Names the mesh part joins to existing types.
global using DrawContext = StatusPanel;
