using System.Collections.Generic;

/// <summary>
/// A named group of toolbar commands (File, View, Mesh ...). The name key is what toolbars and
/// workflows store; whether the group may be shown on toolbars or in workflows is kept per group.
/// </summary>
public sealed class CommandGroup
{
    private readonly string nameKey;
    private readonly List<ElementBase2> elements = new List<ElementBase2>();
    private readonly bool onToolbars;
    private readonly bool inWorkflows;

    public CommandGroup(string nameKey, bool onToolbars = true, bool inWorkflows = true)
    {
        this.nameKey = nameKey;
        this.onToolbars = onToolbars;
        this.inWorkflows = inWorkflows;
    }

    public void Add(ElementBase2 element)
    {
        if (element != null && !elements.Contains(element))
            elements.Add(element);
    }

    public string GetName() => Localizer.Localize(nameKey);

    public string GetNameKey() => nameKey;

    /// <summary>Name key of the group.</summary>
    public string GetKey() => nameKey;

    public List<ElementBase2> GetElements() => elements;

    /// <summary>Commands of the group.</summary>
    public List<ElementBase2> GetCommands() => elements;

    /// <summary>The commands as project items (for membership tests).</summary>
    public List<IProjectItem> GetItems() => new List<IProjectItem>(elements);

    /// <summary>May be shown on toolbars.</summary>
    public bool IsOnToolbars() => onToolbars;

    /// <summary>May be used in workflows.</summary>
    public bool IsInWorkflows() => inWorkflows;
}
