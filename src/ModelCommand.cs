/*
 * Adds a child item to a container when executed and removes it again when stopped. Both
 * directions first change the container's child list and then pass the container to
 * AppSettings.UndoStack three times, through AddCommitted, AddDeleted and AddFinished in that
 * order. Start and Pause both just run Execute again. The description joins the item name, a
 * resource string and the container name.
 */
using FCore.objects;

/// <summary>
/// 添加子项命令
/// </summary>
internal sealed class ModelCommand : BindingBase, IControlHandle
{
    RenderContext container;
    ChildItem item;
    public ModelCommand(RenderContext container, ChildItem item)
    {
        SetContainer(container);
        SetItem(item);
    }

    public RenderContext GetContainer() => container;

    public void SetContainer(RenderContext value) => container = value;

    public ChildItem GetItem() => item;

    public void SetItem(ChildItem value) => item = value;

    public void Execute()
    {
        GetContainer().GetChildren().Add(GetItem());
        AppSettings.UndoStack.AddCommitted(GetContainer());
        AppSettings.UndoStack.AddDeleted(GetContainer());
        AppSettings.UndoStack.AddFinished(GetContainer());
    }

    public void Stop()
    {
        GetContainer().GetChildren().Remove(GetItem());
        AppSettings.UndoStack.AddCommitted(GetContainer());
        AppSettings.UndoStack.AddDeleted(GetContainer());
        AppSettings.UndoStack.AddFinished(GetContainer());
    }

    public void Pause()
    {

        this.Execute();
    }

    public string GetDescription() => GetItem().Name + ResourceStrings.GetString(1582524868) + GetContainer().Name;

    public void Start() => Execute();
    public string? Title() => GetDescription();
}
