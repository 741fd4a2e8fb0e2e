/*
 * Holds one record of numeric, flag, text, time, enum and raw byte fields, and writes it to or
 * reads it from a binary stream in a fixed field order. Serialize and Deserialize must keep the
 * same sequence, since nothing in the stream marks field boundaries beyond the width of each
 * write. Strings and the timestamp go through BinaryIoExtensions, enums travel as Int32, and the
 * payload is written without a length. Equals compares field by field, so two records built
 * separately can still match.
 */
using System;
using System.IO;

internal sealed class ChannelRecord {
    private int _number;
    private bool _isActive;
    private int _priority;
    private int _level;
    private string _code;
    private string _label;
    private string _title;
    private string _key;
    private string _comment;
    private string _group;
    private string _description;
    private string _author;
    private DateTime _timestamp;
    private string _hash;
    private ItemKind _kind;
    private LicenseEdition _status;
    /// <summary>
    /// The payload starts as 128 zero bytes, and Deserialize always reads exactly 128 back, while
    /// Serialize writes whatever array is set with no length prefix; a payload of any other length
    /// puts every later field or record out of step.
    /// </summary>
    private byte[] _payload = new byte[128];

    /// <summary>
    /// Only the timestamp is set; numbers stay 0, flags false and every string null until set.
    /// </summary>
    public ChannelRecord() {
        SetTimestamp(DateTime.UtcNow);
    }

    /// <summary>
    /// Sets the twelve given fields and stamps the current UTC time; hash, kind, status and payload
    /// keep their defaults, so callers set them separately.
    /// </summary>
    public ChannelRecord(int number, bool isActive, int priority, int level, string code, string label, string title, string key, string comment, string group, string description, string author) {
        SetNumber(number);
        SetIsActive(isActive);
        SetPriority(priority);
        SetLevel(level);
        SetCode(code);
        SetLabel(label);
        SetTitle(title);
        SetKey(key);
        SetComment(comment);
        SetGroup(group);
        SetDescription(description);
        SetAuthor(author);
        SetTimestamp(DateTime.UtcNow);
    }

    public int GetNumber() { return _number; }
    public void SetNumber(int value) { _number = value; }

    public bool GetIsActive() { return _isActive; }
    public void SetIsActive(bool value) { _isActive = value; }

    public int GetPriority() { return _priority; }
    public void SetPriority(int value) { _priority = value; }

    public int GetLevel() { return _level; }
    public void SetLevel(int value) { _level = value; }

    public string GetCode() { return _code; }
    public void SetCode(string value) { _code = value; }

    public string GetLabel() { return _label; }
    public void SetLabel(string value) { _label = value; }

    public string GetTitle() { return _title; }
    public void SetTitle(string value) { _title = value; }

    public string GetKey() { return _key; }
    public void SetKey(string value) { _key = value; }

    public string GetComment() { return _comment; }
    public void SetComment(string value) { _comment = value; }

    public string GetGroup() { return _group; }
    public void SetGroup(string value) { _group = value; }

    public string GetDescription() { return _description; }
    public void SetDescription(string value) { _description = value; }

    public string GetAuthor() { return _author; }
    public void SetAuthor(string value) { _author = value; }

    public DateTime GetTimestamp() { return _timestamp; }
    public void SetTimestamp(DateTime value) { _timestamp = value; }

    public string GetHash() { return _hash; }
    public void SetHash(string value) { _hash = value; }

    public ItemKind GetKind() { return _kind; }
    public void SetKind(ItemKind value) { _kind = value; }

    public LicenseEdition GetStatus() { return _status; }
    public void SetStatus(LicenseEdition value) { _status = value; }

    public byte[] GetPayload() { return _payload; }
    public void SetPayload(byte[] value) { _payload = value; }

    /// <summary>
    /// Writes number, flag, priority and level with BinaryWriter's fixed widths (4, 1, 4 and 4
    /// bytes), then the eight strings, timestamp and hash through BinaryIoExtensions, then kind and
    /// status cast to int, then the raw payload bytes.
    /// </summary>
    public void Serialize(BinaryWriter writer) {
        writer.Write(GetNumber());
        writer.Write(GetIsActive());
        writer.Write(GetPriority());
        writer.Write(GetLevel());
        BinaryIoExtensions.WriteString(writer, GetCode());
        BinaryIoExtensions.WriteString(writer, GetLabel());
        BinaryIoExtensions.WriteString(writer, GetTitle());
        BinaryIoExtensions.WriteString(writer, GetKey());
        BinaryIoExtensions.WriteString(writer, GetComment());
        BinaryIoExtensions.WriteString(writer, GetGroup());
        BinaryIoExtensions.WriteString(writer, GetDescription());
        BinaryIoExtensions.WriteString(writer, GetAuthor());
        BinaryIoExtensions.WriteDateTime(writer, GetTimestamp());
        BinaryIoExtensions.WriteString(writer, GetHash());
        writer.Write((int)GetKind());
        writer.Write((int)GetStatus());
        writer.Write(GetPayload());
    }

    /// <summary>
    /// Mirrors Serialize step for step, so reordering either method alone shifts every following
    /// read. Enum values are cast back from Int32 as they are, so an unknown number becomes an
    /// undefined ItemKind or LicenseEdition value.
    /// </summary>
    public void Deserialize(BinaryReader reader) {
        SetNumber(reader.ReadInt32());
        SetIsActive(reader.ReadBoolean());
        SetPriority(reader.ReadInt32());
        SetLevel(reader.ReadInt32());
        SetCode(BinaryIoExtensions.ReadString(reader));
        SetLabel(BinaryIoExtensions.ReadString(reader));
        SetTitle(BinaryIoExtensions.ReadString(reader));
        SetKey(BinaryIoExtensions.ReadString(reader));
        SetComment(BinaryIoExtensions.ReadString(reader));
        SetGroup(BinaryIoExtensions.ReadString(reader));
        SetDescription(BinaryIoExtensions.ReadString(reader));
        SetAuthor(BinaryIoExtensions.ReadString(reader));
        SetTimestamp(BinaryIoExtensions.ReadDateTime(reader));
        SetHash(BinaryIoExtensions.ReadString(reader));
        SetKind((ItemKind)reader.ReadInt32());
        SetStatus((LicenseEdition)reader.ReadInt32());
        // If the stream ends early, ReadBytes returns a shorter array instead of throwing, and
        // that shorter array becomes the payload.
        SetPayload(reader.ReadBytes(128));
    }

    /// <summary>
    /// Returns false on null and casts anything else straight to ChannelRecord, so an object of
    /// another type throws InvalidCastException. Fields are tested in declaration order, and the
    /// first difference returns false.
    /// </summary>
    public override bool Equals(object obj) {
        if (obj == null) {
            return false;
        }
        ChannelRecord other = (ChannelRecord)obj;
        if (other.GetNumber() != GetNumber()) {
            return false;
        }
        if (other.GetIsActive() != GetIsActive()) {
            return false;
        }
        if (other.GetPriority() != GetPriority()) {
            return false;
        }
        if (other.GetLevel() != GetLevel()) {
            return false;
        }
        if (!string.Equals(other.GetCode(), GetCode())) {
            return false;
        }
        if (!string.Equals(other.GetLabel(), GetLabel())) {
            return false;
        }
        if (!string.Equals(other.GetTitle(), GetTitle())) {
            return false;
        }
        if (!string.Equals(other.GetKey(), GetKey())) {
            return false;
        }
        if (!string.Equals(other.GetComment(), GetComment())) {
            return false;
        }
        if (!string.Equals(other.GetGroup(), GetGroup())) {
            return false;
        }
        if (!string.Equals(other.GetDescription(), GetDescription())) {
            return false;
        }
        // The timestamp is compared through BinaryIoExtensions.SameDateTimeToSecond instead of
        // plain equality, so whether two timestamps match is decided by that helper, not by exact
        // ticks.
        if (!BinaryIoExtensions.SameDateTimeToSecond(other.GetTimestamp(), GetTimestamp())) {
            return false;
        }
        if (!string.Equals(other.GetHash(), GetHash())) {
            return false;
        }
        if (other.GetKind() != GetKind()) {
            return false;
        }
        if (other.GetStatus() != GetStatus()) {
            return false;
        }
        return true;
    }
}
