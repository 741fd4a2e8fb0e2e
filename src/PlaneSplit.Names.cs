/// <summary>Caller names for the signed corner distances, the crossing flag and the corner tests.</summary>
internal partial struct PlaneSplit
{
    public float DistanceA { get => X; set => X = value; }

    public float DistanceB { get => Y; set => Y = value; }

    public float DistanceC { get => Z; set => Z = value; }

    public bool Crosses { get => IsSet; set => IsSet = value; }

    public bool IsCoplanar() => IsZAxisOnly();

    public bool TouchesPlane() => HasSameSignPair();

    public bool HasVertexOnPlane() => HasOppositeSignPair();
}
