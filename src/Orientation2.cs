/// <summary>Which corner of a face an orientation picks; Default leaves the face as it is.</summary>
public enum Orientation2
{
    Default = 0,
    Flipped = 1,
}
