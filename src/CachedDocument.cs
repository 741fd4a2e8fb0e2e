/*
 * Holds one cached record (timestamp, kind, revision, label and a payload buffer) and moves it to
 * and from a binary stream. WriteTo and ReadFromStream must keep the same field order, since
 * nothing in the stream marks where one field ends: timestamp, kind as a 32-bit int, revision,
 * label, then payload. Equals compares records field by field, and the payload takes no part in
 * it.
 */
using System;
using System.IO;

internal sealed class CachedDocument
{
    private DateTime histDate;
    private LicenseStatus histType;
    private int objectCount;
    private string str;
    /// <summary>
    /// Starts as 128 zero bytes, the same count ReadFromStream reads back.
    /// </summary>
    private byte[] img = new byte[128];
    public CachedDocument(LicenseStatus type, int objectCov)
    {
        // The timestamp is taken in UTC at construction; the parameterless constructor leaves
        // every field at its default, ready to be filled by ReadFromStream.
        SetTimestamp(DateTime.UtcNow);
        SetKind(type);
        SetRevision(objectCov);
    }
    public CachedDocument(){}

    public DateTime GetTimestamp() { return histDate; }
    public void SetTimestamp(DateTime value) { histDate = value; }
    public LicenseStatus GetKind() { return histType; }
    public void SetKind(LicenseStatus value) { histType = value; }
    public int GetRevision() { return objectCount; }
    public void SetRevision(int value) { objectCount = value; }

    public string GetLabel() { return str; }
    public void SetLabel(string value) { str = value; }
    public byte[] GetPayload() { return img; }
    public void SetPayload(byte[] value) { img = value; }

    public void WriteTo(BinaryWriter pOutStream)
    {
        BinaryExtensions.WriteDateTime(pOutStream, GetTimestamp());
        pOutStream.Write((int)GetKind());
        pOutStream.Write(GetRevision());
        BinaryExtensions.WriteString(pOutStream, GetLabel());
        pOutStream.Write(GetPayload());
    }

    public void ReadFromStream(BinaryReader pInStream)
    {
        SetTimestamp(BinaryExtensions.ReadDateTime(pInStream));
        SetKind((LicenseStatus)pInStream.ReadInt32());
        SetRevision(pInStream.ReadInt32());
        SetLabel(BinaryExtensions.ReadString(pInStream)); 
        // Reads a fixed 128 bytes; ReadBytes returns fewer if the stream ends first.
        SetPayload(pInStream.ReadBytes(128));
    }
    public override bool Equals(object obj)
    {
        if (obj == null)
        {
            return false;
        }
        var position = (CachedDocument)obj;
        if (BinaryExtensions.IsSameDateTime(position.GetTimestamp(), GetTimestamp()))
        {
            return false;
        }
        if (GetKind() != position.GetKind())
        {
            return false;
        }
        if (GetRevision() != position.GetRevision())
        {
            return false;
        }
        if (!GetLabel().Equals(position.GetLabel()))
        {
            return false;
        }
        return true;
    }
}
