using System;

/// <summary>Thrown by the triangulators when a polygon holds the same point twice.</summary>
[Serializable]
public sealed class DuplicatePointException : Exception
{
    public DuplicatePointException()
        : base("The polygon contains the same point more than once.")
    {
    }

    public DuplicatePointException(string message)
        : base(message)
    {
    }
}
