using System;
using System.Collections.Generic;
using System.Linq;
using FCore.objects;

/// <summary>
/// A command that exports the current configuration as an xml file.
/// </summary>
[ImageAttribute("Export Configuration", SettingsPage.File, "Will export your current configuration as an .xml file.", 0)]
internal sealed class ExportConfigurationCommand : CommandBase
{
    /// <summary>
    /// Creates an instance of ExportConfigurationCommand.
    /// </summary>
    public ExportConfigurationCommand() : base(ResourceStrings.GetString(1582518694))
    {
        SetLabel(ResourceStrings.GetString(1582549855));
        SetTooltip(ResourceStrings.GetString(1582549855));

        SetCategory(ResourceStrings2.kuk());
        SetItemType(typeof(GridSketch));

        SetIsLoaded(true);
    }

    /// <summary>
    /// Gets the code text.
    /// </summary>
    /// <returns>The result of the operation.</returns>
    public override string Code()
    {
        return ResourceStrings2.lej();
    }

    /// <summary>
    /// Gets the message text.
    /// </summary>
    /// <returns>The result of the operation.</returns>
    public override string __n2f613f4dfeabb1b45565e8fc()
    {
        return ResourceStrings2.lej();
    }

    /// <summary>
    /// Asks for a file and exports the configuration to it.
    /// </summary>
    /// <param name="a">The event arguments</param>
    protected override void OnChanged(EventArgs a)
    {
        // The using block disposes the object obtained here on every path, including when IsOpen()
        // returns false.
        using (var sbs = AppHost.ajpf.__n1eaf165c4ac090f711ff2060())
        {
            sbs.SaveRecords(new List<ExportFileName> { new ExportFileName(ResourceStrings.GetString(1582374351), ResourceStrings.GetString(1582374337)) }, false);

            // When IsOpen() returns false, nothing is exported and no message is shown.
            if (sbs.IsOpen())
            {
                var sla = new PathSetting3();
                sla.Path = sbs.Path();

                ExportToFile(sla);
            }
        }
    }

    /// <summary>
    /// Exports the configuration to the given path.
    /// </summary>
    /// <param name="a">The setting holding the target path</param>
    /// <returns>The operation result.</returns>
    public CommandResult ExportToFile(PathSetting3 a)
    {
        // An empty or null path reports an error and returns Error before anything is written.
        if (string.IsNullOrEmpty(a.Path) || a.Path.Length == 0)
        {
            AppHost.ajse(ResourceStrings.GetString(1582374381));

            return CommandResult.Error;
        }

        // A failure inside SaveSettings is caught and reported with its message. It is returned as
        // Error instead of being thrown to the caller.
        try
        {
            ProjectActions.SaveSettings(AppSettings.GetSettings(), a.Path);

            AppHost.ajqe().__n91dda341045a0987de75cd8d(ResourceStrings2.msa() + ResourceStrings.GetString(1582503020) + a.Path, ResourceStrings2.mol());

            return CommandResult.Done;
        }
        catch (Exception c)
        {
            AppHost.ajqe().__n05bf27b6f58461e8ff7dc360(ResourceStrings2.ldn() + ResourceStrings.GetString(1582503739) + c.Message);

            return CommandResult.Error;
        }
    }

    /// <summary>
    /// Exports the configuration using the given arguments.
    /// </summary>
    /// <param name="a">The arguments</param>
    /// <returns>The operation result.</returns>
    public override CommandResult ExportToFile(params string[] a)
    {
        var sla1 = new PathSetting3();
        // Arguments failing ValidateAttributes return InvalidArguments before any export is
        // attempted.
        if (!sla1.ValidateAttributes(a))
            return CommandResult.InvalidArguments;

        return ExportToFile(sla1);
    }

    /// <summary>
    /// Writes the usage of the command.
    /// </summary>
    public override void Commit()
    {
        var objfromj = new PathSetting3();

        // The usage line is the command text with one resource string removed, followed by a
        // separator and the attribute description of a fresh PathSetting3.
        AppHost.ajse(__n8489a3e36a4dced3fe05c84d().Replace(ResourceStrings.GetString(1582527902), string.Empty) + ResourceStrings.GetString(1582503020) + objfromj.DescribeAttributes());
    }
}