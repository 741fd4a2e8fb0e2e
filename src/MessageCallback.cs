/// <summary>
/// Callback that reports a success flag. Data and message are optional and default to null.
/// </summary>
internal delegate void MessageCallback(bool success, object data = null, string message = null);
