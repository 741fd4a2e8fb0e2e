/*
 * Wraps one FLinkedCopy as a control handle. Execute, Start and Pause give its name a unique value
 * and add it to AppSettings.LinkedCopies, and Stop removes it again.
 */
using FCore.objects;
using FCore.io;
using FCore.fobject;
using FCore.enums;
using FCore.scpt;

sealed class LinkedCopyWrapper : BindingBase, IControlHandle
{
    private FLinkedCopy _linkedCopy;
    public LinkedCopyWrapper(FLinkedCopy obj_link)
    {
        SetLinkedCopy(obj_link);
    }

    public FLinkedCopy LinkedCopy()
    {
        return _linkedCopy;
    }

    public void SetLinkedCopy(FLinkedCopy obj_link)
    {
        _linkedCopy = obj_link;
    }

    public void Execute()
    {
        // Names are made unique before the copy joins the shared list.
        AppSettings.MakeNamesUnique(LinkedCopy());
        AppSettings.LinkedCopies.Add(LinkedCopy());
    }

    public void Stop()
    {
        AppSettings.LinkedCopies.Remove(LinkedCopy());
    }

    public void Pause()
    {
        Execute();
    }

    public string GetDescription()
    {
        // The description is the copy's name followed by a resource string.
        return LinkedCopy().Name + ResourceStrings.GetString(1582524820);
    }

    public void Start() => Execute();
    public string? Title() => GetDescription();
}
