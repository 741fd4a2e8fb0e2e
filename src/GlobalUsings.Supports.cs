// Names the support code uses for types that exist under another name.
// Inkjet support steps of the contour pipeline (CreateSupportModifiers): the offset step is
// OffsetStage, the preparing step (joining each layer with the next) is LayerOffsetProcessor.
global using SupportOffsetModifier = OffsetStage;
global using SupportPrepareModifier = LayerOffsetProcessor;
// The pixel post-processing inkjet support addon is the inkjet support pipeline.
global using PixelSupportAddon = InkjetSupportPipeline;
// End style of a lattice brace (BraceElement.EndStyle is a ConnectionKind).
global using BraceEndStyle = ConnectionKind;
// The base connector among a model's children (next to the base plate) is SupportConnector.
global using ConnectorItem = SupportConnector;
// The end kind of a lattice beam (NodeLine.EndKind) is the same enum as a support node's end
// kind: code compares the two directly.
global using BeamKind = EndKind;
global using MaxGenFilletAngle = MiddleMaxConnectAngleSettings;   // supportmiddlemaxconnectangle, as in SupportMiddleSettings
