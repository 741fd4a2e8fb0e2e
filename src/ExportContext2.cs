/// <summary>
/// Called when a background job (export, import, support generation, nesting...) ends:
/// whether it succeeded and a message to show (null when there is nothing to say).
/// </summary>
public delegate void ExportContext2(bool success, string message);
