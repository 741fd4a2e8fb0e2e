using System.IO;
using System.Net.Http;

/// <summary>
/// uitbreidingen voor het lezen en schrijven van binaire data.
/// </summary>
internal static class BinaryIoExtensions
{
    #region Date Compare

    /// <summary>
    /// checken de twee DateTime masaal zijn.
    /// </summary>
    /// <param name="pDate1"> eerste DateTime</param>
    /// <param name="pDate2"> tweede DateTime</param>
    /// <returns> checking antwoord </returns>
    public static bool SameDateTimeToSecond(this System.DateTime pDate1, System.DateTime pDate2)
    {
        // Compares only the fields down to whole seconds. Milliseconds, smaller ticks and Kind are
        // ignored, so 12:00:05.100 and 12:00:05.900 count as the same.
        if (pDate1.Year != pDate2.Year)
        {
            return false;
        }
        if (pDate1.Month != pDate2.Month)
        {
            return false;
        }
        if (pDate1.Day != pDate2.Day)
        {
            return false;
        }
        if (pDate1.Hour != pDate2.Hour)
        {
            return false;
        }
        if (pDate1.Minute != pDate2.Minute)
        {
            return false;
        }
        if (pDate1.Second != pDate2.Second)
        {
            return false;
        }
        return true;
    }

    #endregion

    #region DateTime

    /// <summary>
    /// schrijf een DateTime naar een BinaryWriter
    /// </summary>
    /// <param name="pWriter">een methode om naar een bron te schrijven</param>
    /// <param name="pDateTime">de DateTime</param>
    public static void WriteDateTime(this BinaryWriter pWriter, System.DateTime pDateTime)
    {
        // The layout is six Int32 values, 24 bytes, in the order year, month, day, hour, minute,
        // second. ReadDateTime reads them back in this order, so both sides must change together.
        // Milliseconds and Kind are not stored.
        pWriter.Write(pDateTime.Year);
        pWriter.Write(pDateTime.Month);
        pWriter.Write(pDateTime.Day);
        pWriter.Write(pDateTime.Hour);
        pWriter.Write(pDateTime.Minute);
        pWriter.Write(pDateTime.Second);
    }

    /// <summary>
    /// lees een DateTime uit een BinaryReader
    /// </summary>
    /// <param name="pReader">een methode om te lezen van een bron</param>
    /// <returns>een DateTime</returns>
    public static System.DateTime ReadDateTime(this BinaryReader pReader)
    {
        // C# evaluates the arguments left to right, which matches the write order. The result has
        // DateTimeKind.Unspecified, and out-of-range fields make the constructor throw
        // ArgumentOutOfRangeException.
        return new System.DateTime(pReader.ReadInt32(), pReader.ReadInt32(), pReader.ReadInt32(), pReader.ReadInt32(), pReader.ReadInt32(), pReader.ReadInt32());
    }

    #endregion

    #region String

    /// <summary>
    /// schrijft de string naar een binary writer
    /// </summary>
    /// <param name="pWriter">de binary writer waar de string naar toe moet</param>
    public static void WriteString(this BinaryWriter pWriter, string pString)
    {
        // Null and empty both write a length of 0, so both read back as string.Empty.
        if (string.IsNullOrEmpty(pString))
        {
            pWriter.Write(0);
        }
        else
        {
            // The prefix is the UTF-8 byte count, not the char count: "é" is 1 char but 2 bytes.
            // It is a plain Int32, not the 7-bit length used by BinaryWriter.Write(string), so the
            // two formats cannot be mixed.
            pWriter.Write(System.Text.Encoding.UTF8.GetByteCount(pString));
            pWriter.Write(System.Text.Encoding.UTF8.GetBytes(pString));
        }
    }

    /// <summary>
    /// lees de string van een BinaryReader.
    /// </summary>
    /// <param name="pReader">het object bijbehorende aan het type</param>
    /// <returns>de string van een gekozen methode</returns>
    public static string ReadString(this BinaryReader pReader)
    {
        int byteCount = pReader.ReadInt32();
        if (byteCount == 0)
        {
            return string.Empty;
        }

        return System.Text.Encoding.UTF8.GetString(pReader.ReadBytes(byteCount));
    }

    #endregion

    #region List int

    /// <summary>
    /// Schrijf een lijst van integers naar een BinaryWriter óf schrijf 0
    /// </summary>
    /// <param name="pWriter">De BinaryWriter waar de geschreven data toegevoegd moet worden</param>
    /// <param name="pIntList">De lijst van integers</param>
    public static void WriteIntList(this BinaryWriter pWriter, System.Collections.Generic.List<int> pIntList)
    {
        // Null and empty both write count 0, and ReadIntList then returns a new empty list rather
        // than null.
        if (pIntList == null || pIntList.Count == 0)
        {
            pWriter.Write(0);
        }
        else
        {
            // The layout is an Int32 count followed by that many Int32 values, so [5, 7] becomes
            // 2, 5, 7, which is 12 bytes.
            pWriter.Write(pIntList.Count);
            foreach (int value in pIntList)
            {
                pWriter.Write(value);
            }
        }
    }

    /// <summary>
    /// Lees een lijst van integers van een BinaryReader
    /// </summary>
    /// <param name="pReader">De BinaryReader.</param>
    /// <returns>de gelezen lijst van integers</returns>
    public static System.Collections.Generic.List<int> ReadIntList(this BinaryReader pReader)
    {
        var count = pReader.ReadInt32();
        var list = new System.Collections.Generic.List<int>();

        for (var i = 0; i < count; i++)
        {
            list.Add(pReader.ReadInt32());
        }

        return list;
    }

    #endregion
}
