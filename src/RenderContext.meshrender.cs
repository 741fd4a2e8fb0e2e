namespace FCore.objects
{
    public partial class RenderContext
    {
        /// <summary>Nesting depth of BeginEdit/EndEdit pairs around geometry changes.</summary>
        private int editDepth;

        /// <summary>True between BeginEdit and the matching EndEdit.</summary>
        public bool IsEditing => editDepth > 0;

        /// <summary>
        /// Opens a geometry edit (a scale applied for the slicing); while open, IsEditing tells
        /// readers that boxes and buffers are being rebuilt. Pairs nest; the flags value is kept
        /// for the callers' signature and does not change the behaviour.
        /// </summary>
        public void BeginEdit(int flags)
        {
            editDepth++;
        }

        /// <summary>Closes a geometry edit opened by BeginEdit; an unmatched call does nothing.</summary>
        public void EndEdit(int flags)
        {
            if (editDepth > 0)
            {
                editDepth--;
            }
        }

        /// <summary>Moves the model by the offset given per axis (TranslateBy).</summary>
        public void __nd231c1e674d7a8d4d6a97607(float x, float y, float z) => TranslateBy(new Vector3(x, y, z));

        /// <summary>Boxes from the new meshes, then the merged mesh (as the branch panel does after replacing the meshes).</summary>
        public void __n3d7b9b19500470b090de287d() => RefreshBoxes();

        public void __n5bfcaaee97c8fbb2ebe5b626() => Initialize();
    }
}
