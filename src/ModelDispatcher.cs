/// <summary>
/// Hands commands built off the UI thread (e.g. by a slice import) to the undo history on the UI
/// thread, where they run.
/// </summary>
public static class ModelDispatcher
{
    public static void Dispatch(ICommandTarget command)
    {
        SelectionHelper.InvokeOnUiThread(() => SceneState.undoHistory.Execute(command, false));
    }
}
