/*
 * Wraps one ObjectGroup as an undoable command. Register sorts the scene's object names, adds the
 * group to SceneState.stlObjects, and has the undo history track and refresh it. Unregister
 * removes the group and repeats the track and refresh. Redo goes through Reload, which simply
 * registers the group again.
 */
using FCore.objects;

internal sealed class ModelRegistrar : CreationTimestamp, ICommandTarget
{
    private ObjectGroup model;

    public ModelRegistrar(ObjectGroup model)
    {
        SetModel(model);
    }

    public ObjectGroup GetModel()
    {
        return model;
    }

    public void SetModel(ObjectGroup value)
    {
        model = value;
    }

    public void Register()
    {
        SceneState.SortObjectNames(GetModel());
        SceneState.stlObjects.Add(GetModel());
        SceneState.undoHistory.Track(GetModel());
        SceneState.undoHistory.Refresh(GetModel());
    }

    public void Unregister()
    {
        // Unlike Register, removal does no name sorting; the undo history is still tracked and
        // refreshed so it sees the group's new state.
        SceneState.stlObjects.Remove(GetModel());
        SceneState.undoHistory.Track(GetModel());
        SceneState.undoHistory.Refresh(GetModel());
    }

    public void Reload()
    {
        Register();
    }

    public string GetDisplayName()
    {
        // Appends a fixed text from the string table to the group's name.
        return GetModel().Name + EncodedStringTable.LookupString(-2032522291);
    }

    // ICommandTarget: do, undo (run in reverse order by groups), redo, description.
    void ICommandTarget.Initialize() => Register();

    void ICommandTarget.UpdateReverse() => Unregister();

    void ICommandTarget.Shutdown() => Reload();

    string ICommandTarget.DescribeAll() => GetDisplayName();
}
