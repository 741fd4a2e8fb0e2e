/*
 * Holds the data of a region: a mode byte, a closed flag, three indices, Ring faces, Vector2
 * vertices and LongVector parts, each exposed through a get/set pair with no validation or logic.
 */
using System.Collections.Generic;

internal sealed class Region
{
    byte mode;
    bool closed;
    int firstIndex;
    int secondIndex;
    int thirdIndex;

    /// <summary>
    /// These reference fields stay null until their setters run, and the getters hand back the
    /// stored list or array itself, so a caller's edits change the region.
    /// </summary>
    List<Ring> faces;
    List<Vector2> vertices;
    LongVector[] parts;

    public byte GetMode() { return mode; }
    public void SetMode(byte value) { mode = value; }


    public bool GetClosed() { return closed; }
    public void SetClosed(bool value) { closed = value; }


    public int GetFirstIndex() { return firstIndex; }
    public void SetFirstIndex(int value) { firstIndex = value; }

    public int GetSecondIndex() { return secondIndex; }
    public void SetSecondIndex(int value) { secondIndex = value; }

    public int GetThirdIndex() { return thirdIndex; }
    public void SetThirdIndex(int value) { thirdIndex = value; }

    public List<Ring> GetFaces() { return faces; }
    public void SetFaces(List<Ring> value) { faces = value; }



    public List<Vector2> GetVertices() { return vertices; }
    public void SetVertices(List<Vector2> value) { vertices = value; }


    public LongVector[] GetParts() { return parts; }
    public void SetParts(LongVector[] value) { parts = value; }

}
