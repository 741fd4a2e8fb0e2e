using System;

/// <summary>
/// Thrown when text a user typed cannot be used (a value out of range or of the wrong form); the
/// message says what is wrong.
/// </summary>
internal sealed class InvalidInputException : Exception
{
    public InvalidInputException(string message)
        : base(message)
    {
    }
}
