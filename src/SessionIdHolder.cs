/*
 * Keeps one Guid behind a getter and setter, storing any value it is given without checks.
 */
using SkiaSharp;
using System;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Runtime;
using System.Diagnostics.Eventing.Reader;
using System.Resources;
class SessionIdHolder : ObjectBase
{
    
    private Guid _containerobjectID;

    public Guid GetSessionId()
    {
        return _containerobjectID;
    }

    public void SetSessionId(Guid value)
    {
        _containerobjectID = value;
    }

}
