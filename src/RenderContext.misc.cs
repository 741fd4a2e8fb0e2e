namespace FCore.objects
{
    public partial class RenderContext
    {
        /// <summary>Uploads the model's meshes again, so a changed display setting (islands) shows on the next draw.</summary>
        public void __n6ed9013eb2ddc989508b87a1() => RebuildBuffers();
    }
}
