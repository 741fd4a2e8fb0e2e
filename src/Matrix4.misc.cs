/// <summary>Names the orientation optimizer uses on a matrix.</summary>
public partial struct Matrix4
{
}
