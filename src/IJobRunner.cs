/*
 * A disposable runner that executes ConfigLine actions on input and output strings and reports
 * through message and log callbacks, keeping output, error and result text.
 */
using System;
using System.Collections.Generic;

internal interface IJobRunner : IDisposable
{
    bool IsRunning();
    MessageCallback GetCallback();
    void SetCallback(MessageCallback callback);
    LogCallback GetLogCallback();
    void SetLogCallback(LogCallback callback);
    /// <summary>
    /// Execute takes its own callbacks in addition to those stored by SetCallback and
    /// SetLogCallback, and it returns a string.
    /// </summary>
    string Execute(ConfigLine line, string input, string output, MessageCallback callback, LogCallback logCallback);
    void Start();
    string GetOutput();
    void SetOutput(string output);
    string GetError();
    void SetError(string error);
    void Stop();
    List<ConfigLine> GetActions();
    string GetResult();
    List<string> ListFiles();
    string Format(string text);
}
