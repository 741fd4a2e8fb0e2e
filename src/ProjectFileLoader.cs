/*
 * Imports a project file into the operation's Objects and LinkedCopies lists. LoadProjectFile
 * first reads every byte except the last four, computes a CRC32 over them and reads the last four
 * as a uint. It then reopens the file and passes that checksum and value to ReadProject through a
 * buffered, progress-tracking stream. Each loaded group has its children optimized and its
 * attached line objects re-homed. Only then are the groups and linked copies added.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using FCore.fobject;
using FCore.io;
using FCore.objects;

[ToolbarHint("PRJFILE_EXT", CommandCategory.Open, "\r\n    The program's own project files are files which contain objects and supports created by the software. \r\n    You can use this to open previous print jobs to edit/process them again.\r\n    ", 0)]
internal sealed class ProjectFileLoader : ImportOperation
{
	public ProjectFileLoader(MessageCallback messageCallback, LogCallback logCallback, string filePath)
		: base(messageCallback, logCallback, filePath)
	{
		CanPromptScale = false;
		AutoArrangeEnabled = false;
	}

	/// <summary>
	/// An empty path throws, but a file whose header is not readable only sets the message ErrorMessage and
	/// adds no objects.
	/// </summary>
	protected override void Execute()
	{
		if (string.IsNullOrEmpty(GetFilePath()))
		{
			throw new ArgumentNullException(EncodedStringTable.LookupString(-2032615471));
		}
		if (RenvatixFileV2.CanReadHeader(GetFilePath()))
		{
			LoadProjectFile();
			return;
		}
		ErrorMessage = EncodedStringTable.LookupString(-2032616691) + Environment.NewLine + Environment.NewLine + EncodedStringTable.LookupString(-2032616938) + Environment.NewLine + Environment.NewLine + EncodedStringTable.LookupString(-2032616820) + Environment.NewLine + Environment.NewLine + EncodedStringTable.LookupString(-2032617206);
	}

	private void LoadProjectFile()
	{
		RenvatixFileV2 renvatixFile = new RenvatixFileV2();
		long num = 0L;
		List<byte[]> list = null;
		uint date = 0u;
		uint num3 = 0u;
		using (FileStream input = new FileStream(GetFilePath(), FileMode.Open, FileAccess.Read))
		{
			using BinaryReader binaryReader = new BinaryReader(input);
			// The last 4 bytes are read separately, so the payload is the file length minus 4.
			num = input.Length - 4;
			list = new List<byte[]>();
			// One array cannot exceed Array.MaxLength, so a large payload is read in chunks. For
			// example, a payload of 2 × MaxLength + 5 bytes gives two full chunks and one 5-byte
			// chunk.
			if (num >= Array.MaxLength)
			{
				long num5 = num / Array.MaxLength;
				long num6 = num % Array.MaxLength;
				for (int i = 0; i < num5; i++)
				{
					list.Add(binaryReader.ReadBytes(Array.MaxLength));
				}
				if (num6 > 0)
				{
					list.Add(binaryReader.ReadBytes((int)num6));
				}
				// The reader now sits on the last 4 bytes, which BinaryReader reads as a
				// little-endian uint.
				date = binaryReader.ReadUInt32();
				Crc32 crc = new Crc32();
				crc.Update(list);
				num3 = crc.Checksum;
			}
			else
			{
				byte[] array = binaryReader.ReadBytes((int)(input.Length - 4));
				date = binaryReader.ReadUInt32();
				Crc32 crc2 = new Crc32();
				crc2.Update(array, 0, array.Length);
				num3 = crc2.Checksum;
			}
		}
		try
		{
			using Stream stream = File.Open(GetFilePath(), FileMode.Open, FileAccess.Read);
			using ProgressTrackingStream baseStream = new ProgressTrackingStream(stream, false);
			// The buffer is about 1% of the file length, capped at 4096 bytes. For example, a
			// 200,000-byte file gets 2000 and a 1 MB file gets 4096.
			int num7 = (int)Math.Ceiling((double)stream.Length / 100.0);
			int bufferSize = ((num7 > 4096) ? 4096 : num7);
			using BufferedStream bs = new BufferedStream(baseStream, bufferSize);
			using ResourceReader br = new ResourceReader(bs);
			// Receives the checksum and trailing value computed in the first pass.
			renvatixFile.ReadProject(br, num3, date);
		}
		catch (FirmwareException firmwareException)
		{
			// Only FirmwareException is turned into ErrorMessage, and then no objects are added.
			// Other exceptions propagate.
			ErrorMessage = firmwareException.Message;
			return;
		}
		foreach (ObjectGroup item in renvatixFile.GetStlObjects())
		{
			string text = item.OptimizeChildren();
			if (!string.IsNullOrEmpty(text))
			{
				DebugDraw.LogMessage(text);
			}
			// ToList takes a snapshot, so removing from the children inside the loop does not
			// disturb the enumeration.
			foreach (AttachedLineObject item2 in item.GetChildren().Where((AttachedObjectGroup a) => a is AttachedLineObject).Cast<AttachedLineObject>().ToList())
			{
				item.GetChildren().Remove(item2);
				// Each line object is removed from the children and its data is loaded into the
				// attached object returned by EnsureAttachedObject(null).
				item.EnsureAttachedObject(null).LoadFromModel(item2);
			}
		}
		// Groups are added only after every group has been processed.
		foreach (ObjectGroup item3 in renvatixFile.GetStlObjects())
		{
			Objects.Add(item3);
		}
		foreach (FLinkedCopy item4 in renvatixFile.GetLinkedCopies())
		{
			LinkedCopies.Add(item4);
		}
	}
}
