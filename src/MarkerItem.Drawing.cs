using SkiaSharp;

/// <summary>Drawing of a note marker in the model view (ModelView.notes).</summary>
internal partial class MarkerItem
{
    /// <summary>Draws the marker's sphere at its position and size (highlighted when enabled).</summary>
    public void Draw()
    {
        Drawing2.HelperSphere.DrawMesh(kind, GetScale(), GetIsEnabled() ? SceneState.GetSettings().SelectionColor : SceneState.GetSettings().HelperTipColor);
    }

    /// <summary>Draws the marker's sphere in the pick pass, tagged with its id.</summary>
    public void ClearPick()
    {
        Drawing2.HelperSphere.DrawMeshWithFlags(kind, GetScale(), SKColors.Gray, identifier);
    }
}

/// <summary>The picker's names for the model view's list of note markers.</summary>
internal static class NoteLabelListExtensions
{
    public static int GetCount(this System.Collections.Generic.List<MarkerItem> notes) => notes.Count;

    /// <summary>Draws every note marker in the pick pass.</summary>
    public static void ClearPicks(this System.Collections.Generic.List<MarkerItem> notes)
    {
        foreach (MarkerItem note in notes)
        {
            note.ClearPick();
        }
    }
}
