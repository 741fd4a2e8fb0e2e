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
        public void MoveBy(float x, float y, float z) => TranslateBy(new Vector3(x, y, z));
    }
}
