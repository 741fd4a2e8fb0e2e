/*
 * Holds a mutable point of three float coordinates, set either from explicit values or by copying
 * X, Y and Z from a Vector33.
 */
using System.Xml.Serialization;

namespace FCore.fjobV2.machineexportfiles.jobxml {

    [System.SerializableAttribute()]
    public sealed class Vector3
    {
        private float x;
        private float y;
        private float z;

        public Vector3(float x, float y, float z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        /// <summary>
        /// The three values are copied once, so later changes to p do not reach this instance.
        /// </summary>
        public Vector3(Vector33 p)
        {
            X = p.X;
            Y = p.Y;
            Z = p.Z;
        }
        public float X { get => x; set => x = value; }
        public float Y { get => y; set => y = value; }
        public float Z { get => z; set => z = value; }
    }
}
