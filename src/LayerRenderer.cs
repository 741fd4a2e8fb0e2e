/*
 * Base renderer that stores the machine's pixel dimensions and offers empty virtual hooks for
 * drawing layers, rendering patterns and finishing, which subclasses override. It also carries
 * public inversion and mirroring flags.
 */
using System;

public class LayerRenderer : HandlerBase
{
    
    protected int pixelsX;
    
    protected int pixelsY;
    
    public bool isInverted;
    
    public bool isMirrored;
    
    public LayerRenderer(FCore.pelleria.Machine machine, string name) : 
            base(name)
    {
        this.pixelsX = machine.PixelsX;
        this.pixelsY = machine.PixelsY;
    }
    
    public virtual void DrawLayer(ElementContext manager, Func<bool> stopFile)
    {
    }
    
    public virtual void RenderPattern(ElementContext cam, RasterLayer layer, int rightEyeFlag)
    {
    }
    
    public virtual void Finish()
    {
    }
}
