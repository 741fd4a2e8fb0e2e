/// <summary>
/// A texture handed to RenderQueue.Enqueue is deleted on the render thread: the queue calls End there
/// (as BitmapTile does).
/// </summary>
public partial class ImageHolder : IStepper
{
    void IStepper.Begin() { }

    void IStepper.Process() { }

    void IStepper.End() => End();
}
