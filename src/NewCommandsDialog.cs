using System.Windows.Forms;

/// <summary>
/// The new-command report (CommandRegistry.ReportNewCommands): lists the commands added since the
/// settings were saved that no toolbar holds yet, and adds the ones the user keeps checked to a
/// toolbar of the given settings.
/// </summary>
internal sealed class NewCommandsDialog : Form
{
    private readonly List<IProfileItem> commands;
    private readonly FCore.code.PelleRia settings;
    private readonly CheckedListBox list = new CheckedListBox();

    public NewCommandsDialog(string title, List<IProfileItem> commands, FCore.code.PelleRia settings)
    {
        this.commands = commands ?? new List<IProfileItem>();
        this.settings = settings;
        Text = title;
        StartPosition = FormStartPosition.CenterParent;
        Width = 420;
        Height = 360;

        list.Dock = DockStyle.Fill;
        list.CheckOnClick = true;
        foreach (IProfileItem command in this.commands)
        {
            // The caption shown is the command's code; the id is kept in the commands list.
            string caption = command.Code();
            list.Items.Add(string.IsNullOrEmpty(caption) ? command.Name() : caption, true);
        }

        Button addButton = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Right, Width = 90 };
        Button skipButton = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Dock = DockStyle.Right, Width = 90 };
        Panel buttons = new Panel { Dock = DockStyle.Bottom, Height = 32 };
        buttons.Controls.Add(skipButton);
        buttons.Controls.Add(addButton);
        Controls.Add(list);
        Controls.Add(buttons);
        AcceptButton = addButton;
        CancelButton = skipButton;
    }

    /// <summary>The commands still checked in the list.</summary>
    public List<IProfileItem> CheckedCommands()
    {
        List<IProfileItem> result = new List<IProfileItem>();
        for (int i = 0; i < commands.Count; i++)
        {
            if (list.GetItemChecked(i))
            {
                result.Add(commands[i]);
            }
        }
        return result;
    }

    /// <summary>
    /// Shows the list; on OK the checked commands are appended to the user's undeletable toolbar
    /// (the quick-access one), or to the first toolbar when there is none. Their shortcut lists are
    /// cleared so EnsureToolbars rebuilds them.
    /// </summary>
    public void ShowNewCommands()
    {
        if (commands.Count == 0)
        {
            return;
        }
        if (ShowDialog() != DialogResult.OK)
        {
            return;
        }
        AddToToolbar(CheckedCommands());
    }

    /// <summary>Appends the ids of the commands to the target toolbar, skipping ids it holds.</summary>
    public void AddToToolbar(List<IProfileItem> added)
    {
        if (settings == null || settings.ToolBars == null || settings.ToolBars.Count == 0 || added.Count == 0)
        {
            return;
        }
        FCore.pelleria.FToolbar target = settings.ToolBars.FirstOrDefault(toolbar => !toolbar.DeleteAble) ?? settings.ToolBars[0];
        foreach (IProfileItem command in added)
        {
            if (!target.CommandsIds.Contains(command.Name()))
            {
                target.CommandsIds.Add(command.Name());
            }
        }
        target.FShortCuts = null;
    }
}
