/// <summary>
/// Callback that receives a message, current and total counts, and a detail string.
/// </summary>
public delegate void LogCallback(string message, int current, int total, string detail);
