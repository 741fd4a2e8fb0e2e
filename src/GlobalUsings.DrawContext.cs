// A name the mesh code uses for an existing type.
global using DrawContext = StatusPanel;
