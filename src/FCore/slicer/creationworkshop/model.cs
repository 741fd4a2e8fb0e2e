namespace FCore.slicer.creationworkshop
{
    /// <summary>
    /// A model entry of the Creation Workshop manifest: the part's name and its tag.
    /// </summary>
    public class model
    {
        public string name { get; set; }

        public string tag { get; set; }
    }
}
