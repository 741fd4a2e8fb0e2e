/*
 * Starts an external program set on the selected machine, optionally handing it a file path.
 * OnChanged calls RunExternalProgram with no path. RunExternalProgram stops if the machine's
 * ExternalProgram flag is off and gets the executable from GetExternalProgramPath, which tries
 * three candidate locations and reports every location it tried if none exists. The argument
 * string is either the quoted path alone or built from the machine's argument template. The
 * process is then started directly and not waited for.
 */
using System;
using System.Diagnostics;
using System.IO;

[Image(SettingsPage.Slice, "\nWith this tool you can start an external program. \nAn example usage could be a print controller that you use to control your machine from your PC. \nThe path to this program is set in the print profile. If the path is set, the program will try to start up the program automatically after slicing has completed.\nThe first argument given to the external program is the full path to the slice result. (zip or folder)\n", 0)]
internal class ExternalProgramRunner : CommandBase
{
    public ExternalProgramRunner() : base(ResourceStrings.GetString(1582374497))
    {
        SetLabel(ResourceStrings.GetString(1582448125));
        SetTooltip(ResourceStrings.GetString(1582448125));
        SetItemType(typeof(ShapesDemoPage));
        SetCategory(ResourceStrings2.ToolsCategory());
    }

    public override string Code()
    {
        return ResourceStrings2.ExternalProgramName();
    }

    public override string Description()
    {
        return ResourceStrings2.ExternalProgramName();
    }

    protected override void OnChanged(EventArgs a)
    {
        base.OnChanged(a);
        // Passing null leaves the argument string empty and skips the template branch, so the
        // program starts with no arguments.
        RunExternalProgram(null);
    }

    public void RunExternalProgram(string f)
    {
        // When the machine has the external program turned off, only a message is shown and
        // nothing is launched.
        if (!AppSettings.GetSelectedMachine().ExternalProgram)
        {
            AppHost.GetMainView().ShowMessage(ResourceStrings2.ExternalProgramDisabled());
            return;
        }
        Process process;

        string program_path = GetExternalProgramPath();
        // An empty result means GetExternalProgramPath has already shown its error, so the method
        // just returns.
        if (string.IsNullOrEmpty(program_path))
        {
            return;
        }

        string args_full = string.Empty;
        if (!string.IsNullOrEmpty(f))
        {
            // The default argument is the path quoted as a single argument. The template branch
            // below appends to it or replaces it.
            args_full = FileUtils.QuoteArgument(f, false);
        }

        if (!string.IsNullOrEmpty(AppSettings.GetSelectedMachine().ExternalProgramArguments) && !string.IsNullOrEmpty(f))
        {
            if (AppSettings.GetSelectedMachine().ExternalProgramArguments.Contains(ResourceStrings.GetString(1582374404)))
            {
                args_full = string.Empty;
            }

            // folder is f's grandparent directory with a resource suffix appended. It is offered
            // to the template in two forms: the one built here and a forward-slash copy.
            string folder = FileUtils.GetGrandparentDirectory(f) + ResourceStrings.GetString(1582508705);
            string folder_forward_slash = folder.Replace('\\', '/');
            string file_name_forward_slash = f.Replace('\\', '/');
            string name = new DirectoryInfo(f).Name;
            // The template is split on single spaces, and each piece is expanded and quoted on its
            // own. Consecutive spaces therefore produce empty pieces, which are still appended.
            foreach (string way in AppSettings.GetSelectedMachine().ExternalProgramArguments.Split(' '))
            {
                // The placeholders are replaced one after another, so text inserted by an earlier
                // replacement can be matched by a later one.
                string way_part = way.Replace(ResourceStrings.GetString(1582374454), name);
                way_part = way_part.Replace(ResourceStrings.GetString(1582374620), folder_forward_slash);
                way_part = way_part.Replace(ResourceStrings.GetString(1582374598), file_name_forward_slash);
                way_part = way_part.Replace(ResourceStrings.GetString(1582374636), folder);
                way_part = way_part.Replace(ResourceStrings.GetString(1582374404), f);
                // Each expanded piece gets a resource separator in front of it and is quoted, so a
                // substituted path that contains spaces stays one argument.
                args_full += ResourceStrings.GetString(1582503020) + FileUtils.QuoteArgument(way_part, false);
            }

            args_full.TrimEnd(' ');
            args_full.TrimStart(' ');
        }

        {
            // With UseShellExecute false, program_path must be an executable that can be started
            // directly, not a document opened through the shell.
            var startInfo = new ProcessStartInfo(program_path)
            {
                UseShellExecute = false,
                Arguments = args_full
            };
            process = new Process()
            {
                StartInfo = startInfo
            };

            process.Start();
        }
    }

    /// <summary>
    /// Returns the first path that exists among three candidates: the configured path as written,
    /// that path under the application directory, and that path under a named subdirectory of the
    /// application directory. On failure it shows an error and returns an empty string.
    /// </summary>
    private string GetExternalProgramPath()
    {
        string apath = AppSettings.GetSelectedMachine().ExternalProgramPath;
        string searched_paths = string.Empty; // paths are different for debug and publish versions so test both.

        if (!File.Exists(apath))
        {
            // Each missing candidate is recorded so the error message can list every place that
            // was searched.
            searched_paths += apath + Environment.NewLine + Environment.NewLine;
            apath = AppHost.GetApplicationPath() + FileUtils.GetDirectorySeparator() + AppSettings.GetSelectedMachine().ExternalProgramPath;

            if (!File.Exists(apath))
            {
                searched_paths += apath + Environment.NewLine + Environment.NewLine;
                apath = AppHost.GetApplicationPath() + FileUtils.GetDirectorySeparator() + ResourceStrings.GetString(1582501386) + FileUtils.GetDirectorySeparator() + AppSettings.GetSelectedMachine().ExternalProgramPath;

                if (!File.Exists(apath))
                {
                    searched_paths += apath + Environment.NewLine + Environment.NewLine;
                    // The error lists all three searched locations, one per paragraph.
                    AppHost.GetMainView().ShowError(ResourceStrings2.ExternalProgramNotFound() + ResourceStrings.GetString(1582503029) + ResourceStrings2.ExternalProgramPathSetting() + ResourceStrings.GetString(1582499342) + Environment.NewLine + Environment.NewLine + ResourceStrings2.SearchedLocations() + ResourceStrings.GetString(1582503739) + Environment.NewLine + Environment.NewLine + searched_paths);
                    return string.Empty;
                }
            }
        }

        return apath;
    }
}
