// Names some files use for types that exist under another name.
global using VisibleGlyph = eg;                  // the shown-part icon of the object tree (ObjectTreeNode's visible icon)
