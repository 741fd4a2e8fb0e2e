/*
 * Fetches the application controller's info text and shows it when the command is triggered or run
 * with arguments. In console mode the text is logged line by line; otherwise it appears in a 400
 * by 300 ProgressPanel dialog. OnChanged and Run both end in Execute, but Run first parses its
 * arguments and returns InvalidArguments on a parse failure.
 */
using System;

sealed class ExportCommand : NamedCommand
{
    public ExportCommand()
        : base("InstantContinuousMode")
    {
        SetCategory("PLC command to start continuous mode");
        SetDescription("PLC command to start continuous mode");
        SetElementType(typeof(BubbleGlyph));
        SetPreview(true);
    }

    public override string GetTag()
    {
        return LocalizedStrings.LocalizedText001();
    }

    public override string GetDescription()
    {
        return LocalizedStrings.LocalizedText001();
    }

    protected override void OnChanged(EventArgs e)
    {
        base.OnChanged(e);
        // OnChanged passes a new CommandArgs without calling Parse, unlike Run.
        Execute(new CommandArgs());
    }

    public CommandResult Execute(CommandArgs args)
    {
        var feedback = AppStartup.GetAppController().GetInfoText();
        if (AppStartup.consoleMode)
        {
            // StringSplitOptions.None keeps empty entries, so blank lines in the info text are
            // logged too.
            foreach (var line in feedback.Split(Environment.NewLine, StringSplitOptions.None))
                AppStartup.LogConsole(line);
        }
        else
        {
            new ProgressPanel(400, 300, LocalizedStrings.LocalizedText003(), feedback, null).ShowDialog();
        }
        return CommandResult.Success;
    }

    public override CommandResult Run(params string[] args)
    {
        CommandArgs cmd = new CommandArgs();
        if (!cmd.Parse(args))
            return CommandResult.InvalidArguments;
        return Execute(cmd);
    }

    public override void Save()
    {
        CommandArgs c = new CommandArgs();
        AppStartup.LogConsole(this.GetName().Replace(EncodedStringTable.LookupString(-2032523339), string.Empty) + EncodedStringTable.LookupString(-2032513257) + c.GetUsage());
    }
}
