using System;

/// <summary>
/// A path field of a panel (PathItem): shows a file path and raises Click so its owner can open a
/// file chooser and store the chosen path back.
/// </summary>
public interface MachineOption : IPersistable
{
    string GetFilePath();

    void SetFilePath(string path);

    void AddClickedHandler(EventHandler handler);
}
