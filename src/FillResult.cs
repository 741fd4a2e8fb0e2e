using System.Collections.Generic;

/// <summary>
/// Outcome of filling the open (planar) holes of a mesh: the source, the patch and original
/// triangles, the closed mesh built from them, or the reason it failed.
/// </summary>
public sealed class FillResult
{
    public FaceMesh Source;

    public List<Triangle> Triangles = new List<Triangle>();

    public FaceMesh Result;

    private string error;

    public void SetError(string message) => error = message;

    public string GetError() => error;

    /// <summary>True when filling failed.</summary>
    public bool Failed => error != null;

    /// <summary>Why filling failed.</summary>
    public string ErrorMessage => error;
}
