namespace FCore.fui.Configuration.Dialogs
{
    /// <summary>Options of updating a machine from a newer copy (import, download, switch).</summary>
    public static class MachineUpdateOptions
    {
        /// <summary>
        /// What happens to the old machine's print or support profiles. The callers test the first
        /// value under three names (TakeNew, Unknown, ImportOnly): the new machine's profiles only.
        /// </summary>
        public enum MergeOptions
        {
            /// <summary>Keep only the new machine's profiles.</summary>
            TakeNew = 0,
            Unknown = TakeNew,
            ImportOnly = TakeNew,

            /// <summary>Replace the new profiles with the old ones.</summary>
            TakeOld = 1,

            /// <summary>Add the old profiles whose names the new machine lacks.</summary>
            Merge = 2,
        }
    }
}
