/*
 * Callback that reports success, plus an optional message that defaults to null.
 */
#nullable enable

public delegate void NotifyHandler(bool success, string? message = null);
