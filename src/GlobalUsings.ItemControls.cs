// Names the misc files use for types that exist under another name.
global using LayerGCodeParameter = StringParameter;
global using EndGCodeParameter = StringParameter;
global using NamedItem = ExtendedTextBox;
global using Counter = TreeListPanel;
global using DefaultItem = Style;
global using ExportSelectedModel = GenericItem;
global using Container2 = Group;
global using ColorBand = SeparatorLine;
