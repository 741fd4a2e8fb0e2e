/// <summary>
/// The names other parts of the program use for the three components of a <see cref="GridIndex"/>:
/// A/B/C (first, second, third vertex or neighbour), Index0/Index1/Index2, First/Second/Third and Item1-3
/// all stand for X, Y and Z in that order.
/// </summary>
public partial struct GridIndex
{
    public int A { get => X; set => X = value; }
    public int B { get => Y; set => Y = value; }
    public int C { get => Z; set => Z = value; }

    public int Index0 { get => X; set => X = value; }
    public int Index1 { get => Y; set => Y = value; }
    public int Index2 { get => Z; set => Z = value; }

    public int First { get => X; set => X = value; }
    public int Second { get => Y; set => Y = value; }
    public int Third { get => Z; set => Z = value; }

    public int Item1 { get => X; set => X = value; }
    public int Item2 { get => Y; set => Y = value; }
    public int Item3 { get => Z; set => Z = value; }

    public static implicit operator GridIndex(IntTriple value) => new GridIndex(value.X, value.Y, value.Z);
    public static implicit operator IntTriple(GridIndex value) => new IntTriple(value.X, value.Y, value.Z);

    public int I { get => X; set => X = value; }
    public int J { get => Y; set => Y = value; }
    public int K { get => Z; set => Z = value; }

    public int PickComponent(int first, int second) => ChooseComponent(first, second);
    public int GetOther(int first, int second) => ChooseComponent(first, second);
}
