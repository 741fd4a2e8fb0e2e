namespace FCore.objects
{
    public partial class RenderContext
    {
        /// <summary>The model's support parts and drawables (the overlay), as the viewport selection names them.</summary>
        public SupportData Components => overlay;

        /// <summary>
        /// Selects the mesh holding the pick id, as a wireframe click does: the ray origin says where the
        /// click came from and is kept for the next pick.
        /// </summary>
        public void SelectAt(uint id, Vector3 origin)
        {
            LastPickOrigin = origin;
            Select(id);
        }

        /// <summary>Where the last wireframe pick ray started.</summary>
        public Vector3 LastPickOrigin { get; private set; }
    }
}
