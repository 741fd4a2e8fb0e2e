/// <summary>
/// Holds the options for removing faces: whether to reduce the mesh and by what percentage, whether
/// to keep slice curves, and an XY resolution in millimetres. Each property only reads and writes
/// its backing field, and the attributes give the editor its limits and units.
/// </summary>
internal sealed class RemoveFacesSettings : PartBase
    {
        private bool mKeepSliceCurves;

        private int mReducePct = 30;

        private bool mReduceMesh = true;

        private float mXyResolution = 0.1f;

        public RemoveFacesSettings()
        { }

        /// <summary>
        /// The attribute gives 0, 99 and 1 with the unit %, and the field starts at 30, inside that
        /// span.
        /// </summary>
        [RangedIntegerField("ReducePct", null, 0, 99, 1, "%", false)]
        public int ReducePct
        {
            get { return mReducePct; }
            set { mReducePct = value; }
        }

        [PartOnlyAttribute("ReduceMesh", null)]
        public bool ReduceMesh
        {
            get { return mReduceMesh; }
            set { mReduceMesh = value; }
        }

        [PartOnlyAttribute("KeepSliceCurves", null)]
        public bool KeepSliceCurves
        {
            get { return mKeepSliceCurves; }
            set { mKeepSliceCurves = value; }
        }

        /// <summary>
        /// The default of 0.1 equals the attribute's second number, and its unit is mm.
        /// </summary>
        [FloatSettingAttribute("XyResolution", null, 0.05f, 0.1f, 0.01f, "mm")]
        public float XyResolution
        {
            get { return mXyResolution; }
            set { mXyResolution = value; }
        }
    }
