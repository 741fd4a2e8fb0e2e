namespace FCore.objects
{
    public partial class RenderContext
    {
    }
}
