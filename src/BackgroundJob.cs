/*
 * Runs a subclass's Execute either on the caller's thread or on a new background thread, and keeps
 * running and failed flags that callers and the job's own loop poll to cancel. An exception whose
 * exact type is registered in the exception-message map becomes a combined error text sent through
 * the ContextBase Context callback when the job is one, else through the completion callback. Any
 * other exception is reported with a generic localized text when GetRethrowOnError returns true,
 * and is rethrown otherwise. Info, warning and error texts collected during the run are written to
 * the application error logger by WriteLog.
 */
using System;
using System.Collections.Generic;
using System.Threading;

public abstract class BackgroundJob : IProgressReporter, IComputeJob, IDisposable
{
    /// <summary>
    /// Doubles as the cancel request: Cancel sets it and Execute implementations are expected to
    /// poll it through StopRequested, HasFailed or GetFailureCheck.
    /// </summary>
    protected bool hasFailed;
    /// <summary>The failed (or cancelled) flag under the name the jobs poll.</summary>
    protected bool StopRequested { get => hasFailed; set => hasFailed = value; }
    protected bool isRunning;
    /// <summary>
    /// When true, Start2 runs the job on the caller's thread and returns only after Execute and its
    /// callbacks have finished.
    /// </summary>
    public bool runSynchronously;
    protected string errorMessage;
    public ExportContext2 completionCallback;
    private LogCallback logCallback;
    private bool rethrowOnError;

    protected abstract void Execute();

    /// <summary>Time spent building support meshes (the support generator's shared stopwatch).</summary>
    public static System.Diagnostics.Stopwatch MeshTimer => SupportGenerator.sharedStopwatch;

    protected List<string> infoMessages = new List<string>();
    protected List<string> warningMessages = new List<string>();
    protected List<string> Warnings => warningMessages;
    protected List<string> errorMessages = new List<string>();
    /// <summary>
    /// Keys are matched against ex.GetType() exactly, so a subclass of a registered exception type
    /// gets no entry and falls through to the generic path.
    /// </summary>
    private Dictionary<Type, string> exceptionMessages = new Dictionary<Type, string>();

    public BackgroundJob(ExportContext2 callback, LogCallback log)
    {
        completionCallback = callback;
        SetContext(log);
        SceneState.GetActiveWorkspace();
    }

    public LogCallback GetStatusCallback() => GetContext();

    public LogCallback GetContext()
    {
        return logCallback;
    }

    public void SetContext(LogCallback log)
    {
        logCallback = log;
    }

    public Dictionary<Type, string> GetExceptionMessages()
    {
        return exceptionMessages;
    }

    public void SetExceptionMessages(Dictionary<Type, string> messages)
    {
        exceptionMessages = messages;
    }

    public bool GetRethrowOnError()
    {
        return rethrowOnError;
    }

    public void SetRethrowOnError(bool value)
    {
        rethrowOnError = value;
    }

    /// <summary>
    /// Clears hasFailed on every start, so a Cancel issued before Start2 does not stop the run.
    /// IsBackground keeps the worker thread from holding the process open.
    /// </summary>
    public virtual void Start2(bool synchronous = false)
    {
        runSynchronously = synchronous;
        isRunning = true;
        hasFailed = false;
        if (runSynchronously)
        {
            RunJob();
            return;
        }
        new Thread(new ThreadStart(RunJob)) { IsBackground = true }.Start();
    }

    /// <summary>
    /// Only sets flags; a running Execute stops only at its next check of the failed flag.
    /// </summary>
    public virtual void Cancel()
    {
        hasFailed = true;
        isRunning = false;
        DebugDraw.LogMessage(EncodedStringTable.LookupString(-2032500775) + GetType().Name);
    }

    public virtual bool IsRunning()
    {
        return isRunning;
    }

    public virtual bool HasFailed()
    {
        return hasFailed;
    }

    /// <summary>
    /// The delegate reads the live field on each call, so code given it sees a Cancel made after it
    /// was handed out.
    /// </summary>
    public Func<bool> GetFailureCheck()
    {
        return new Func<bool>(CheckFailed);
    }

    /// <summary>
    /// Runs on the job's own thread before Execute, so the culture is applied to the thread that
    /// does the work.
    /// </summary>
    public virtual void OnStarting()
    {
        AppStartup.ApplyThreadCulture();
    }

    public virtual void OnCompleted()
    {
    }

    private void RunJob()
    {
        OnStarting();
        try
        {
            Execute();
        }
        catch (Exception ex)
        {
            isRunning = false;
            // Example: with an entry for IOException and an IOException thrown, the message is the
            // registered text, two newlines, then ex.Message.
            if (GetExceptionMessages().ContainsKey(ex.GetType()))
            {
                string text = GetExceptionMessages()[ex.GetType()];
                errorMessage = text + Environment.NewLine + Environment.NewLine + ex.Message;
                hasFailed = true;
                // ContextBase jobs get (true, null, text) on their Context; other jobs get (false,
                // text) on the completion callback.
                if (this is ContextBase contextBase)
                {
                    contextBase.Context?.Invoke(true, null, errorMessage);
                }
                else
                {
                    completionCallback?.Invoke(false, errorMessage);
                }
                // Returning here skips OnCompleted; the generic-report branch below falls through
                // to it.
                return;
            }
            if (GetRethrowOnError())
            {
                if (this is ContextBase contextBase)
                {
                    contextBase.Context?.Invoke(true, null, LocalizedStrings.LocalizedText2032498936());
                }
                else
                {
                    completionCallback?.Invoke(false, LocalizedStrings.LocalizedText2032498936());
                }
            }
            else
            {
                // A bare throw keeps the original stack trace; on a background thread the
                // exception leaves the thread unhandled.
                throw;
            }
        }
        OnCompleted();
    }

    public void AddInfo(string message)
    {
        infoMessages.Add(message);
    }

    public void AddWarning(string message)
    {
        warningMessages.Add(message);
    }

    public void AddError(string message)
    {
        errorMessages.Add(message);
    }

    public void WriteLog(string message)
    {
        // The message (the job's error text, none when it went well) is logged as an error first. Errors follow one entry each; info and
        // warnings are joined into a single entry apiece.
        AppStartup.GetErrorLogger().LogError(message);
        if (errorMessages.Count > 0)
        {
            foreach (string error in errorMessages)
            {
                AppStartup.GetErrorLogger().LogError(error);
            }
        }
        if (infoMessages.Count > 0)
        {
            AppStartup.GetErrorLogger().LogInfo(StringUtil.Join(infoMessages, EncodedStringTable.LookupString(-2032513267)));
        }
        if (warningMessages.Count > 0)
        {
            AppStartup.GetErrorLogger().LogWarning(StringUtil.Join(warningMessages, EncodedStringTable.LookupString(-2032513267)));
        }
    }

    // The same steps under IComputeJob's names, so a job can be the active job in AppSettings.
    void IComputeJob.Run(bool thread) => Start2(thread);

    void IComputeJob.Abort() => Cancel();

    bool IComputeJob.IsFailed() => HasFailed();

    void IComputeJob.PublishCommands(string message) => WriteLog(message);

    public void Dispose()
    {
    }

    /// <summary>
    /// Backs the delegate from GetFailureCheck.
    /// </summary>
    private bool CheckFailed()
    {
        return hasFailed;
    }
}
