/*
 * Defines a settings list item that also carries a grid position, a group, a label and a tooltip,
 * and a base class for work that runs either on the caller's thread or on a background thread. A
 * task's Run clears the failed flag, sets the running flag and calls RunCore. RunCore calls
 * PrepareRun, then Execute, which by default calls DoWork. An exception whose exact type is
 * registered becomes a formatted message passed to the result or completion callback. Otherwise a
 * silent task reports a generic failure text, and any other task rethrows the exception. Text
 * lines collected during the work are sent to the application logger by PublishCommands.
 */
using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using System.Threading;

/// <summary>
/// A ListItemBase that also stores a column, row and group index plus label and tooltip text. The
/// constructor passes the key, text, owner and section to the base and stores the rest through the
/// properties.
/// </summary>
internal sealed class ListItem : ListItemBase
{
    private int column;
    private int row;
    private int group;
    private string label;
    private string tooltip;
    public int Column
    {
        get
        {
            return column;
        }

        set
        {
            column = value;
        }
    }

    public int Row
    {
        get
        {
            return row;
        }

        set
        {
            row = value;
        }
    }

    public int Group
    {
        get
        {
            return group;
        }

        set
        {
            group = value;
        }
    }

    public string Label
    {
        get
        {
            return label;
        }

        set
        {
            label = value;
        }
    }

    public string Tooltip
    {
        get
        {
            return tooltip;
        }

        set
        {
            tooltip = value;
        }
    }

    public ListItem(
        string key,
        string text,
        SettingOwner owner,
        SettingSection section,
        int columnIndex,
        int rowIndex,
        int groupIndex,
        string labelText,
        string tooltipText
    )
        : base(
            key,
            text,
            owner,
            section
        )
    {
        Column = columnIndex;
        Row = rowIndex;
        Group = groupIndex;
        Label = labelText;
        Tooltip = tooltipText;
    }
}
public abstract partial class BackgroundTask : IComputeJob, IDisposable
{
    /// <summary>
    /// Set by Abort and by RunCore when a registered exception type is caught; cleared at the start
    /// of each Run.
    /// </summary>
    protected bool failedFlag;

    /// <summary>
    /// Set to true by Run and back to false by Abort.
    /// </summary>
    protected bool runningFlag;

    /// <summary>The failed (cancelled) and running flags under the names the tasks use.</summary>
    protected bool Failed { get => failedFlag; set => failedFlag = value; }

    protected bool IsJobRunning { get => runningFlag; set => runningFlag = value; }

    /// <summary>The completion callback under the name the exporters use.</summary>
    protected NotifyHandler CompletionCallback => callback;

    /// <summary>Writes a message of the task to the program's log.</summary>
    protected void Log(string message) => AppStartup.GetErrorLogger().LogInfo(message);

    /// <summary>
    /// Same as Log; both write an info entry.
    /// </summary>
    protected void AddInfo(string message) => Log(message);

    /// <summary>
    /// Holds the argument of the last Run call; true means RunCore ran on the calling thread before
    /// Run returned.
    /// </summary>
    public bool runSynchronously;

    /// <summary>
    /// Filled by RunCore for a registered exception: the mapped text, a blank line, then the
    /// exception's own message.
    /// </summary>
    protected string errorMessage;

    public NotifyHandler callback;
    private LogCallback context;
    private bool silent;

    protected virtual void Execute()
    {
        DoWork();
    }

    // Execute under the name many tasks override.
    protected virtual void DoWork()
    {
    }

    /// <summary>
    /// Joined into a single trace entry by PublishCommands.
    /// </summary>
    protected List<string> preCommands = new List<string>();

    protected List<string> postCommands = new List<string>();

    /// <summary>
    /// Each entry is sent to Notify on its own, right after the first-to-select text.
    /// </summary>
    protected List<string> fallbackCommands = new List<string>();

    /// <summary>The warnings list (published as one warning by PublishCommands), under the name the importers use.</summary>
    protected List<string> Warnings => postCommands;

    /// <summary>
    /// Looked up with the exception's exact runtime type, so a subclass of a registered type does
    /// not match and takes the silent or rethrow path.
    /// </summary>
    private Dictionary<Type, string> errorMessagesByType = new Dictionary<Type, string>();

    public BackgroundTask(NotifyHandler notifyHandler, LogCallback logCallback)
    {
        callback = notifyHandler;
        SetContext(logCallback);
        // Reads the active job (as BackgroundJob reads the scene's); a running job is not ended by a new task.
        AppSettings.ResetTaskState();
    }

    public LogCallback GetContext()
    {
        return context;
    }

    public void SetContext(
        LogCallback value
    )
    {
        context = value;
    }

    public Dictionary<Type, string> GetErrorMessagesByType()
    {
        return errorMessagesByType;
    }

    public void SetErrorMessagesByType(
        Dictionary<Type, string> value
    )
    {
        errorMessagesByType = value;
    }

    public bool GetSilent()
    {
        return silent;
    }

    public void SetSilent(
        bool value
    )
    {
        silent = value;
    }

    /// <summary>
    /// Resets both flags before starting, so a task object can be run again. When the argument is
    /// true, RunCore runs inline and Run returns only after the work ends. Otherwise RunCore runs
    /// on a new background thread, which does not keep the process alive on exit.
    /// </summary>
    public virtual void Run(bool thread = false)
    {
        runSynchronously = thread;
        runningFlag = true;
        failedFlag = false;
        if (runSynchronously)
        {
            RunCore();
            return;
        }

        new Thread(RunCore)
        {
            IsBackground = true
        }.Start();
    }

    /// <summary>
    /// Changes only the flags and writes a debug line; the running work is not interrupted and
    /// stops early only if it checks IsFailed or the delegate from CreateFailedCheck.
    /// </summary>
    public virtual void Abort()
    {
        failedFlag = true;
        runningFlag = false;
        DebugDrawing.LogDebugMessage(ResourceStrings.GetString(1582504213) + GetType().Name);
    }

    public virtual bool IsRunning()
    {
        return runningFlag;
    }

    public virtual bool IsFailed()
    {
        return failedFlag;
    }

    /// <summary>
    /// The returned delegate reads the flag at each call, so it reports an Abort that happens after
    /// it was created.
    /// </summary>
    public Func<bool> CreateFailedCheck()
    {
        return CheckFailed;
    }

    public virtual void PrepareRun()
    {
        AppHost.PrepareWork();
    }

    public virtual void OnRunFinished()
    {
    }

    /// <summary>
    /// PrepareRun is called outside the try, so an exception from it is not caught or mapped here.
    /// </summary>
    private void RunCore()
    {
        PrepareRun();
        try
        {
            Execute();
        }
        catch (Exception ex)
        {
            // A registered type is reported and ends the run here, so OnRunFinished is skipped in
            // this case.
            if (GetErrorMessagesByType().ContainsKey(ex.GetType()))
            {
                string message = GetErrorMessagesByType()[ex.GetType()];
                // For example, a registered text "Read failed" and an exception message "Disk
                // full" give "Read failed", an empty line, then "Disk full".
                errorMessage = message + Environment.NewLine + Environment.NewLine + ex.Message;
                failedFlag = true;
                // A ComputeTask reports through its ResultCallback, with true as the first
                // argument; every other task reports through the completion callback with false.
                if (this is ComputeTask computeTask)
                {
                    computeTask.ResultCallback?.Invoke(true, null, errorMessage);
                }
                else
                {
                    callback?.Invoke(false, errorMessage);
                }

                return;
            }

            // The silent path reports a generic failure text and then falls through, so
            // OnRunFinished still runs.
            if (GetSilent())
            {
                if (this is ComputeTask computeTask)
                {
                    computeTask.ResultCallback?.Invoke(true, null, ResourceStrings2.TaskFailedText());
                }
                else
                {
                    callback?.Invoke(false, ResourceStrings2.TaskFailedText());
                }
            }
            else
            {
                // Rethrows the exception while keeping its original stack trace.
                ExceptionDispatchInfo.Capture(ex).Throw();
                throw;
            }
        }

        // Reached after a normal Execute or a silent failure.
        OnRunFinished();
    }

    public void AddPreCommand(
        string command
    )
    {
        preCommands.Add(command);
    }

    public void AddPostCommand(
        string command
    )
    {
        postCommands.Add(command);
    }

    public void AddFallbackCommand(
        string command
    )
    {
        fallbackCommands.Add(command);
    }

    /// <summary>
    /// The given text is always notified first, then each fallback entry in order. The pre and post
    /// lists are each joined into one entry, the pre list as a trace and the post list (Warnings)
    /// as a warning. Empty lists produce no entry. None of the lists is cleared, so calling this
    /// again repeats the output.
    /// </summary>
    public void PublishCommands(
        string firstToSelect
    )
    {
        AppHost.GetLogger().Notify(firstToSelect);
        if (fallbackCommands.Count > 0)
        {
            foreach (string item in fallbackCommands)
            {
                AppHost.GetLogger().Notify(item);
            }
        }

        if (preCommands.Count > 0)
        {
            AppHost.GetLogger().Trace(StringUtils.JoinLines(preCommands, ResourceStrings.GetString(1582502986)));
        }

        if (postCommands.Count > 0)
        {
            AppHost.GetLogger().Warn(StringUtils.JoinLines(postCommands, ResourceStrings.GetString(1582502986)));
        }
    }

    public void Dispose()
    {
    }

    /// <summary>
    /// Backs the delegate returned by CreateFailedCheck.
    /// </summary>
    private bool CheckFailed()
    {
        return failedFlag;
    }
}
