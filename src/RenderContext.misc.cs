namespace FCore.objects
{
    public partial class RenderContext
    {
        /// <summary>Redraws the model's shadow (its analysis runs again), as the other print-check view toggles do, so a changed islands setting shows.</summary>
        public void __n6ed9013eb2ddc989508b87a1() => RenderShadow();
    }
}
