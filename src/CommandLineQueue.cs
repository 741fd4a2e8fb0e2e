/*
 * Turns startup arguments and console lines into argument arrays and runs them one at a time.
 * EnqueueArguments splits the arguments into groups, each starting with a known element or
 * registry command name, and puts them on a static queue. RunLoop runs that queue first and then
 * reads console lines until input ends, handing each one to ParseLine. ExecuteCommand resolves the
 * name and runs the element; when the element reports background work, it blocks until the active
 * workspace stops running.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

internal sealed class CommandLineQueue
{
    private static bool bannerShown = false;
    private static Queue<string[]> pending = new Queue<string[]>();

    public static void EnqueueArguments(string[] args)
    {
        // Example: for args a x b where only a and b are known names, the groups [a, x] and [b]
        // are queued. Arguments before the first known name are logged and dropped.
        Queue<string> remaining = new Queue<string>(args);
        List<string> current = new List<string>();
        while (remaining.Count > 0)
        {
            string arg = remaining.Dequeue();
            if (AppHost.FindElement(arg) != null || CommandRegistry.FindCommandById(arg) != null)
            {
                if (current.Count > 0)
                {
                    pending.Enqueue(current.ToArray());
                    current = new List<string>();
                }
                current.Add(arg);
            }
            else if (current.Count > 0)
            {
                current.Add(arg);
            }
            else
            {
                AppStartup.LogConsole(EncodedStringTable.LookupString(-2032523072) + arg);
            }
        }
        if (current.Count > 0)
        {
            pending.Enqueue(current.ToArray());
        }
    }

    public static void RunLoop()
    {
        // The flag is static, so the banner is logged once per process even if RunLoop is entered
        // again.
        if (!bannerShown)
        {
            bannerShown = true;
            AppStartup.LogConsole(EncodedStringTable.LookupString(-2032523457));
        }
        while (true)
        {
            // Queued groups always run before console input is read.
            if (pending.Count > 0)
            {
                ExecuteCommand(pending.Dequeue());
            }
            else
            {
                string line = Console.ReadLine();
                // ReadLine returns null at end of input, and that is the loop's only exit.
                if (line == null)
                {
                    return;
                }
                ParseLine(line);
            }
        }
    }

    public static void ParseLine(string line)
    {
        if (string.IsNullOrEmpty(line))
        {
            AppStartup.LogConsole(EncodedStringTable.LookupString(-2032523418));
            return;
        }
        // A line of only spaces passes the empty check above but splits into nothing, so it gets
        // the same message.
        if (line.Split(' ', StringSplitOptions.RemoveEmptyEntries).Length == 0)
        {
            AppStartup.LogConsole(EncodedStringTable.LookupString(-2032523418));
            return;
        }
        string command = string.Empty;
        List<string> args = new List<string>();
        string current = string.Empty;
        bool hasCommand = false;
        bool inQuotes = false;
        // A space outside quotes ends a token, and quote characters toggle quoting and are
        // dropped. Example: run "a b" c gives command run with arguments "a b" and "c". Two spaces
        // in a row add an empty argument, and a leading space makes the command empty.
        for (int i = 0; i < line.Length; i++)
        {
            char c = line[i];
            if (c == ' ' && !inQuotes)
            {
                if (!hasCommand)
                {
                    hasCommand = true;
                    command = current;
                }
                else
                {
                    args.Add(current);
                }
                current = string.Empty;
            }
            else if (c == '"')
            {
                inQuotes = !inQuotes;
            }
            else
            {
                current += c;
            }
        }
        // An unclosed quote rejects the whole line without running anything.
        if (inQuotes)
        {
            AppStartup.LogConsole(EncodedStringTable.LookupString(-2032523425));
            return;
        }
        if (!hasCommand)
        {
            command = current;
        }
        else
        {
            args.Add(current);
        }
        // The command goes to index 0 so ExecuteCommand sees the same layout as a queued group.
        args.Insert(0, command);
        ExecuteCommand(args.ToArray());
    }

    public static void ExecuteCommand(string[] args)
    {
        string name = args[0];
        // The looked-up suffix is appended once; a name that already ends with it is used as is.
        if (!name.EndsWith(EncodedStringTable.LookupString(-2032523339)))
        {
            name += EncodedStringTable.LookupString(-2032523339);
        }
        ElementBase2 element = AppHost.FindElement(name);
        // Names only the command registry holds (its CommandBase commands) go to its runner.
        if (element == null && CommandRegistry.FindCommandById(args[0]) != null)
        {
            CommandRunner.RunCommand(args);
            return;
        }
        if (element == null)
        {
            AppStartup.LogConsole(EncodedStringTable.LookupString(-2032523381));
            return;
        }
        // An element whose GetPreview() is false is not run; only a message naming it is logged.
        if (!element.GetPreview())
        {
            AppStartup.LogConsole(string.Concat(EncodedStringTable.LookupString(-2032523373), name, EncodedStringTable.LookupString(-2032523294)));
            return;
        }
        SceneState.VerifyLicense();
        AppStartup.LogConsole(EncodedStringTable.LookupString(-2032523326) + name);
        CommandResult result = element.Run(args.Skip(1).ToArray());
        AppStartup.LogConsole(EncodedStringTable.LookupString(-2032523736) + result.ToString());
        // Polls every 100 ms on the calling thread with no time limit, stopping when there is no
        // active workspace or the workspace reports it is not running.
        if (result == CommandResult.BackgroundWorkStarted)
        {
            bool waiting = true;
            while (waiting)
            {
                Thread.Sleep(100);
                if (SceneState.GetActiveWorkspace() == null)
                {
                    waiting = false;
                }
                else if (!SceneState.GetActiveWorkspace().IsRunning())
                {
                    waiting = false;
                }
            }
            AppStartup.LogConsole(EncodedStringTable.LookupString(-2032523721));
        }
    }
}
