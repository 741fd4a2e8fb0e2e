/*
 * Disposable project session with a modified flag, file path, title, description, warnings and
 * export items, plus profile and machine callbacks that ExportJob also takes explicitly.
 */
#nullable enable
using System;
using System.Collections.Generic;

internal interface IProjectSession : IDisposable
{
    bool IsModified();
    CommandCallback GetProfile();
    void SetProfile(CommandCallback profile);
    LogCallback GetMachine();
    void SetMachine(LogCallback machine);
    /// <summary>
    /// Takes the item, the target folder and the file name, and returns a string.
    /// </summary>
    string ExportJob(ExportItem item, string folder, string fileName, CommandCallback profile, LogCallback machine);
    void Close();
    string GetFilePath();
    void SetFilePath(string path);
    string GetTitle();
    void SetTitle(string title);
    void Save();
    List<ExportItem> GetItems();
    string GetDescription();
    List<string> GetWarnings();
    string ResolvePath(string path);
}
