/// <summary>
/// Two faces of a mesh that belong together (e.g. a face and its duplicate).
/// </summary>
public struct FacePair
{
    public int FirstFace;
    public int SecondFace;

    public FacePair(int firstFace, int secondFace)
    {
        FirstFace = firstFace;
        SecondFace = secondFace;
    }
}
