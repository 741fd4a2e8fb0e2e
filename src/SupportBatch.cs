using System.Collections.Generic;

/// <summary>
/// One undo step made of several commands: Start runs them in order, Stop undoes them in reverse
/// order, Pause (redo) runs them again in order. The undo history merges commands into a batch
/// and drops empty batches.
/// </summary>
public sealed class SupportBatch : BindingBase, IControlHandle
{
    /// <summary>The commands of the step, in the order they run.</summary>
    public List<IControlHandle> Commands = new List<IControlHandle>();

    /// <summary>Same list as Commands.</summary>
    public List<IControlHandle> Items
    {
        get { return Commands; }
    }

    public void Add(IControlHandle command)
    {
        if (command != null)
        {
            Commands.Add(command);
        }
    }

    public void AddItem(IControlHandle command)
    {
        Add(command);
    }

    public void AddRange(IEnumerable<IControlHandle> commands)
    {
        if (commands == null)
        {
            return;
        }
        foreach (IControlHandle command in commands)
        {
            Add(command);
        }
    }

    /// <summary>True when the batch holds at least one command.</summary>
    public bool HasAny()
    {
        return Commands.Count > 0;
    }

    public bool HasItems()
    {
        return HasAny();
    }

    public bool HasCommands()
    {
        return HasAny();
    }

    public bool CanExec()
    {
        return HasAny();
    }

    /// <summary>
    /// Removes every command of exactly this type, also from nested batches, and tells whether the
    /// batch is empty afterwards (the history then drops it).
    /// </summary>
    public bool RemoveAllOfType(System.Type type)
    {
        for (int i = Commands.Count - 1; i >= 0; i--)
        {
            IControlHandle command = Commands[i];
            if (command is SupportBatch inner)
            {
                if (inner.RemoveAllOfType(type))
                {
                    Commands.RemoveAt(i);
                }
            }
            else if (command.GetType().Equals(type))
            {
                Commands.RemoveAt(i);
            }
        }
        return Commands.Count == 0;
    }

    public void Start()
    {
        foreach (IControlHandle command in Commands)
        {
            command.Start();
        }
    }

    public void Stop()
    {
        for (int i = Commands.Count - 1; i >= 0; i--)
        {
            Commands[i].Stop();
        }
    }

    public void Pause()
    {
        foreach (IControlHandle command in Commands)
        {
            command.Pause();
        }
    }

    /// <summary>Runs the commands in order (same as Start).</summary>
    public void Execute()
    {
        Start();
    }

    /// <summary>Same as Title.</summary>
    public string Description()
    {
        return Title();
    }

    /// <summary>The titles of the commands, joined by commas.</summary>
    public string Title()
    {
        return string.Join(", ", Commands.Select(c => c.Title()).Where(t => !string.IsNullOrEmpty(t)));
    }
}
