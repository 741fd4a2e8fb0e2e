/*
 * Carries the outcome of a processing step: a failure flag with message, two meshes and a list of
 * triangles, plus a pass-through that flushes debug drawing.
 */
using System.Collections.Generic;

#nullable enable

// ========================================================================================
internal sealed class ProcessingReport
{
    /// <summary>
    /// Becomes true only through SetError; nothing here sets it back.
    /// </summary>
    public bool Failed = false;

    public string Message = string.Empty;
    public Mesh Primary;
    public Mesh Secondary;
    public List<Triangle6> Items = new List<Triangle6>();

    public ProcessingReport()
    { }

    // ========================================================================================
    public void Flush()
    {
        DebugDraw.FlushAll();
    }

    /// <summary>
    /// Overwrites any earlier message rather than appending to it.
    /// </summary>
    public void SetError(string ro)
    {
        Failed = true;
        Message = ro;
    }
    //========================================================================================       
}
