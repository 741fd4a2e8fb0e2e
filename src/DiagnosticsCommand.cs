/*
 * Shows a diagnostics report built by AppHost, either line by line on the console or in a report
 * window. The change event and Execute both lead to WriteReport, and Execute gets there only after
 * its arguments parse. Commit prints the command's usage line instead of a report.
 */
using System;

internal sealed class DiagnosticsCommand : NamedPage
{
    public DiagnosticsCommand() : base(ResourceStrings.GetString(1582520638))
    {
        SetCaption(ResourceStrings.GetString(1582530749));
        SetDescription(ResourceStrings.GetString(1582530749));
        SetIcon(typeof(DiagnosticsIcon));
        SetFlag(true);
    }

    public override string Code()
    {
        return ResourceStrings2.Diagnostics();
    }

    public override string Description()
    {
        return ResourceStrings2.Diagnostics();
    }

    protected override void OnChanged(EventArgs e)
    {
        base.OnChanged(e);
        WriteReport(new CommandArgs());
    }

    public CommandResult WriteReport(CommandArgs arguments)
    {
        string report = AppHost.GetDiagnostics().BuildReport();
        if (AppHost.IsConsoleMode)
        {
            // Splitting on Environment.NewLine with StringSplitOptions.None keeps blank lines, so
            // the console output keeps the report's line layout.
            foreach (string line in report.Split(Environment.NewLine, StringSplitOptions.None))
            {
                AppHost.WriteLine(line);
            }
        }
        else
        {
            new ReportWindow(400, 300, ResourceStrings2.DiagnosticsTitle(), report, null).ShowWindow();
        }
        // Every path through this method returns Success; only Execute can return
        // InvalidArguments.
        return CommandResult.Success;
    }

    public override CommandResult Execute(params string[] args)
    {
        CommandArgs arguments = new CommandArgs();
        // An argument list that fails to parse stops here, before any report is built.
        if (!arguments.TryParse(args))
        {
            return CommandResult.InvalidArguments;
        }
        return WriteReport(arguments);
    }

    public override void Commit()
    {
        CommandArgs arguments = new CommandArgs();
        AppHost.WriteLine(GetCommandName().Replace(ResourceStrings.GetString(1582527902), string.Empty) + ResourceStrings.GetString(1582503020) + arguments.Usage());
    }
}
