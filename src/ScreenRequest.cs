/*
 * Stores an object group, a support lattice, an optional vector, a uint and a Guid in public
 * fields, set by the constructor.
 */
using SkiaSharp;
using System;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Runtime;
using System.Diagnostics.Eventing.Reader;
using System.Resources;
class ScreenRequest : ObjectBase
{
    public FCore.objects.ObjectGroup target;
    public SupportLattice context;
    public Vector33? deviceId;
    public uint timeoutMs;
    public Guid requestId;
    /// <summary>
    /// Arguments map by position, not by name: the color argument goes to timeoutMs, the position
    /// to deviceId and containerobjectID to requestId.
    /// </summary>
    public ScreenRequest(FCore.objects.ObjectGroup _mesh, SupportLattice _jigmachine, uint _jigmachinemeshcolor, Vector33? _jigmachinemeshposition, Guid containerobjectID)
    {
        context = _jigmachine;
        target = _mesh;
        timeoutMs = _jigmachinemeshcolor;
        deviceId = _jigmachinemeshposition;
        requestId = containerobjectID;
    }
}
