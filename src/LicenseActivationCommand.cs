/*
 * Provides a protected settings page and command that remove the program's license and then close
 * the program. Showing the page, running the command with valid arguments, or calling Activate
 * directly all lead into the same removal flow. Activate branches on console versus window mode:
 * the console asks for a typed confirmation and the window uses a confirm dialog. Both modes call
 * RemoveLicense and treat a null or empty returned message as success, then set
 * AppSettings.isInitialized and close the program.
 */
using System;
using System.Threading;

[Image(SettingsPage.Help, "\nYou can move your license to another computer.\nGo to 'Help -> remove license' to remove the license and deactivate your computer. \n" +
    "This requires internet connection. The program will close afterwards. Now you can activate your license on another computer.\n", 0)]
internal sealed class LicenseActivationCommand : NamedPage
{
    public LicenseActivationCommand() : base(ResourceStrings.GetString(1582520597))
    {
        // Minimum and maximum required version are set from the same resource string, which pins
        // both bounds to one value.
        SetMinimumRequiredVersion(ResourceStrings.GetString(1582438435));
        SetMaximumRequiredVersion(ResourceStrings.GetString(1582438435));
        SetSettingsType(typeof(GlobalSettings));
        SetProtected(true);
    }
    /// <summary>
    /// Code and Description both return the same current-category text.
    /// </summary>
    public override string Code() => ResourceStrings2.GetCurrentCategory();
    public override string Description() => ResourceStrings2.GetCurrentCategory();
    protected override void OnChanged(EventArgs a)
    {
        base.OnChanged(a);
        // Removal starts as soon as the page is shown, after the confirmation in Activate.
        Activate(new Args());
    }
    public CommandResult Activate(Args a)
    {
        if (AppHost.IsConsoleMode)
        {
            AppHost.WriteLine(ResourceStrings.GetString(1582373682));
            // In console mode only an exact match of the typed line proceeds. Anything else
            // returns Cancelled and leaves the licence untouched.
            if (AppStartup.ReadConsole().Equals(ResourceStrings.GetString(1582373883)))
            {
                string errorMessage = AppStartup.GetAppController().RemoveLicense();
                if (string.IsNullOrEmpty(errorMessage))
                {
                    AppHost.WriteLine(ResourceStrings2.GetDeactivationSuccess());
                    AppHost.WriteLine(ResourceStrings.GetString(1582373875));
                    // Blocks the calling thread for ten seconds between the last console message
                    // and closing.
                    Thread.Sleep(10000);
                    // In both modes this flag is set before CloseProgram is called.
                    AppSettings.isInitialized = true;
                    AppHost.CloseProgram();
                }
                else
                {
                    // In console mode a failed removal prints the message and returns Error.
                    AppHost.WriteLine(errorMessage);
                    return CommandResult.Error;
                }
            }
            else
            {
                return CommandResult.Cancelled;
            }
        }
        else
        {
            // A declined confirmation deletes nothing, and the method still returns Success.
            if (AppStartup.GetErrorLogger().Confirm(ResourceStrings2.GetMainKey(), ResourceStrings2.GetCurrentCategory()))
            {
                string errorMessage = AppStartup.GetAppController().RemoveLicense();
                if (string.IsNullOrEmpty(errorMessage))
                {
                    AppStartup.GetErrorLogger().ShowInfo(ResourceStrings2.GetDeactivationSuccess());
                    AppSettings.isInitialized = true;
                    AppHost.CloseProgram();
                }
                else
                {
                    // In window mode a failed deletion is shown as an error, and the return
                    // value stays Success.
                    AppStartup.GetErrorLogger().ShowError(errorMessage);
                }
            }
        }
        // Reached after a console-mode removal only if CloseProgram returns, and by every
        // window-mode outcome.
        return CommandResult.Success;
    }
    public override CommandResult Execute(params string[] a)
    {
        Args args = new();
        // Arguments are checked against a fresh Args, and a rejection returns InvalidArguments
        // before any confirmation is asked.
        if (args.ApplyAndCheckArguments(a))
        {
            return Activate(args);
        }
        else
        {
            return CommandResult.InvalidArguments;
        }
    }
    public override void Commit()
    {
        var args = new Args();
        // Prints the command name with one resource substring removed, then a separator, then the
        // command line of a default Args.
        AppHost.WriteLine(GetCommandName().Replace(ResourceStrings.GetString(1582527902), string.Empty) +
                                  ResourceStrings.GetString(1582503020) + args.GetCommandLine());
    }
}
