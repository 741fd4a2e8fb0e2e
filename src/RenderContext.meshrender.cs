namespace FCore.objects
{
    public partial class RenderContext
    {
        /// <summary>Nesting depth of BeginEdit/EndEdit pairs around geometry changes.</summary>
        private int editDepth;

        /// <summary>True between BeginEdit and the matching EndEdit.</summary>
        public bool IsEditing => editDepth > 0;

        /// <summary>
        /// Opens a geometry edit (scaling, mirroring). Pairs nest; the flags value is kept for the
        /// callers' signature and does not change the behaviour.
        /// </summary>
        public void BeginEdit(int flags)
        {
            editDepth++;
        }

        /// <summary>
        /// Closes a geometry edit; when the outermost edit ends the model is marked dirty so its
        /// buffers and boxes are rebuilt before the next use.
        /// </summary>
        public void EndEdit(int flags)
        {
            if (editDepth == 0)
            {
                return;
            }
            editDepth--;
            if (editDepth == 0)
            {
                SetDirty(true);
            }
        }

        /// <summary>Redraw after the support check coloured the intersecting beams (ScheduleUpdate).</summary>
        public void aqaz() => ScheduleUpdate();
    }
}
