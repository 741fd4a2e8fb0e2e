// Names the misc files use for types that exist under another name.
global using LayerGCodeParameter = StringParameter;
global using EndGCodeParameter = StringParameter;
