/*
 * Adds a machine by its id. Execute parses the arguments, and AddMachine starts a download through
 * ProjectActions, then blocks the calling thread until the download's completion callback has run.
 * AddMachineState is the state both sides share: OnComplete wraps the outcome in an ApplyWorker,
 * runs its Apply through Profiler.Invoke and only then clears isPending. Apply stores, initializes
 * and registers the machine, so AddMachine reports success only if Machine has been set by then.
 * LogSink forwards download messages to the application log.
 */
using System;
using FCore;
using FCore.pelleria;

internal sealed class AddMachineCommand : CommandBase
{
    [Serializable]
    private sealed class LogSink
    {
        /// <summary>
        /// Created on the first AddMachine call and reused after that, so every download gets the
        /// same delegate.
        /// </summary>
        public static LogCallback SharedSink;

        public static readonly LogSink Instance;

        /// <summary>
        /// Only the message reaches the log; progress, max and details are dropped.
        /// </summary>
        internal void WriteLine(string message, int progress, int max, string details)
        {
            AppHost.Log(message);
        }

        static LogSink()
        {
            Instance = new LogSink();
        }
    }

    private sealed class ApplyWorker
    {
        public bool isError;

        public string errorText;

        public object machineObject;

        public AddMachineState holder;

        internal void Apply()
        {
            // On failure Machine stays null, which AddMachine turns into CommandResult.Error.
            if (isError)
            {
                if (!string.IsNullOrEmpty(errorText))
                {
                    AppHost.Log(errorText);
                }
                return;
            }
            holder.Machine = (Machine)machineObject;
            holder.Machine.Initialize();
            // A non-empty validation message is only logged; the machine is still added and
            // selected.
            string text = AppHost.GetSliceFormatRegistry().Validate(holder.Machine.SliceFormatId);
            if (!string.IsNullOrEmpty(text))
            {
                AppHost.Log(text);
            }
            AppSettings.GetSettings().Machines2.Add(holder.Machine);
            AppSettings.SelectMachine(holder.Machine);
        }
    }

    private sealed class AddMachineState
    {
        public Machine Machine;

        public bool isPending;

        internal void OnComplete(bool failed, object result, string error)
        {
            ApplyWorker worker = new ApplyWorker();
            worker.holder = this;
            worker.isError = failed;
            worker.errorText = error;
            worker.machineObject = result;
            Profiler.Invoke(worker.Apply);
            // Cleared only after Invoke returns, which ends the wait loop in AddMachine.
            isPending = false;
        }
    }

    public AddMachineCommand()
        : base(ResourceStrings.GetString(1582373911))
    {
        SetCommandKey(ResourceStrings.GetString(1582373911));
        SetHelpKey(ResourceStrings.GetString(1582373911));
        SetDisabled(disable: false);
        SetSlicerCommand(isSlicerCommand: true);
        SetMinimumArguments(1);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override string Code()
    {
        return ResourceStrings.GetString(1582373911);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override string Description()
    {
        return ResourceStrings.GetString(1582373911);
    }

    protected override void OnChanged(EventArgs e)
    {
        base.OnChanged(e);
    }

    public CommandResult AddMachine(MachineArguments settings)
    {
        AddMachineState state = new AddMachineState();
        state.isPending = true;
        new ProjectActions().DownloadMachine(1, settings.MachineId, true, LogSink.SharedSink ?? (LogSink.SharedSink = LogSink.Instance.WriteLine), state.OnComplete);
        // Polls every 100 ms with no timeout, so the call returns only after OnComplete has
        // cleared the flag.
        while (state.isPending)
        {
            System.Threading.Thread.Sleep(100);
        }
        if (state.Machine == null)
        {
            return CommandResult.Error;
        }
        AppHost.Log(state.Machine.Id.ToString() + ResourceStrings.GetString(1582503020) + state.Machine.Name + ResourceStrings.GetString(1582373946));
        return CommandResult.Success;
    }

    public override CommandResult Execute(params string[] args)
    {
        MachineArguments arguments = new MachineArguments();
        if (!arguments.Parse(args))
        {
            return CommandResult.InvalidArguments;
        }
        return AddMachine(arguments);
    }

    public override void Commit()
    {
        MachineArguments arguments = new MachineArguments();
        // Prints the command name with a resource substring removed, then a separator string and
        // the usage text of a fresh MachineArguments.
        AppHost.Log(GetCommandName().Replace(ResourceStrings.GetString(1582527902), string.Empty) + ResourceStrings.GetString(1582503020) + arguments.GetUsage());
    }
}
