/// <summary>
/// Holds one RenderContext and registers or unregisters it with the shared application collections.
/// </summary>
internal sealed class StlItemHolder : BindingBase, IControlHandle {
    private RenderContext stl;

    public RenderContext GetStl() {
        return stl;
    }

    public void SetStl(
        RenderContext value
        ) {
        stl = value;
    }

    public StlItemHolder(
        RenderContext initialStl
        ) {
        SetStl(
            initialStl
            );
    }

    /// <summary>
    /// Adds the held item to LoadedModels and records it as committed, deleted and finished in UndoHistory.
    /// </summary>
    public void Apply() {
        AppSettings.MakeNamesUnique(
            GetStl()
            );

        AppSettings.LoadedModels.Add(
            GetStl()
            );

        AppSettings.UndoHistory
            .AddCommitted(
                GetStl()
                );
        AppSettings.UndoHistory
            .AddDeleted(
                GetStl()
                );
        AppSettings.UndoHistory
            .AddFinished(
                GetStl()
                );
    }

    /// <summary>
    /// Removes the item from LoadedModels but still records the same three UndoHistory entries as registration does.
    /// </summary>
    public void Stop() {
        AppSettings.LoadedModels.Remove(
            GetStl()
            );

        AppSettings
            .UndoHistory
            .AddCommitted(
                GetStl()
                );
        AppSettings
            .UndoHistory
            .AddDeleted(
                GetStl()
                );
        AppSettings
            .UndoHistory
            .AddFinished(
                GetStl()
                );
    }

    /// <summary>
    /// Pausing reruns the registration path, not Stop.
    /// </summary>
    public void Pause() {
        Apply();
    }

    public string GetTitle() {
        return GetStl().ModelName + ResourceStrings.GetString(1582524992);
    }

    public void Start() => Apply();
    public string? Title() => GetTitle();
}
