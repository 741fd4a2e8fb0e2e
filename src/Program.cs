/*
 * Starts the program by installing the crash handler and handing console-style arguments to
 * console mode. Otherwise it configures WinForms, builds the service objects, passes them to
 * AppStartup, applies the arguments and runs the main window's message loop.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

public static class Program
{
    [STAThread]
    public static void Main(string[] args)
    {
        // Exceptions no handler catches (any thread, console or window) go to the crash report.
        AppDomain.CurrentDomain.UnhandledException += CrashReporter.OnUnhandledException;
        if (AppStartup.IsConsoleRequest(args))
        {
            AppStartup.RunConsole(args);
            return;
        }
        RunApplication(args);
    }

    public static void RunApplication(string[] args)
    {
        // CatchException sends UI-thread exceptions to the ThreadException handler instead of
        // ending the process; WinForms accepts this mode only before the first window exists.
        Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);
        Application.ThreadException += CrashReporter.OnThreadException;

        DefaultFactory factory = new DefaultFactory();
        ControlFactory controlFactory = new ElementFactory();
        GlApi glApi = new GlCallRecorder();
        IStlSplitter splitter = new ItemPairCollector();
        ErrorLogger logger = new DefaultErrorLogger();

        // These global settings must come before any window is created, which is why they run
        // before startup builds the main form.
        Application.SetHighDpiMode(HighDpiMode.DpiUnaware);
        Application.EnableVisualStyles();
        Application.SetDefaultFont(new Font(EncodedStringTable.LookupString(-2032591408), 8.25f, FontStyle.Regular));
        Application.SetCompatibleTextRenderingDefault(false);

        AppStartup.ApplyPlatform(false);
        AppStartup.acly(factory, controlFactory, new CommandRouter(), new KeyConverter(), logger, glApi, splitter, default(FCore.WhiteLabel?));
        ConfigLoader.ProcessStartupArgs(args);

        MainForm mainForm = AppStartup.dialogFactory.CreateTimer();
        AppStartup.SetMainWindow(new DocumentManager(mainForm));
        Application.Run((Form)(CursorFactory)(object)mainForm);
    }
}
