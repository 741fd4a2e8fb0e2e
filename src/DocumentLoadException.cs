using System;

/// <summary>
/// A project document could not be read; the message says why.
/// </summary>
public sealed class DocumentLoadException : Exception
{
    public DocumentLoadException(string message)
        : base(message)
    {
    }

    public DocumentLoadException(string message, Exception inner)
        : base(message, inner)
    {
    }
}
