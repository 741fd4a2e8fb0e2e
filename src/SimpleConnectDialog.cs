using System;

/// <summary>
/// The pick mode of the basic support: a click on a model runs the handler (which places the
/// support), hovering reports a <see cref="SupportHit"/> (the hit point, its surface normal and
/// the build plate point below it) for the live preview.
/// </summary>
internal sealed class SimpleConnectDialog : CallbackItem
{
    public SimpleConnectDialog(string name, Action<DocumentLoadedArgs> handler, Action stopAction, bool flag)
        : base(name, handler, stopAction, flag)
    {
    }

    public void SetHoverHandler(Action<SupportHit> hover)
    {
        if (hover == null)
        {
            SetSelectionHandler(null);
            return;
        }
        SetSelectionHandler(placement =>
        {
            Vector3 origin = new Vector3(placement.position.X, placement.position.Y, placement.Mesh != null ? placement.Mesh.GetBaseHeight() : 0f);
            hover(new SupportHit(origin, placement.position, placement.offset));
        });
    }
}
