/*
 * Holds a record of a timestamp, a status kind, a count, a label and a payload, written and read
 * by Serialize and Deserialize in the same fixed field order. Equals compares timestamp to the
 * second, kind, count and label, and ignores the payload.
 */
using System;
using System.IO;

// ========================================================================================    
internal sealed class StoredRecord
{
    private DateTime _time;
    private LicenseStatus _log;
    private int _code = 0;
    private string _msg;
    /// <summary>
    /// Starts as 128 zero bytes; Deserialize always reads 128, so written payloads must be that
    /// length to read back aligned.
    /// </summary>
    private byte[] _dgt = new byte[128];

    /// <summary>
    /// Stamped with UTC time at creation.
    /// </summary>
    public StoredRecord(LicenseStatus kind, int count)
    {
        SetTimestamp(DateTime.UtcNow);
        SetKind(kind);
        SetCount(count);
    }
    public StoredRecord()
    {
    }

    public DateTime GetTimestamp()
    {
        return _time;
    }
    public void SetTimestamp(DateTime time)
    {
        _time = time;
    }

    public LicenseStatus GetKind()
    {
        return _log;
    }
    public void SetKind(LicenseStatus log)
    {
        _log = log;
    }

    public int GetCount()
    {
        return _code;
    }
    public void SetCount(int code)
    {
        _code = code;
    }


    public string GetLabel()
    {
        return _msg;
    }
    public void SetLabel(string msg)
    {
        _msg = msg;
    }


    public byte[] GetPayload()
    {
        return _dgt;
    }
    public void SetPayload(byte[] dgt)
    {
        _dgt = dgt;
    }

    //========================================================================================

    public void Serialize(BinaryWriter b)
    {
        BinaryIoExtensions.WriteDateTime(b, GetTimestamp());
        b.Write((int)GetKind());
        b.Write(GetCount());
        BinaryIoExtensions.WriteString(b, GetLabel());
        // The payload's bytes are written without a length prefix, so the reader relies on the
        // fixed 128 size.
        b.Write(GetPayload());
    }

    public void Deserialize(BinaryReader b)
    {
        SetTimestamp(BinaryIoExtensions.ReadDateTime(b));
        SetKind((LicenseStatus)b.ReadInt32());
        SetCount(b.ReadInt32());
        SetLabel(BinaryIoExtensions.ReadString(b));
        // At the end of the stream ReadBytes can return fewer than 128 bytes.
        SetPayload(b.ReadBytes(128));
    }


    public override bool Equals(object obj)
    {
        if (obj == null) return false;

        // Any non-null object of another type makes this cast throw instead of returning false.
        StoredRecord a = (StoredRecord)obj;

        if (!BinaryIoExtensions.SameDateTimeToSecond(a.GetTimestamp(), GetTimestamp())) return false;
        if (a.GetKind() != GetKind()) return false;
        if (a.GetCount() != GetCount()) return false;
        // The static string.Equals counts two null labels as equal.
        if (string.Equals(a.GetLabel(), GetLabel()) == false) return false;
        return true;
    }
    //========================================================================================
}
