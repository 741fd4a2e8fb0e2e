using System;
/// <summary>
/// A candidate placement found while sliding a part along a container segment: the part, the
/// segment it touches, the part's position and the parameter along the track.
/// </summary>
internal sealed class TrackPoint
{
    public PolygonRegion part;
    public PolygonRegion segment;
    public LongPoint position;
    /// <summary>Parameter along the track (also used as the part's inset).</summary>
    public double time;
    /// <summary>Position projected on the X axis of the container (X kept, Y of the track).</summary>
    public LongPoint projectedX;
    /// <summary>Position projected on the Y axis of the container.</summary>
    public LongPoint projectedY;

    public TrackPoint(PolygonRegion part, PolygonRegion segment, LongPoint position, double time)
    {
        this.part = part;
        this.segment = segment;
        this.position = position;
        this.time = time;
        projectedX = new LongPoint(position.X, 0);
        projectedY = new LongPoint(0, position.Y);
    }
}
