/*
 * Extension methods that write and read DateTime values, strings and int lists through
 * BinaryWriter and BinaryReader in a fixed binary layout. No type tags are stored, so values must
 * be read back in the same order and with the matching Read method as they were written.
 * IsSameDateTime compares only down to the second, which is all that WriteDateTime keeps.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

internal static partial class BinaryExtensions
{
	/// <summary>
	/// Compares year, month, day, hour, minute and second in turn and returns false at the first
	/// difference; milliseconds and Kind are ignored, so 10:00:00.100 and 10:00:00.900 on the same
	/// day count as equal.
	/// </summary>
	public static bool IsSameDateTime(this DateTime dateTimeA, DateTime dateTimeB)
	{
		if (dateTimeA.Year != dateTimeB.Year)
		{
			return false;
		}

		if (dateTimeA.Month != dateTimeB.Month)
		{
			return false;
		}

		if (dateTimeA.Day != dateTimeB.Day)
		{
			return false;
		}

		if (dateTimeA.Hour != dateTimeB.Hour)
		{
			return false;
		}

		if (dateTimeA.Minute != dateTimeB.Minute)
		{
			return false;
		}

		if (dateTimeA.Second != dateTimeB.Second)
		{
			return false;
		}

		return true;
    }
        /// <summary>
        /// Writes six Int32 values (24 bytes); milliseconds and Kind are not written, so a value
        /// read back only matches the original through IsSameDateTime.
        /// </summary>
        public static void WriteDateTime(this BinaryWriter binaryWriter, DateTime dateTime)
        {
            binaryWriter.Write(dateTime.Year);
            binaryWriter.Write(dateTime.Month);
            binaryWriter.Write(dateTime.Day);
            binaryWriter.Write(dateTime.Hour);
            binaryWriter.Write(dateTime.Minute);
            binaryWriter.Write(dateTime.Second);
        }
        public static DateTime ReadDateTime(this BinaryReader binaryReader)
        {
            int year = binaryReader.ReadInt32();
            int month = binaryReader.ReadInt32();
            int day = binaryReader.ReadInt32();
            int hour = binaryReader.ReadInt32();
            int minute = binaryReader.ReadInt32();
            int second = binaryReader.ReadInt32();

            // Throws ArgumentOutOfRangeException if the stored fields do not form a valid date,
            // for example when reading from the wrong stream position.
            DateTime dateTime = new DateTime(year, month, day, hour, minute, second);

            return dateTime;
        }

        /// <summary>
        /// The prefix is the UTF-8 byte count, not the character count: "é" writes 2 followed by
        /// two bytes. Null and empty are both written as 0, so both read back as an empty string.
        /// </summary>
        public static void WriteString(this BinaryWriter binaryWriter, string value_)
        {
            if (string.IsNullOrEmpty(value_))
            {
                binaryWriter.Write(0);
            }
            else
            {
                binaryWriter.Write(Encoding.UTF8.GetByteCount(value_));
                binaryWriter.Write(Encoding.UTF8.GetBytes(value_));
            }
        }

        public static string ReadString(this BinaryReader binaryReader)
        {
            var numBytes = binaryReader.ReadInt32();

            if (numBytes == 0)
            {
                return string.Empty;
            }

            // At the end of the stream ReadBytes returns fewer bytes than requested rather than
            // throwing.
            var value = binaryReader.ReadBytes(numBytes);

            return Encoding.UTF8.GetString(value);
        }

        /// <summary>
        /// Writes the count followed by each value; null and empty are both written as 0 and read
        /// back as an empty list.
        /// </summary>
        public static void WriteIntList(this BinaryWriter binaryWriter, List<int> value_)
        {
            if (value_ == null || value_.Count == 0)
            {
                binaryWriter.Write(0);
            }
            else
            {
                binaryWriter.Write(value_.Count);
                foreach (var item in value_)
                {
                    binaryWriter.Write(item);
                }
            }
        }
        public static List<int> ReadIntList(this BinaryReader binaryReader)
        {
            var numItems = binaryReader.ReadInt32();

            var returnValue = new List<int>();

            // A zero or negative count leaves the loop unrun and returns an empty list.
            for (var i = 0; i < numItems; i++)
            {
                returnValue.Add(binaryReader.ReadInt32());
            }

            return returnValue;
        }
}
