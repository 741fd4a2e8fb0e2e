/// <summary>Set of orientation angles tried by the orientation optimiser.</summary>
public enum AngleSet
{
    Standard = 0,
    Quick = 1,
}
