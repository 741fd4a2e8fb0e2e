// "later" part: names some files use for types that exist under another name.
global using VisibleGlyph = eg;                  // the shown-part icon of the object tree (ObjectTreeNode's visible icon)
global using cjs = ChartRenderer2;               // the panel ToolPanelElement opens: the support dimensions panel (support help text, one IToolItem argument, no other opener)
