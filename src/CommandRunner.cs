/// <summary>
/// Groups command-line arguments into per-command arrays, runs them first, and then runs lines read
/// from the console. EnqueueCommands fills the static _pending queue that ProcessCommands drains.
/// ParseAndRun turns a console line into the same array form (command id first, then its arguments)
/// that RunCommand takes. RunCommand looks up the id, executes the command, and blocks while any
/// background work it started is still running.
/// </summary>
internal sealed class CommandRunner {
    private static bool _bannerShown = false;
    private static System.Collections.Generic.Queue<string[]> _pending = new System.Collections.Generic.Queue<string[]>();
    public static void EnqueueCommands(string[] args) {
        System.Collections.Generic.Queue<string> remaining = new System.Collections.Generic.Queue<string>((System.Collections.Generic.IEnumerable<string>)args);
        System.Collections.Generic.List<string> current = new System.Collections.Generic.List<string>();
        while (remaining.Count > 0) {
            string arg = remaining.Dequeue();
            // A known id closes the current group and starts a new one. With a and b registered,
            // the arguments a x b queue the groups [a, x] and [b].
            if (CommandRegistry.FindCommandById(arg) != null) {
                if (current.Count > 0) {
                    _pending.Enqueue(current.ToArray());
                    current = new System.Collections.Generic.List<string>();
                }
                current.Add(arg);
            } else if (current.Count > 0) {
                current.Add(arg);
            } else {
                // An argument that comes before the first recognised id has no command to attach
                // to, so it is reported with a resource message and dropped.
                AppHost.WriteConsole(ResourceStrings.GetString(1582527819) + arg);
            }
        }
        // The last group has no following id to close it, so it is queued here.
        if (current.Count > 0) {
            _pending.Enqueue(current.ToArray());
        }
    }
    /// <summary>
    /// Runs queued commands before reading from the console. The banner shows only once. The
    /// method loops after every command until the console input ends.
    /// </summary>
    public static void ProcessCommands() {
        while (true) {
            if (!_bannerShown) {
                _bannerShown = true;
                AppHost.WriteConsole(ResourceStrings.GetString(1582527840));
            }
            if (_pending.Count > 0) {
                RunCommand(_pending.Dequeue());
            } else {
                // A null from ReadLine at end of input gets the same message as an empty line, and
                // ends the loop.
                string line = System.Console.ReadLine();
                ParseAndRun(line);
                if (line == null) {
                    return;
                }
            }
        }
    }
    public static void ParseAndRun(string line) {
        if (string.IsNullOrEmpty(line)) {
            AppHost.WriteConsole(ResourceStrings.GetString(1582527785));
            return;
        }
        // A line of only spaces passes IsNullOrEmpty but splits into zero parts, so it gets the
        // same message as an empty line.
        if (line.Split(' ', System.StringSplitOptions.RemoveEmptyEntries).Length == 0) {
            AppHost.WriteConsole(ResourceStrings.GetString(1582527785));
            return;
        }
        string commandId = string.Empty;
        System.Collections.Generic.List<string> arguments = new System.Collections.Generic.List<string>();
        string token = string.Empty;
        bool haveCommand = false;
        bool inQuotes = false;
        // Splits on spaces outside quotes. Quote marks only toggle the mode and are dropped, so
        // open "a b" c yields the id open and the arguments a b and c.
        for (int i = 0; i < line.Length; i++) {
            char c = line[i];
            if (c == ' ' && !inQuotes) {
                if (!haveCommand) {
                    haveCommand = true;
                    commandId = token;
                } else {
                    arguments.Add(token);
                }
                token = string.Empty;
            } else if (c == '"') {
                inQuotes = !inQuotes;
            } else {
                token += c;
            }
        }
        // An odd number of quote marks leaves the mode on at the end of the line, and the whole
        // line is rejected.
        if (inQuotes) {
            AppHost.WriteConsole(ResourceStrings.GetString(1582527936));
            return;
        }
        // No trailing space closes the final token. It becomes the id if the line had no unquoted
        // space, and otherwise the last argument.
        if (!haveCommand) {
            commandId = token;
        } else {
            arguments.Add(token);
        }
        arguments.Insert(0, commandId);
        RunCommand(arguments.ToArray());
    }
    public static void RunCommand(string[] args) {
        string commandId = args[0];
        // The suffix is added only when missing, so an id given with or without it reaches the
        // same registry lookup.
        if (!commandId.EndsWith(ResourceStrings.GetString(1582527902))) {
            commandId += ResourceStrings.GetString(1582527902);
        }
        CommandBase command = CommandRegistry.FindCommandById(commandId);
        if (command == null) {
            AppHost.WriteConsole(ResourceStrings.GetString(1582527884));
            return;
        }
        if (!command.GetIsLoaded()) {
            AppHost.WriteConsole(string.Concat(ResourceStrings.GetString(1582527924), commandId, ResourceStrings.GetString(1582527909)));
            return;
        }
        AppSettings.CheckServerLicense();
        AppHost.WriteConsole(string.Concat(ResourceStrings.GetString(1582528069), commandId));
        // The command receives every element after the id. args must hold at least one element.
        CommandResult result = command.Execute(System.Linq.Enumerable.ToArray<string>(System.Linq.Enumerable.Skip<string>((System.Collections.Generic.IEnumerable<string>)args, 1)));
        AppHost.WriteConsole(string.Concat(ResourceStrings.GetString(1582528115), result.ToString()));
        // Blocks this thread, polling every 100 ms until no active view exists or the active view
        // stops running. The next command waits until then.
        if (result == CommandResult.BackgroundWorkStarted) {
            bool waiting = true;
            while (waiting) {
                System.Threading.Thread.Sleep(100);
                if (AppSettings.GetActiveView() == null) {
                    waiting = false;
                } else if (!AppSettings.GetActiveView().IsRunning()) {
                    waiting = false;
                }
            }
            AppHost.WriteConsole(ResourceStrings.GetString(1582528024));
        }
    }
}
