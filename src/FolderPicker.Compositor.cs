/// <summary>
/// The folder dialog also serves callers that know it as a Compositor (ServiceLocator.GetCompositor); both
/// interfaces describe the same dialog.
/// </summary>
sealed partial class FolderPicker : Compositor
{
    string Compositor.GetSelectedFolder() => GetSelectedPath();

    void Compositor.SetSelectedFolder(string path) => SetSelectedPath(path);

    bool Compositor.ShowPicker() => ShowFolderDialog();
}
