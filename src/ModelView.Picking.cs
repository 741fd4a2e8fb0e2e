using System.Collections.Generic;

/// <summary>
/// The parts of the model view the picker (RenderTarget.RebuildTexture) draws in its id pass, under
/// the names it uses: the helper tips (markers), the note markers (labels), the note pins
/// (pickables) and the view cube (GetPickRenderer), drawn at the view's pixel scale (GetCamera).
/// </summary>
internal sealed partial class ModelView
{
    public ItemCollection2 markers => grid3D;

    public List<NoteLabel> labels => notes;

    public List<NotePin> pickables => pickableItems;

    public ViewCubeRenderer GetPickRenderer() => GetDragger();

    public float GetCamera() => GetPixelScale();

    /// <summary>
    /// Gives every note marker an id from the picker's current range. The notes' construction ids
    /// come from another counter, so without this they could match ids the picker hands out.
    /// </summary>
    public void UpdatePickIds()
    {
        foreach (NoteLabel note in notes)
        {
            note.identifier = RenderTarget.ReserveIds(1);
        }
    }
}
