// Names the 3D view code uses for types that exist under another name.
global using NoteLabel = MarkerItem;
global using MaskPreviewView = BitmapPreview;
