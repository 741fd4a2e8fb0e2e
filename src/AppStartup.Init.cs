using System.Threading;

/// <summary>
/// The set-up step of the start chain (Program.RunApplication calls acly): stores the services the
/// start chain made, then runs the start steps of AppStartup in order: culture, link lists,
/// settings, white label, licence controller, commands, language choice, machines, update check,
/// auto save. Shutdown(handle) finishes the start once the main window exists (AppHost.Initialize).
/// </summary>
internal static partial class AppStartup
{
    /// <summary>Id of the thread that owns the windows.</summary>
    public static int OwnerThreadId => ownerThreadId;

    /// <summary>The control factory (the start chain's ControlFactory).</summary>
    public static ControlFactory Controls => notifier;

    /// <summary>The dialog factory (the start chain's DialogFactory).</summary>
    public static DialogFactory DialogService => dialogFactory;

    public static void acly(DialogFactory factory, ControlFactory controls, CommandRouter router, Navigator keys, ErrorLogger logger, GlApi gl, IStlSplitter splitter, FCore.WhiteLabel? whiteLabel)
    {
        ownerThreadId = Thread.CurrentThread.ManagedThreadId;
        AppHost.UiThreadId = ownerThreadId;
        dialogFactory = factory;
        notifier = controls;
        SetNavigator(keys);
        SetErrorLogger(logger);
        SetThemeManager(gl);
        SetDeviceMonitor(splitter);
        SetCommandRouter(router);
        // The crash report panel the exception handlers show (CrashReporter.OnThreadException reads it).
        SetProfileStore(new CrashReporter(factory.CreateDirectoryStore(string.Empty, true)));
        // The platform services are also what AppHost.Instance()/GetPlatform() hand out.
        AppHost.Register(router, "platform", "Instance", "GetInstance", "GetPlatform");
        AppDomain.CurrentDomain.AssemblyResolve += ResolveAssembly;

        InitializeCulture();
        // The program's own version, which the settings, projects, update check and reports carry (nothing else reads it in).
        SceneState.LoadVersion();
        AppSettings.ReadAssemblyVersion();

        // A settings file that cannot be read is replaced by defaults; the message is shown when
        // the start finishes (Shutdown).
        SettingsManager.TryLoadSettings();

        // The white label given by the caller wins; with none, ApplyProfile takes the one the licence
        // or the key file beside the program names. Its texts (the "auto" entry) come before the
        // link lists.
        MachineProfiles.ApplyProfile(whiteLabel);
        // The label's text replacements, machine-file labels, badge fills and logos (after ApplyDefaults, as ThemeConfig asks).
        ThemeConfig.BuildLabelLists();
        BuildLinkLists();

        SetAppController(CreateController(whiteLabel ?? ThemeConfig.GetWhiteLabel()));

        CommandRegistry.RegisterCommands();
        CommandRegistry.ApplyLicenseFilters();

        ShowLanguageSelection();
        LoadMachineSettings();
        StartUpdateCheck();
        AutoSave.Start();
    }

    /// <summary>The argument that starts the program in console mode (no windows).</summary>
    public const string ConsoleArgument = "--console";

    /// <summary>True when the arguments ask for console mode.</summary>
    public static bool IsConsoleRequest(string[] args)
    {
        return args != null && args.Any(a => string.Equals(a, ConsoleArgument, StringComparison.OrdinalIgnoreCase) || string.Equals(a, "-console", StringComparison.OrdinalIgnoreCase) || string.Equals(a, "/console", StringComparison.OrdinalIgnoreCase));
    }

    /// <summary>
    /// Console start: the same set-up as acly without windows (no dialog or control factory, no
    /// GL), then Start3 runs the commands given after the console argument and reads further
    /// commands from standard input. The licence checks of the commands (SceneState.VerifyLicense)
    /// run as in the windowed program.
    /// </summary>
    public static void RunConsole(string[] args)
    {
        consoleMode = true;
        ApplyPlatform(false);
        ownerThreadId = Thread.CurrentThread.ManagedThreadId;
        AppHost.UiThreadId = ownerThreadId;
        SetErrorLogger(new DefaultErrorLogger());
        SetCommandRouter(new CommandRouter());
        AppDomain.CurrentDomain.AssemblyResolve += ResolveAssembly;
        InitializeCulture();
        SceneState.LoadVersion();
        AppSettings.ReadAssemblyVersion();
        SettingsManager.TryLoadSettings();
        MachineProfiles.ApplyProfile(null);
        ThemeConfig.BuildLabelLists();
        BuildLinkLists();
        SetAppController(CreateController(ThemeConfig.GetWhiteLabel()));
        CommandRegistry.RegisterCommands();
        CommandRegistry.ApplyLicenseFilters();
        string[] commands = args.Where(a => !IsConsoleRequest(new[] { a })).ToArray();
        Start3(commands);
    }

    /// <summary>
    /// The licence controller. When the licence controller cannot start (its protected code is not
    /// in this build), a controller that grants nothing is used, so the licence checks stay closed.
    /// </summary>
    private static AppController CreateController(FCore.WhiteLabel whiteLabel)
    {
        try
        {
            return new LicenseManager2(whiteLabel, true);
        }
        catch (Exception ex)
        {
            AppHost.AddDebug("Licence controller not started: " + ex.Message);
            return new UnlicensedController();
        }
    }

    private sealed class UnlicensedController : AppController
    {
    }

    /// <summary>The console's open document: the modified flag the undo steps set, as the window's DocumentManager holds it.</summary>
    internal sealed class ConsoleDocument
    {
        private bool modified;

        public bool IsModified() => modified;

        public void SetModified(bool value) => modified = value;
    }
}
