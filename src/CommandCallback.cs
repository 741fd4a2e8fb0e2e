/// <summary>
/// Called when a background job ends: failed (or cancelled), the job's result object, and a message
/// (empty when all went well).
/// </summary>
public delegate void CommandCallback(bool failed, object result, string message);
