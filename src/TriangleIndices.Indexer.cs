/// <summary>
/// The three indices by position: 0 is X, 1 is Y and 2 is Z.
/// </summary>
public partial struct TriangleIndices
{
    public int this[int index]
    {
        readonly get
        {
            switch (index)
            {
                case 0: return X;
                case 1: return Y;
                case 2: return Z;
                default: throw new System.IndexOutOfRangeException();
            }
        }
        set
        {
            switch (index)
            {
                case 0: X = value; break;
                case 1: Y = value; break;
                case 2: Z = value; break;
                default: throw new System.IndexOutOfRangeException();
            }
        }
    }
}
