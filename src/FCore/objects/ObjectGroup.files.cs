namespace FCore.objects
{
    public partial class ObjectGroup
    {
        /// <summary>Whether changes of this part are passed on to its linked copies.</summary>
        private bool applyLinkedCopyChanges;

        public void SetApplyLinkedCopyChanges(bool value) => applyLinkedCopyChanges = value;

        public bool GetApplyLinkedCopyChanges() => applyLinkedCopyChanges;
    }
}
