namespace FCore.objects
{
    public partial class ObjectGroup
    {
        /// <summary>
        /// The unique key of the print profile assigned to this part, kept beside PrintProfileId
        /// (a RenderContext keeps it in its note).
        /// </summary>
        public string PrintProfileKey { get; set; }

        public void AssignPrintProfileKey(string key) => PrintProfileKey = key;
    }
}
