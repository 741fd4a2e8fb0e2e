/*
 * Groups four DoublePoint values named Left, Top, Right and Bottom; the constructor assigns all
 * four with no check on how they relate.
 */
using FTreeListObjects;

namespace ZalvaRa
{
    internal struct Bounds2
    {
        public DoublePoint Left;

        public DoublePoint Top;

        public DoublePoint Right;

        public DoublePoint Bottom;

        public Bounds2(DoublePoint left, DoublePoint top, DoublePoint right, DoublePoint bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }
    }
}
