/*
 * Holds the application's process-wide state in static fields behind get/set pairs and runs the
 * start-up and exit sequences for both the windowed and the console modes. ApplyPlatform records
 * the mode. ShowLanguageSelection and LoadMachineSettings then read the SceneState settings and
 * pick the active machine and print profile. Outside console mode they need dialogFactory to be
 * set before they run. Shutdown(nint) ends a windowed start with native initialization, while
 * Start3 wires the console's services and hands its arguments to CommandLineQueue. Exit and
 * ShutdownApp tear things down, and the path helpers build the per-user data, temp, log and module
 * folders from the application GUID.
 */
using FCore.pelleria;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;

internal static partial class AppStartup
{
    /// <summary>
    /// Optional: Shutdown calls WaitAndRender on it only when it has been set.
    /// </summary>
    public static  ThrottledRedraw      Host;
    private static DocumentManager      mainWindow;
    private static SettingsDialog       mainView;
    private static CrashReporter        profileStore;
    public static  DialogFactory        dialogFactory;
    public static  ControlFactory       notifier;
    private static ErrorLogger          errorLogger;
    private static ApplicationTimer     applicationTimer;
    private static AppController        appController;
    private static Navigator            navigator;
    private static CommandRouter        commandRouter;
    private static GlApi                themeManager;
    private static ImageSourceBase      printService;
    private static IStlSplitter         deviceMonitor;
    /// <summary>
    /// consoleMode and guiMode choose the branches in ShowLanguageSelection, LoadMachineSettings,
    /// InitializeNativeApp, Exit, LogConsole and ReadConsole. When both are false,
    /// ShowLanguageSelection opens the language page instead of importing settings.
    /// </summary>
    public static  bool                 consoleMode = false;
    public static  bool                 guiMode = false;
    /// <summary>
    /// Stays Unknown until ApplyPlatform runs. It also stays Unknown in GUI mode on an OS that none
    /// of the three platform checks match.
    /// </summary>
    public static  FPlatform            currentPlatform = FPlatform.Unknown;
    public static  bool                 isStarted = false;
    private static bool initialRun = true;
    /// <summary>
    /// Each link list starts empty and is filled by BuildLinkLists. The setters swap in whole new
    /// lists, so a reference taken from a getter before a re-sort does not see entries inserted
    /// afterwards.
    /// </summary>
    private static List<TemplateEntry> startupLinks = new List<TemplateEntry>();
    private static List<TemplateEntry> toolLinks = new List<TemplateEntry>();
    private static List<TemplateEntry> machineLinks = new List<TemplateEntry>();
    private static List<TemplateEntry> profileLinks = new List<TemplateEntry>();
    private static List<TemplateEntry> printerLinks = new List<TemplateEntry>();
    private static List<TemplateEntry> serviceLinks = new List<TemplateEntry>();
    private static List<TemplateEntry> deviceLinks = new List<TemplateEntry>();
    private static List<TemplateEntry> resourceLinks = new List<TemplateEntry>();
    /// <summary>
    /// Stays -1 until it is assigned elsewhere; -1 matches no managed thread id, so IsOwnerThread
    /// returns false until then.
    /// </summary>
    public static int ownerThreadId = -1;

    public static DocumentManager GetMainWindow()
    {
        return mainWindow;
    }

    public static void SetMainWindow(
    DocumentManager           a)
    {
        mainWindow = a;
    }

    public  static SettingsDialog GetMainView()
    {
        return mainView;
    }

    public  static void SetMainView(
    SettingsDialog           a)
    {
        mainView = a;
    }

    public  static CrashReporter GetProfileStore()
    {
        return profileStore;
    }

    public static void SetProfileStore(
    CrashReporter           a)
    {
        profileStore = a;
    }

    public static ErrorLogger GetErrorLogger()
    {
        return errorLogger;
    }

    public static void SetErrorLogger(
    ErrorLogger           a)
    {
        errorLogger = a;
    }

    public static ApplicationTimer GetApplicationTimer()
    {
        return applicationTimer;
    }

    public static void SetApplicationTimer(
    ApplicationTimer           a)
    {
        applicationTimer = a;
    }

    public static AppController GetAppController()
    {
        return appController;
    }

    public static void SetAppController(
    AppController           a)
    {
        appController = a;
        // The commands' header texts ask AppHost.GetConfig() whether to show the product name; the Help toolbar's
        // diagnostics command reports AppHost.GetDiagnostics() (as its twin ExportCommand the controller's GetInfoText).
        AppHost.Register(a, "GetConfig", "GetDiagnostics");
    }

    public static Navigator GetNavigator()
    {
        return navigator;
    }

    public static void SetNavigator(
    Navigator           a)
    {
        navigator = a;
    }

    public static CommandRouter GetCommandRouter()
    {
        return commandRouter;
    }

    public static void SetCommandRouter(
    CommandRouter       a)
    {
        commandRouter = a;
    }

    public static GlApi GetThemeManager()
    {
        return themeManager;
    }

    public static void SetThemeManager(
    GlApi           a)
    {
        themeManager = a;
    }

    public static ImageSourceBase GetPrintService()
    {
        return printService;
    }

    public static void SetPrintService(ImageSourceBase a)
    {
        printService = a;
    }

    public static IStlSplitter GetDeviceMonitor()
    {
        return deviceMonitor;
    }

    public static void SetDeviceMonitor(IStlSplitter a)
    {
        deviceMonitor = a;
    }

    public static List<TemplateEntry> GetStartupLinks()
    {
        return startupLinks;
    }

    public static void SetStartupLinks(List<TemplateEntry> a)
    {
        startupLinks = a;
    }

    public static List<TemplateEntry> GetToolLinks()
    {
        return toolLinks;
    }

    public static void SetToolLinks(
        List<TemplateEntry>           a)
    {
        toolLinks = a;
    }

    public static List<TemplateEntry> GetMachineLinks()
    {
        return machineLinks;
    }

    public static void SetMachineLinks(
        List<TemplateEntry>           a)
    {
        machineLinks = a;
    }

    public static List<TemplateEntry> GetProfileLinks()
    {
        return profileLinks;
    }

    public static void SetProfileLinks(
        List<TemplateEntry>           a)
    {
        profileLinks = a;
    }

    public static List<TemplateEntry> GetPrinterLinks()
    {
        return printerLinks;
    }

    public static void SetPrinterLinks(
        List<TemplateEntry>           a)
    {
        printerLinks = a;
    }

    public static List<TemplateEntry> GetServiceLinks()
    {
        return serviceLinks;
    }

    public static void SetServiceLinks(
        List<TemplateEntry>           a)
    {
        serviceLinks = a;
    }

    public static List<TemplateEntry> GetDeviceLinks()
    {
        return deviceLinks;
    }

    public static void SetDeviceLinks(
        List<TemplateEntry>           a)
    {
        deviceLinks = a;
    }

    public static List<TemplateEntry> GetResourceLinks()
    {
        return resourceLinks;
    }

    public static void SetResourceLinks(
        List<TemplateEntry>           a)
    {
        resourceLinks = a;
    }

    public static bool IsOwnerThread()
    {
        // Compares against whichever thread calls, so the answer depends on the caller.
        return ownerThreadId == Thread.CurrentThread.ManagedThreadId;
    }

    public static void ApplyPlatform(
    bool           a)
    {
        // With a false, every OS maps to FPlatform.Windows. With a true, Linux and macOS are
        // checked before Windows and the first match wins; for example, true on Linux gives
        // FPlatform.Linux.
        guiMode = a;
        if (a)
        {
            if (PlatformChecks.IsLinux())
            {
                currentPlatform = FPlatform.Linux;
            }
            else if (PlatformChecks.IsMacOS())
            {
                currentPlatform = FPlatform.Mac;
            }
            else if (PlatformChecks.IsWindows())
            {
                currentPlatform = FPlatform.WindowsAvalonia;
            }
        }
        else
        {
            currentPlatform = FPlatform.Windows;
        }
    }

    /// <summary>
    /// Runs its steps in this order: wait on Host, report any settings load error, the lsm call,
    /// command visibility from the current settings, the atmr callback, then SiApp initialization
    /// with handle a. isStarted turns true only after all of them. The error logger must be set
    /// when LoadErrorMessage is non-empty.
    /// </summary>
    public static void Shutdown(nint a)
    {
        if (Host != null)
            Host.WaitAndRender();
        // The message is only shown here; it is not cleared.
        if (!string.IsNullOrEmpty(SettingsManager.LoadErrorMessage))
            GetErrorLogger().ShowError(SettingsManager.LoadErrorMessage);
        AppHost.lsm.__n66fa2e696b8594ff56cdf5af();
        AppHost.ApplyCommandVisibility(SceneState.GetSettings());
        // With ?.Invoke the argument is evaluated only when atmr is non-null, so
        // GetAppController() is not touched when no delegate is assigned.
        ColorPalette.atmr?.Invoke(GetAppController().__nd841bfa17c221ee00323afb9());
        InitializeNativeApp(a);
        isStarted = true;
    }

    /// <summary>
    /// Settles the language and the machine selection, refreshes slicing and registers the
    /// console-side services. Only then does it queue any arguments a and enter
    /// CommandLineQueue.RunLoop.
    /// </summary>
    public static void Start3(string[] a)
    {
        ShowLanguageSelection();
        LoadMachineSettings();
        SceneState.RefreshSlicing();
        // Set before the registrations below and before the loop runs.
        isStarted = true;
        // The open document the undo steps mark modified (AppSettings.GetProject()): the window's is its DocumentManager.
        AppHost.Register(new ConsoleDocument(), "Document");
        // The console's jobs take the parts' boxes (ObjectGroup.ResetDisplay) from the splitter the window's start hands to acly, and
        // the supports' meshes from the mesh primitives the window's view makes (Drawing2, SupportLattice).
        SetDeviceMonitor(new ItemPairCollector());
        Drawing2.Initialize();
        // The same lsm call and atmr callback as at the end of Shutdown, made here once the
        // console services are in place.
        AppHost.lsm.__n66fa2e696b8594ff56cdf5af();
        ColorPalette.atmr?.Invoke(GetAppController().__nd841bfa17c221ee00323afb9());
        // An empty array skips queuing, but RunLoop still runs.
        if (a.Length != 0)
            CommandLineQueue.EnqueueArguments(a);
        CommandLineQueue.RunLoop();
    }

    public static void LoadMachineSettings()
    {
        // With no machines, the GUI gets a chance to create one through the machine list screen.
        // If the list is still empty afterwards, as it always is in console mode, a validated DLP
        // sample machine is added, so the code below always has a first machine.
        if (SceneState.GetSettings().Machines2.Count == 0)
        {
            if (!consoleMode)
            {
                new MachineListScreen(dialogFactory.CreateDirectoryStore("UI_MSG_WELCOME_TO_PELLAVIO_UNLIMITED", true)).EnsureDefaultMachine();
            }

            if (SceneState.GetSettings().Machines2.Count == 0)
            {
                Machine machine3 = new Machine(MachineType.DLP, "Sample Machine");
                machine3.Validate();
                SceneState.GetSettings().Machines2.Add(machine3);
            }
        }

        // Baseline selection is the first machine and its first profile. EnsureDefaultProfiles
        // runs before First() because First() throws on an empty profile list.
        SceneState.SetMachine(SceneState.GetSettings().Machines2.FirstOrDefault<Machine>());
        SceneState.GetMachine().EnsureDefaultProfiles();
        SceneState.SetPrintProfile(SceneState.GetMachine().printprofiles.First<PrintProfile>());
        // Restoring the last-used machine needs both the flag and a stored id. With the flag on
        // but no id, the Default-flag branch below runs instead. An id that matches no machine
        // keeps the baseline.
        if (SceneState.GetSettings().SelectLastUsedMachineOnStartUp && SceneState.GetSettings().LastUsedMachine.HasValue)
        {
            Machine fromMachines2 = SceneState.GetSettings().Machines2.Where<Machine>(a => a.Id == SceneState.GetSettings().LastUsedMachine.Value).FirstOrDefault<Machine>();
            if (fromMachines2 != null)
            {
                SceneState.SetMachine(fromMachines2);
                fromMachines2.EnsureDefaultProfiles();
                SceneState.SetPrintProfile(fromMachines2.printprofiles.First<PrintProfile>());
                // A stored profile id that is not found leaves the machine's first profile
                // selected.
                if (SceneState.GetSettings().LastUsedMachinePrintProfile.HasValue)
                {
                    PrintProfile fromPrintprofiles = SceneState.GetMachine().printprofiles.Where<PrintProfile>(a => a.PId == SceneState.GetSettings().LastUsedMachinePrintProfile.Value).FirstOrDefault<PrintProfile>();
                    if (fromPrintprofiles != null)
                        SceneState.SetPrintProfile(fromPrintprofiles);
                }
            }
        }
        else
        {
            // Every machine flagged Default is applied in turn, so with several flagged the last
            // one wins; the same holds for that machine's Default profiles. If no machine is
            // flagged, the baseline stays.
            foreach (Machine machines2 in SceneState.GetSettings().Machines2)
            {
                if (machines2.Default)
                {
                    SceneState.SetMachine(machines2);
                    machines2.EnsureDefaultProfiles();
                    bool flag = false;
                    foreach (PrintProfile printprofile in machines2.printprofiles)
                    {
                        if (printprofile.Default)
                        {
                            SceneState.SetPrintProfile(printprofile);
                            flag = true;
                        }
                    }
                    // A Default machine without any Default profile falls back to its first
                    // profile.
                    if (!flag)
                        SceneState.SetPrintProfile(SceneState.GetMachine().printprofiles.First<PrintProfile>());
                }
            }
        }
        // Runs after the automatic choice has already been stored in SceneState.
        if (SceneState.GetSettings().ChooseMachineOnStartup && !consoleMode)
        {
            new MachineProfilePage(dialogFactory.CreateDirectoryStore(
            "UI_MSG_WELCOME", true)).ShowWindow();
        }
    }

    public static void InitializeCulture()
    {
        // Fixes both cultures to "en" and names the thread before InitCultures. ApplyThreadCulture
        // later replaces the UI culture with the one from settings.
        Thread.CurrentThread.CurrentCulture = new CultureInfo("en");
        Thread.CurrentThread.CurrentUICulture = new CultureInfo("en");
        Thread.CurrentThread.Name = "Main";
        SceneState.InitCultures();
    }

    public static void ShowLanguageSelection()
    {
        // The first-run step: both automatic branches set and save
        // ShownLanguageSelectionFirstTime, so they run only once. ApplyThreadCulture at the end
        // runs on every call.
        if (!SceneState.GetSettings().ShownLanguageSelectionFirstTime)
        {
            if (guiMode)
            {
                SettingsManager dotnetControlsHelper = new SettingsManager();
                // If anything is fetched, the first item's bytes replace the whole current
                // settings object. The culture is set to "en-GB" afterwards, so it overrides any
                // culture in the imported settings.
                List<FileAttachment> selectlanguageoptions = dotnetControlsHelper.FetchItemList(300);
                if (selectlanguageoptions.Count > 0)
                    SceneState.SetSettings(SettingsManager.ImportSettings(selectlanguageoptions[0].GetFileBytes()));
                SettingsHelper.SetCulture(SceneState.GetSettings(), "en-GB");
                SceneState.GetSettings().ShownLanguageSelectionFirstTime = true;
                SettingsManager.SaveSettings(SceneState.GetSettings(), string.Empty);
            }
            else if (consoleMode)
            {
                SettingsManager dotnetControlsHelper = new SettingsManager();
                List<FileAttachment> selectlanguageoptions = dotnetControlsHelper.FetchItemList(300);
                if (selectlanguageoptions.Count > 0)
                    SceneState.SetSettings(SettingsManager.ImportSettings(selectlanguageoptions[0].GetFileBytes()));
                SettingsHelper.SetCulture(SceneState.GetSettings(), "en-GB");
                SceneState.GetSettings().ShownLanguageSelectionFirstTime = true;
                SettingsManager.SaveSettings(SceneState.GetSettings(), string.Empty);
            }
            else
            {
                // Neither mode is set; this branch neither sets nor saves
                // ShownLanguageSelectionFirstTime.
                new LanguageSettingsPage(dialogFactory.CreateDirectoryStore(
                "UI_MSG_SELECT_UISURFACELANGUAGE", true)).ShowWindow();
            }
        }
        ApplyThreadCulture();
    }

    public static void ApplyThreadCulture()
    {
        // Formatting stays on "en" with useUserOverride false, so the OS user's regional overrides
        // do not apply, while the UI culture comes from settings.
        Thread.CurrentThread.CurrentCulture = new CultureInfo("en", false);
        Thread.CurrentThread.CurrentUICulture = SettingsHelper.GetCultureInfo(SceneState.GetSettings());
        // Copying both cultures into the DefaultThread* properties makes threads that set no
        // culture of their own, such as the update-check thread, use the same cultures.
        CultureInfo.DefaultThreadCurrentCulture = Thread.CurrentThread.CurrentCulture;
        CultureInfo.DefaultThreadCurrentUICulture = Thread.CurrentThread.CurrentUICulture;
    }

    public static void StartUpdateCheck()
    {
        if (SceneState.GetSettings().CheckForUpdates)
        {
            Thread thread = new Thread(SceneState.CheckForUpdates);
            thread.Name = "CheckUpdates";
            // A background thread does not keep the process alive, so an unfinished check never
            // holds up exit.
            thread.IsBackground = true;
            thread.Start();
        }
    }

    public static void InitializeNativeApp(nint a)
    {
        // Skipped in console mode. Any exception from InitializeSiApp is shown through the error
        // logger and not rethrown, which leaves isInitialized at its previous value.
        if (consoleMode)
            return;
        try
        {
            SiAppBridge.isInitialized = SiAppBridge.InitializeSiApp(a);
        }
        catch (Exception ex)
        {
            GetErrorLogger().ShowError("SiApp Init failed:\n" + ex.Message);
        }
    }

    public static void Noop()
    {
    }

    /// <summary>
    /// Appends to the current lists, so each call adds every entry again. Tool, service and
    /// resource lists keep insertion order; startup, printer and device lists are sorted by
    /// GetSlug().
    /// </summary>
    public static void BuildLinkLists()
    {
        GetResourceLinks().Add(new TemplateEntry("Elbevexnet", ""));
        GetMachineLinks().Add(new TemplateEntry("French", "fr"));
        GetMachineLinks().Add(new TemplateEntry("English", "en"));
        GetMachineLinks().Add(new TemplateEntry("German", "de"));
        GetMachineLinks().Add(new TemplateEntry("Italian", "it"));
        GetMachineLinks().Add(new TemplateEntry("Russian", "ru"));
        GetMachineLinks().Add(new TemplateEntry("Czech", "cs"));
        GetMachineLinks().Add(new TemplateEntry("Polish", "pl"));
        GetMachineLinks().Add(new TemplateEntry("Chinese", "zh"));
        // OrderBy is stable, so entries with equal slugs keep their insertion order. The sorted
        // copy replaces the list through the setter.
        List<TemplateEntry> list1 = GetMachineLinks().OrderBy(a => a.GetSlug()).ToList();
        SetMachineLinks(list1);
        // Inserted after the sort, so the "auto" entry, titled with ColorPalette.GetMissingText(),
        // stays at index 0 whatever the slugs are.
        GetMachineLinks().Insert(0, new TemplateEntry(ColorPalette.GetMissingText(), "auto"));
        GetProfileLinks().Add(new TemplateEntry("French", "fr"));
        GetProfileLinks().Add(new TemplateEntry("English", "en"));
        GetProfileLinks().Add(new TemplateEntry("German", "de"));
        GetProfileLinks().Add(new TemplateEntry("Italian", "it"));
        GetProfileLinks().Add(new TemplateEntry("Russian", "ru"));
        GetProfileLinks().Add(new TemplateEntry("Czech", "cs"));
        GetProfileLinks().Add(new TemplateEntry("Polish", "pl"));
        GetProfileLinks().Add(new TemplateEntry("Japanese", "ja"));
        GetProfileLinks().Add(new TemplateEntry("Chinese", "zh"));
        GetProfileLinks().Add(new TemplateEntry("Chinese-TW", "zh-rTW"));
        GetProfileLinks().Add(new TemplateEntry("Korean", "ko"));
        List<TemplateEntry> list2 = GetProfileLinks().OrderBy(a => a.GetSlug()).ToList();
        SetProfileLinks(list2);
        GetProfileLinks().Insert(0, new TemplateEntry(ColorPalette.GetMissingText(), "auto"));
        GetStartupLinks().Add(new TemplateEntry("English", "en"));
        GetStartupLinks().Add(new TemplateEntry("German", "de"));
        GetStartupLinks().Add(new TemplateEntry("Italian", "it"));
        GetStartupLinks().Add(new TemplateEntry("Russian", "ru"));
        GetStartupLinks().Add(new TemplateEntry("Czech", "cs"));
        List<TemplateEntry> list3 = GetStartupLinks().OrderBy(a => a.GetSlug()).ToList();
        SetStartupLinks(list3);
        GetToolLinks().Add(new TemplateEntry("CS", "Czech"));
        GetToolLinks().Add(new TemplateEntry("Polish", "PL"));
        GetToolLinks().Add(new TemplateEntry("CZ", "Czech"));
        GetPrinterLinks().Add(new TemplateEntry("DE_DE", "de-DE"));
        GetPrinterLinks().Add(new TemplateEntry("EN_US", "en-US"));
        GetPrinterLinks().Add(new TemplateEntry("IT_IT", "it-IT"));
        GetPrinterLinks().Add(new TemplateEntry("RU_RU", "ru-RU"));
        List<TemplateEntry> list4 = GetPrinterLinks().OrderBy(a => a.GetSlug()).ToList();
        SetPrinterLinks(list4);
        GetServiceLinks().Add(new TemplateEntry("EN_US", "en-US"));
        GetDeviceLinks().Add(new TemplateEntry("English", "en"));
        GetDeviceLinks().Add(new TemplateEntry("Italian", "it"));
        GetDeviceLinks().Add(new TemplateEntry("DE_DE", "de-DE"));
        GetDeviceLinks().Add(new TemplateEntry("EN_US", "en-US"));
        GetDeviceLinks().Add(new TemplateEntry("IT_IT", "it-IT"));
        GetDeviceLinks().Add(new TemplateEntry("RU_RU", "ru-RU"));
        GetDeviceLinks().Add(new TemplateEntry("Russian", "ru"));
        List<TemplateEntry> list5 = GetDeviceLinks().OrderBy(a => a.GetSlug()).ToList();
        SetDeviceLinks(list5);
    }

    public static Guid GetAppGuid()
    {
        // A constant, so the data folder path comes out the same on every run.
        return new Guid("4C4BF09E-EE81-4ACA-AF5F-BAC80952FE29");
    }

    public static string GetDataFolder()
    {
        Guid appGuid = GetAppGuid();
        string folderPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
        // Windows uses ApplicationData; other systems use LocalApplicationData.
        if (!PlatformChecks.IsWindows())
            folderPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
        // The result is that folder, then the upper-cased ColorPalette.GetDownloadFolder() text,
        // then the upper-cased GUID in hyphenated "D" form, ending in a separator. It passes
        // through FileSystemHelper.EnsureDirectory, and the Temp and Logs helpers append to it.
        return FileSystemHelper.EnsureDirectory(string.Format("{0}" + FileSystemHelper.GetSeparator() + "/{1}/{2}" + FileSystemHelper.GetSeparator(), folderPath, ColorPalette.GetDownloadFolder().ToString().ToUpper(), appGuid.ToString("D").ToUpper()));
    }

    public static string GetSettingsFilePath()
    {
        // Returns the Temp subfolder of the data folder, ending in a separator; no file name is
        // added.
        return GetDataFolder() + "Temp" + FileSystemHelper.GetSeparator();
    }

    public static string GetLogFilePath()
    {
        return GetDataFolder() + "Logs" + FileSystemHelper.GetSeparator();
    }

    public static string GetExecutableDirectory()
    {
        // Throws when there is no entry assembly or when its location gives no directory.
        return Path.GetDirectoryName(Assembly.GetEntryAssembly()?.Location) ?? throw new Exception("Failed to get application path");
    }

    public static string GetModulesDirectory()
    {
        // The folder that ResolveAssembly probes for assemblies.
        return FileSystemHelper.JoinPaths(new string[] { GetExecutableDirectory(), "dotnet" });
    }

    public static void Exit()
    {
        // The SDK stop callback and autosave cleanup run before either exit path.
        ColorPalette.atms?.Invoke(GetAppController().__nd841bfa17c221ee00323afb9());
        AutoSave.Cleanup();
        // Console mode prints the line and ends the process at once with exit code 0. GUI mode
        // only asks the main window to close, if one is set, and returns.
        if (consoleMode)
        {
            LogConsole("Hit escape key to exit...");
            Environment.Exit(0);
        }
        else
        {
            GetMainWindow()?.CloseWindow();
        }
    }

    public static void ShutdownApp()
    {
        // Disposes the window, if any, before closing SiApp and calling the controller, then sends
        // the window message last. The controller must be set, or the third step throws.
        GetMainWindow()?.DisposeWindow();
        SiAppBridge.CloseSiApp();
        GetAppController().__n828f58ff958df383c8459761();
        WindowMessenger.SendMessageToWindow(1127);
    }

    public static void LogConsole(string a)
    {
        // Does nothing outside console mode; ReadConsole likewise returns null there without
        // reading stdin.
        if (consoleMode)
            Console.WriteLine(a);
    }

    public static string? ReadConsole()
    {
        return consoleMode ? Console.ReadLine() : null;
    }

    private static Assembly? ResolveAssembly(object a, ResolveEventArgs d)
    {
        GetModulesDirectory();
        string path = Path.Combine(GetModulesDirectory(), new AssemblyName(d.Name).Name + ".dll");
        return File.Exists(path) ? Assembly.LoadFrom(path) : null;
    }
}
