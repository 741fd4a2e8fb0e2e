/*
 * STA entry point that passes its arguments straight to Program.Main.
 */
using System;

internal static partial class Launcher
{
    [STAThread]
    private static void Run(string[] args)
    {
        Program.Main(args);
    }
}
