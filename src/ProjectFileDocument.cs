/*
 * Imports a project file by validating the path, reading the whole file once to compute a CRC32
 * over everything but its last four bytes, then reading it again through a progress-reporting
 * buffered stream into a RenvatixFileV2 parser. The computed checksum and the trailing 32-bit
 * value are both handed to the parser. Parsed models and linked copies then fill the inherited
 * importedObjects and linkedCopies collections, while unsupported files or DocumentLoadException
 * only set errorMessage.
 */
#nullable disable
#pragma warning disable

using System;
using System.IO;
using System.Collections.Generic;

[ImageAttribute("PRJFILE_EXT", SettingsPage.Open, "\n    The program's own project files are files which contain objects and supports created by the software. \n    You can use this to open previous print jobs to edit/process them again.\n    ", 0)]
internal sealed class ProjectFileDocument : ModelImporter
{

	public ProjectFileDocument(CommandCallback command_callback, LogCallback log_callback, string file_path) : base(command_callback, log_callback, file_path)
	{
		// Both inherited import flags are cleared for this format.
		scaleOnImport = false;
		autoArrangeParts = false;
	}

	protected override void Execute()
	{
		if (string.IsNullOrEmpty(GetFilePath()))
		{
			throw new ArgumentNullException(ResourceStrings.GetString(1582406624));
		}
		// Unsupported files add no objects; they only get the combined error message.
		if (FCore.io.RenvatixFileV2.IsSupportedFile(GetFilePath()))
		{
			this.RenvatixFileV2Check();
		}
		else
		{
			this.errorMessage = ResourceStrings.GetString(1582409404) + Environment.NewLine + Environment.NewLine + ResourceStrings.GetString(1582409639) + Environment.NewLine + Environment.NewLine + ResourceStrings.GetString(1582407741) + Environment.NewLine + Environment.NewLine + ResourceStrings.GetString(1582407867);
		}
	}

	void RenvatixFileV2Check()
	{
		long num;
		List<byte[]> data_blocks = new List<byte[]>();
		byte[] buffer;
		uint sizeToRead = 0, read_checksum = 0;
		FCore.io.RenvatixFileV2 ffp3D = new FCore.io.RenvatixFileV2();
		using (FileStream fp_input = new FileStream(GetFilePath(), FileMode.Open, FileAccess.Read))
		{
			using (BinaryReader binaryReader = new BinaryReader(fp_input))
			{
				// The body length excludes the final four bytes, which are read afterwards as a
				// uint32.
				num = fp_input.Length - 4L;
				// A single byte array cannot exceed Array.MaxLength, so larger bodies are split
				// into chunks.
				if (num >= System.Array.MaxLength)
				{
					int i, full_chunks_numb;
					long last_chunk_size;
					byte[] chunk;
					// For a body of 2 × MaxLength + 10 bytes, this gives two full chunks plus one
					// 10-byte chunk.
					full_chunks_numb = (int)(num / System.Array.MaxLength);
					last_chunk_size = (num % System.Array.MaxLength);
					for (i = 0; i < full_chunks_numb; i++)
					{
						chunk = binaryReader.ReadBytes(System.Array.MaxLength);
						data_blocks.Add(chunk);
					}
					if (last_chunk_size > 0)
					{
						chunk = binaryReader.ReadBytes((int)last_chunk_size);
						data_blocks.Add(chunk);
					}
					sizeToRead = binaryReader.ReadUInt32();
					Crc32 blocksCrc = new Crc32();
					blocksCrc.UpdateAll(data_blocks);
					read_checksum = blocksCrc.crc;
				}
				else
				{
					buffer = binaryReader.ReadBytes((int)(fp_input.Length - 4));
					sizeToRead = binaryReader.ReadUInt32();
					Crc32 bufferCrc = new Crc32();
					bufferCrc.Update(buffer, 0, buffer.Length);
					read_checksum = bufferCrc.crc;
				}
			}
		}

		try
		{
			using (FileStream fileStream = System.IO.File.Open(GetFilePath(), System.IO.FileMode.Open, System.IO.FileAccess.Read))
			{
				using (ProgressStream progressStream = new ProgressStream(fileStream, false))
				{
					// A 200,000-byte file gives a 2,000-byte buffer, and a 1,000,000-byte file is
					// capped at 4,096.
					int num2 = Math.Min(4096, (int)Math.Ceiling((double)fileStream.Length / 100.0));
					using (BufferedStream bufferedStream = new BufferedStream(progressStream, num2))
					{
						using (GeometryBinaryReader bReader = new GeometryBinaryReader(bufferedStream))
						{
							// The file is reopened from the start, so the parser reads all of it,
							// including the trailing four bytes.
							ffp3D.Read(bReader, read_checksum, sizeToRead);
						}
					}
				}
			}
		}
		catch (DocumentLoadException ex)
		{
			// Only DocumentLoadException is turned into errorMessage; other exceptions propagate
			// to the caller.
			this.errorMessage = ex.Message;
			return;
		}

		// OptimizePaths runs on every model before any model is added, and only non-empty results
		// are logged.
		foreach (RenderContext stl in ffp3D.GetModels())
		{
			string sTLFile = stl.OptimizePaths();
			if (!string.IsNullOrEmpty(sTLFile))
			{
				DebugDrawing.LogDebugMessage(sTLFile);
			}
		}

		foreach (RenderContext stl in ffp3D.GetModels())
		{
			importedObjects.Add(stl);
		}

		foreach (FCore.fobject.FLinkedCopy linkedCopy in ffp3D.GetLinkedCopies())
		{
			linkedCopies.Add(linkedCopy);
		}
	}
}
