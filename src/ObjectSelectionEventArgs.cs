/*
 * Carries the render context that a selection refers to.
 */
using FCore.objects;

internal sealed class ObjectSelectionEventArgs : IModelItem
{
    public RenderContext SelectedObject;

    public ObjectSelectionEventArgs(RenderContext selectedObject)
    {
        SelectedObject = selectedObject;
    }
}
