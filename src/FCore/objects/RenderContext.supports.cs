namespace FCore.objects
{
    public partial class RenderContext
    {
        /// <summary>Clears the highlight set with the same mask (0: every child), as Deselect.</summary>
        public void __n876dfb36c4e770fb887ae07e(uint mask) => Deselect(mask);
    }
}
