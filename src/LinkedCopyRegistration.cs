/*
 * Wraps one linked copy, adding it to or removing it from the shared AppSettings.Copies collection
 * through the control calls, and labels it for display.
 */
using FCore.fobject;

internal sealed class LinkedCopyRegistration : BindingBase, IControlHandle
{
    private FLinkedCopy linkedCopy;
    public LinkedCopyRegistration(FLinkedCopy FLinkedCopy) => SetLinkedCopy(FLinkedCopy);
    public FLinkedCopy GetLinkedCopy() => linkedCopy;
    public void SetLinkedCopy(FLinkedCopy a) => linkedCopy = a;
    public void Unregister () {
        AppSettings.Copies.Remove (GetLinkedCopy ());
    }
    public void Stop () {
        AppSettings.Copies.Add (GetLinkedCopy ());
    }
    public void Pause () {
        Unregister ();
    }
    public string GetStatusText () {
        // Resource text comes first, then the copy's display name, with no separator added.
        return ResourceStrings.GetString (1582524986) + GetLinkedCopy ().DisplayName;
    }

    public void Start() => Unregister();
    public string? Title() => GetStatusText();
}
