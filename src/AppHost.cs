using System.Diagnostics;
using System.Reflection;

/// <summary>
/// Static service locator of the AppHost layer. The services are the ones the start chain hands to
/// AppStartup (dialog factory, control factory, error logger, GL api, splitter) plus the main window
/// and the tool host once they exist; further services are registered by name with Register.
/// Members whose callers use names no single program type declares are typed dynamic: the call goes
/// to whatever object was registered for the slot.
/// </summary>
internal static partial class AppHost
{
    private static readonly Dictionary<string, object> services = new Dictionary<string, object>(StringComparer.Ordinal);
    private static readonly object gate = new object();
    private static ToolHostController toolHost;
    private static ApplicationLicense license = new ApplicationLicense();
    private static bool closing;
    private static bool initialized;
    private static nint windowHandle;

    /// <summary>Id of the thread that owns the windows (the thread that ran Initialize).</summary>
    public static int UiThreadId = Thread.CurrentThread.ManagedThreadId;

    /// <summary>The element that last raised a change while notifying (set by ElementBase2.OnChanged).</summary>
    public static ElementBase2 LastChangedElement;

    /// <summary>Licence key given on the command line (unattended activation), or null.</summary>
    public static string LicenseKeyArgument;

    /// <summary>Run mode handed to the licence client: 0 GUI, 1 console, 2 embedded.</summary>
    public static int RunMode => IsEmbedded ? 2 : AppStartup.consoleMode ? 1 : 0;

    public static bool IsEmbedded { get; set; }

    public static bool IsDeveloperMode { get; set; }

    public static bool Unattended { get; set; }

    public static bool UseGL41 { get; set; }

    public static bool IsLegacyContext { get; set; }

    public static bool IsPickPass { get; set; }

    public static bool IsClosing => closing;

    public static bool IsConsoleMode => AppStartup.consoleMode;

    /// <summary>True in console mode: progress and waits go to the console instead of the view.</summary>
    public static bool RunsInConsole => AppStartup.consoleMode;

    /// <summary>True when the program runs with its windows (not in console mode).</summary>
    public static bool HasWindows => !AppStartup.consoleMode;

    public static string OsName => Environment.OSVersion.Platform.ToString();

    public static Version OsVersion => Environment.OSVersion.Version;

    // ---- registration -------------------------------------------------------------------------

    /// <summary>Registers a service object under the name its callers use (AppHost.&lt;name&gt;).</summary>
    public static void Register(string name, object service)
    {
        lock (gate)
        {
            services[name] = service;
        }
    }

    public static void Register(object service, params string[] names)
    {
        foreach (string name in names)
            Register(name, service);
    }

    /// <summary>The service registered under the name, or null.</summary>
    public static object FindService(string name)
    {
        lock (gate)
        {
            return services.TryGetValue(name, out object service) ? service : null;
        }
    }

    /// <summary>The service registered under the name; a logging stand-in when there is none.</summary>
    public static object GetService(string name)
    {
        return FindService(name) ?? new MissingService(name);
    }

    public static void SetToolHost(ToolHostController host)
    {
        toolHost = host;
    }

    public static void SetLicense(ApplicationLicense value)
    {
        license = value ?? new ApplicationLicense();
    }

    private static dynamic Controls2() => AppStartup.notifier;

    private static dynamic Dialogs2() => AppStartup.dialogFactory;

    private static dynamic GlService() => AppStartup.GetThemeManager();

    private static GlCommandSink drawSink;

    /// <summary>The draw sink over the start's GlApi (GlCommandSink: the GL calls under the sink's names), made once per GlApi.</summary>
    private static IDrawCommandSink DrawSinkService()
    {
        GlApi gl = AppStartup.GetThemeManager();
        if (gl == null)
            return null;
        if (drawSink?.Api != gl)
            drawSink = new GlCommandSink(gl);
        return drawSink;
    }

    private static dynamic LoggerService() => AppStartup.GetErrorLogger();

    // ---- typed services -----------------------------------------------------------------------

    public static ILogger GetLogger() => AppStartup.GetErrorLogger();

    public static ToolHostController GetToolHost() => toolHost;

    public static ApplicationLicense GetLicense() => license;

    public static IFileLoader GetNotifications() => FindService("GetNotifications") as IFileLoader;

    public static IImageStore GetImageStore() => FindService("GetImageStore") as IImageStore;

    public static string GetLicenseKeyArgument() => LicenseKeyArgument;

    public static bool IsUiThread() => Thread.CurrentThread.ManagedThreadId == UiThreadId;

    /// <summary>True once the main window exists and the program is not closing (GL work may run).</summary>
    public static bool IsGlReady() => initialized && !closing;

    // ---- start and end ------------------------------------------------------------------------

    /// <summary>Called by the tool host when the main window is up: records the window and UI thread.</summary>
    public static void Initialize(nint handle)
    {
        windowHandle = handle;
        UiThreadId = Thread.CurrentThread.ManagedThreadId;
        initialized = true;
        // The window exists now: finish the start (settings error, settings applied, native bridge).
        AppStartup.Shutdown(handle);
    }

    public static void EnsureInitialized()
    {
        if (!initialized)
        {
            UiThreadId = Thread.CurrentThread.ManagedThreadId;
            initialized = true;
        }
    }

    public static nint GetWindowHandle() => windowHandle;

    public static void OnToolbarsBuilt()
    {
        Trace.WriteLine("AppHost: toolbars built");
    }

    public static void OnPanelsCreated()
    {
        Trace.WriteLine("AppHost: panels created");
    }

    /// <summary>Creates the default toolbars of the settings when they have none.</summary>
    public static void CreateDefaultToolBars(FCore.code.PelleRia settings)
    {
        CommandRegistry.EnsureToolbars(settings);
    }

    /// <summary>Applies loaded settings to the registered commands (visibility and licence rules).</summary>
    public static void ApplyCommandVisibility(FCore.code.PelleRia settings)
    {
        CommandRegistry.ApplyVisibilityRules();
    }

    public static void SetContextCallback(object callback)
    {
        Register("ContextCallback", callback);
    }

    public static void ShowModal(object dialog)
    {
        if (dialog is System.Windows.Forms.Form form)
            form.ShowDialog();
        else
            ((dynamic)dialog).ShowDialog();
    }

    public static void Refresh()
    {
        MessageBus.GetInstance().Publish(new RefreshRequest());
    }

    public static void PrepareWork()
    {
        Directory.CreateDirectory(GetTempFolder());
    }

    /// <summary>Stops background services: auto save and the update/licence timers.</summary>
    public static void StopServices()
    {
        AutoSave.Cleanup();
    }

    /// <summary>Ends the program after a fatal message (licence expired, settings unusable).</summary>
    public static void Shutdown()
    {
        closing = true;
        StopServices();
        if (AppStartup.consoleMode)
            Environment.Exit(1);
        System.Windows.Forms.Application.Exit();
    }

    public static void Exit()
    {
        closing = true;
        AppStartup.Exit();
    }

    public static void CloseProgram()
    {
        closing = true;
        AppStartup.ShutdownApp();
        if (!AppStartup.consoleMode)
            System.Windows.Forms.Application.Exit();
    }

    /// <summary>Shows the licence agreement was accepted: saves the settings.</summary>
    public static void ajsc()
    {
        SettingsManager.SaveSettings(SceneState.GetSettings(), string.Empty);
    }

    /// <summary>Ends the active pick: clears the hover state and redraws.</summary>
    public static void EndPick()
    {
        MessageBus.GetInstance().Publish(new RefreshRequest());
    }
}
