/*
 * Holds a record header (machine and profile names, unit counts, offsets, scale, page count, X/Y/Z
 * bounds, flags and 64 page indexes) plus one statistics entry per slice, and reads and writes it
 * as a fixed-order binary layout using BinaryReader and BinaryWriter, which are little-endian.
 * Read and Write walk the fields in the same sequence, so a field added to one must be added to
 * the other at the same position. The sized constructor prepares a slice array for AddItem to fill
 * by index. The empty constructor is what Read starts from before it sets every field from the
 * stream.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

sealed class PrintRecord
{
	private uint leftOffset;

	private uint topOffset;

	private uint pageCount;

	private float minX;

	private float maxX;

	private float minY;

	private float maxY;

	private float minZ;

	private float maxZ;

	private uint flags;

	private uint itemCount;

	private string machineName = string.Empty;

	private string profileName = ThemeConfig.GetTitleLabel();

	private uint widthUnits = 3u;

	private uint heightUnits = 1u;

	private float scaleFactor = 1f;

	/// <summary>
	/// Read always replaces this with a 64-entry array, but Write emits every entry of whatever
	/// array is set, so a different length shifts all later fields.
	/// </summary>
	private uint[] pageIndexes = new uint[64];

	private string sourceName = string.Empty;

	private RegionStatistics[] items = Array.Empty<RegionStatistics>();

	private string footerTag = string.Empty;

	/// <summary>
	/// count sets the page count, the item count and the slice array length, so AddItem accepts
	/// indexes 0 to count-1; a negative count throws when the array is created. Each bound starts
	/// at the float extreme that its AddItem Min or Max update moves away from.
	/// </summary>
	public PrintRecord(FCore.pelleria.Machine machine, FCore.pelleria.PrintProfile profile, int count)
	{
		SetProfileName(ThemeConfig.GetTitleLabel());
		SetPageCount((uint)count);
		SetMinX(float.MaxValue);
		SetMaxX(float.MaxValue);
		SetMinY(float.MaxValue);
		SetMaxY(float.MinValue);
		SetMinZ(float.MinValue);
		SetMaxZ(float.MinValue);
		SetItemCount((uint)count);
		SetItems(new RegionStatistics[count]);
	}

	public PrintRecord()
	{
	}

	public string GetMachineName()
	{
		return machineName;
	}

	public void SetMachineName(string value)
	{
		machineName = value;
	}

	public string GetProfileName()
	{
		return profileName;
	}

	public void SetProfileName(string value)
	{
		profileName = value;
	}

	public uint GetWidthUnits()
	{
		return widthUnits;
	}

	public void SetWidthUnits(uint value)
	{
		widthUnits = value;
	}

	public uint GetHeightUnits()
	{
		return heightUnits;
	}

	public void SetHeightUnits(uint value)
	{
		heightUnits = value;
	}

	public uint GetLeftOffset()
	{
		return leftOffset;
	}

	public void SetLeftOffset(uint value)
	{
		leftOffset = value;
	}

	public uint GetTopOffset()
	{
		return topOffset;
	}

	public void SetTopOffset(uint value)
	{
		topOffset = value;
	}

	public float GetScaleFactor()
	{
		return scaleFactor;
	}

	public void SetScaleFactor(float value)
	{
		scaleFactor = value;
	}

	public uint GetPageCount()
	{
		return pageCount;
	}

	public void SetPageCount(uint value)
	{
		pageCount = value;
	}

	public float GetMinX()
	{
		return minX;
	}

	public void SetMinX(float value)
	{
		minX = value;
	}

	public float GetMaxX()
	{
		return maxX;
	}

	public void SetMaxX(float value)
	{
		maxX = value;
	}

	public float GetMinY()
	{
		return minY;
	}

	public void SetMinY(float value)
	{
		minY = value;
	}

	public float GetMaxY()
	{
		return maxY;
	}

	public void SetMaxY(float value)
	{
		maxY = value;
	}

	public float GetMinZ()
	{
		return minZ;
	}

	public void SetMinZ(float value)
	{
		minZ = value;
	}

	public float GetMaxZ()
	{
		return maxZ;
	}

	public void SetMaxZ(float value)
	{
		maxZ = value;
	}

	public uint GetFlags()
	{
		return flags;
	}

	public void SetFlags(uint value)
	{
		flags = value;
	}

	public uint[] GetPageIndexes()
	{
		return pageIndexes;
	}

	public void SetPageIndexes(uint[] value)
	{
		pageIndexes = value;
	}

	public string GetSourceName()
	{
		return sourceName;
	}

	public void SetSourceName(string value)
	{
		sourceName = value;
	}

	public uint GetItemCount()
	{
		return itemCount;
	}

	public void SetItemCount(uint value)
	{
		itemCount = value;
	}

	public RegionStatistics[] GetItems()
	{
		return items;
	}

	public void SetItems(RegionStatistics[] value)
	{
		items = value;
	}

	public string GetFooterTag()
	{
		return footerTag;
	}

	public void SetFooterTag(string value)
	{
		footerTag = value;
	}

	/// <summary>
	/// Layout: 16-byte machine name, 64-byte profile name, four uint32 values, float scale, uint32
	/// page count, six float bounds, uint32 flags, 64 uint32 page indexes, 4-byte source tag,
	/// uint32 item count, that many statistics records, then a 4-byte footer tag.
	/// </summary>
	public static PrintRecord Read(Stream stream)
	{
		PrintRecord record = new PrintRecord();
		// Disposing this reader in the finally block also closes the caller's stream, even when a
		// read fails.
		BinaryReader binaryReader = new BinaryReader(stream);
		try
		{
			// Trailing zero bytes decode to '\0' characters that stay in the name. Running short
			// of data throws EndOfStreamException at the next numeric read.
			record.SetMachineName(Encoding.Default.GetString(binaryReader.ReadBytes(16)));
			record.SetProfileName(Encoding.Default.GetString(binaryReader.ReadBytes(64)));
			record.SetWidthUnits(binaryReader.ReadUInt32());
			record.SetHeightUnits(binaryReader.ReadUInt32());
			record.SetLeftOffset(binaryReader.ReadUInt32());
			record.SetTopOffset(binaryReader.ReadUInt32());
			record.SetScaleFactor(binaryReader.ReadSingle());
			record.SetPageCount(binaryReader.ReadUInt32());
			record.SetMinX(binaryReader.ReadSingle());
			record.SetMaxX(binaryReader.ReadSingle());
			record.SetMinY(binaryReader.ReadSingle());
			record.SetMaxY(binaryReader.ReadSingle());
			record.SetMinZ(binaryReader.ReadSingle());
			record.SetMaxZ(binaryReader.ReadSingle());
			record.SetFlags(binaryReader.ReadUInt32());
			record.SetPageIndexes(new uint[64]);
			for (int index = 0; index < record.GetPageIndexes().Length; index++)
			{
				record.GetPageIndexes()[index] = binaryReader.ReadUInt32();
			}
			record.SetSourceName(Encoding.Default.GetString(binaryReader.ReadBytes(4)));
			record.SetItemCount(binaryReader.ReadUInt32());
			List<RegionStatistics> readItems = new List<RegionStatistics>();
			// The count comes straight from the stream, and a long index compares against any uint
			// value without overflow.
			for (long item = 0; item < record.GetItemCount(); item++)
			{
				readItems.Add(RegionStatistics.Read(binaryReader));
			}
			record.SetItems(readItems.ToArray());
			record.SetFooterTag(Encoding.Default.GetString(binaryReader.ReadBytes(4)));
		}
		finally
		{
			((IDisposable)binaryReader).Dispose();
		}
		return record;
	}

	public static void Write(Stream stream, PrintRecord record)
	{
		BinaryWriter binaryWriter = new BinaryWriter(stream);
		try
		{
			binaryWriter.Write(Encoding.ASCII.GetBytes(record.GetMachineName()));
			// Padding is by character count: a 5-character name writes 5 bytes then 11 zeros.
			// ASCII encodes each character as one byte, so the count holds. A name over 16
			// characters gets no padding.
			for (int padding = 0; padding < 16 - record.GetMachineName().Length; padding++)
			{
				binaryWriter.Write((byte)0);
			}
			binaryWriter.Write(Encoding.ASCII.GetBytes(record.GetProfileName()));
			for (int padding = 0; padding < 64 - record.GetProfileName().Length; padding++)
			{
				binaryWriter.Write((byte)0);
			}
			binaryWriter.Write(record.GetWidthUnits());
			binaryWriter.Write(record.GetHeightUnits());
			binaryWriter.Write(record.GetLeftOffset());
			binaryWriter.Write(record.GetTopOffset());
			binaryWriter.Write(record.GetScaleFactor());
			binaryWriter.Write(record.GetPageCount());
			binaryWriter.Write(record.GetMinX());
			binaryWriter.Write(record.GetMaxX());
			binaryWriter.Write(record.GetMinY());
			binaryWriter.Write(record.GetMaxY());
			binaryWriter.Write(record.GetMinZ());
			binaryWriter.Write(record.GetMaxZ());
			binaryWriter.Write(record.GetFlags());
			for (int i = 0; i < record.GetPageIndexes().Length; i++)
			{
				binaryWriter.Write(record.GetPageIndexes()[i]);
			}
			// This is written unpadded, so it must be exactly 4 characters to fill Read's fixed
			// 4-byte field.
			binaryWriter.Write(Encoding.ASCII.GetBytes(record.GetSourceName()));
			binaryWriter.Write(record.GetItemCount());
			// Items are indexed up to ItemCount, so the array must hold at least that many entries
			// or the loop throws IndexOutOfRangeException.
			for (int item = 0; item < record.GetItemCount(); item++)
			{
				RegionStatistics.Write(record.GetItems()[item], binaryWriter);
			}
			// Like the source name, the footer tag must be exactly 4 characters for Read to line
			// up.
			binaryWriter.Write(Encoding.ASCII.GetBytes(record.GetFooterTag()));
		}
		finally
		{
			((IDisposable)binaryWriter).Dispose();
		}
	}

	/// <summary>
	/// Stores the statistics at slot data.SliceIndex and updates the bounds. An index at or past the
	/// array length returns with nothing changed.
	/// </summary>
	public void AddItem(ProfileDataRecord data)
	{
		// A negative SliceIndex passes this check and throws on the array store below.
		if (GetItems().Length <= data.SliceIndex)
		{
			return;
		}
		GetItems()[data.SliceIndex] = new RegionStatistics(data);
		// MinY is set to zero on every call rather than accumulated.
		SetMinY(0f);
		// MaxZ grows to the highest TopMm seen; slices with TopMm 2 and then 5 leave it at 5.
		SetMaxZ(Math.Max(GetMaxZ(), data.TopMm));
		// Starting from float.MaxValue, a first slice MinX of 2.5 sets 2.5, and a later 1.0 lowers
		// it to 1.0.
		SetMinX(Math.Min(GetMinX(), GetItems()[data.SliceIndex].GetMinX()));
		SetMaxX(Math.Min(GetMaxX(), GetItems()[data.SliceIndex].GetMinY()));
		SetMaxY(Math.Max(GetMaxY(), GetItems()[data.SliceIndex].GetMaxX()));
		SetMinZ(Math.Max(GetMinZ(), GetItems()[data.SliceIndex].GetMaxY()));
	}
}
