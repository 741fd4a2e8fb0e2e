/*
 * Reads and writes two integer values after the base settings data, in the same order on both
 * sides. Both directions skip the base data when the shared TestAdditionalProps flag is set. A
 * depth marker goes between the base data and the integers.
 */
using MiteZa.io;

[FileType(FTypes.IfTestObj4)]
internal sealed class CounterDataBlock : TestSettings, ISerializableSettings {
    #region Fields (3) 

    int aaa = 44, bbb = 444;
    /// <summary>
    /// Passed to ApplyDepth during Serialize. Deserialize never restores it, so it keeps its
    /// default of 2 or the last SetPropertyCount2 value.
    /// </summary>
    short prpCnt = 2;

    #endregion Fields 

    #region Constructors (1) 

    public CounterDataBlock() {
    }

    #endregion Constructors 

    #region Properties (1) 

    public short PropertyCount => prpCnt;

    #endregion Properties 

    #region Methods (3) 

    // Public Methods (3) 

    public void SetPropertyCount2(short p) {
        prpCnt = p;
    }

    public void Deserialize(IValueReader reader) {
        if (!SerializationHelper.TestAdditionalProps) {
            base.Deserialize(reader);
        }

        SerializationHelper.LoadDepth(reader);

        // The read order must match the write order in Serialize, or the two values swap.
        aaa = reader.ReadInt();
        bbb = reader.ReadInt();
    }

    public void Serialize(SettingsWriter writer) {
        if (!SerializationHelper.TestAdditionalProps) {
            base.Serialize(writer);
        }

        SerializationHelper.ApplyDepth(writer, PropertyCount);

        writer.WriteInt(aaa);
        writer.WriteInt(bbb);
    }

    #endregion Methods 
}
