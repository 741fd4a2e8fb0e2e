using System;
using System.Xml.Serialization;
using System.IO.Compression;
using System.IO;
using System.Text.Json;

namespace FCore.pelleria
{
	/// <summary>
	/// Class describes a (generated) file which belongs to a printer
	/// </summary>
	[Serializable]
	public sealed class MachineExportFile
	{
		/* Standard properties */
		Guid _FId;
		
		/// <summary>
		/// Id of entry
		/// </summary>
		public Guid Id
		{
			get { return _FId; }
			set { _FId = value; }
		}

		bool _FArchived;

		/// <summary>
		/// Archived flag
		/// </summary>
		public bool FArchived
		{
			get { return _FArchived; }
			set { _FArchived = value; }
		}

		bool _FLocked;

		/// <summary>
		/// Locked flag
		/// </summary>
		public bool FLocked
		{
			get { return _FLocked; }
			set { _FLocked = value; }
		}

		bool _FEncrypt;
		/// <summary>
		/// Files can be encrypted
		/// </summary>
		public bool FEncrypt
		{
			get { return _FEncrypt; }
			set { _FEncrypt = value; }
		}


		/// <summary>
		/// File belongs to a printer
		/// </summary>
		Guid _FMachineId;


		/// <summary>
		/// Machine Id of the file
		/// </summary>
		public Guid FMachineId
		{
			get { return _FMachineId; }
			set { _FMachineId = value; }
		}


		/// <summary>
		/// Type of the file
		/// </summary>
		MachineExportFileType _FTypeId;

		/// <summary>
		/// Type of the file
		/// </summary>
		public MachineExportFileType FTypeId
		{
			get { return _FTypeId; }
			set { _FTypeId = value; }
		}


		/// <summary>
		/// Standard name of the saved file including Extension
		/// </summary>
		string _FFileName;

		/// <summary>
		/// Standard name of file
		/// </summary>
		public string FFileName
		{
			get { return _FFileName; }
			set { _FFileName = value; }
		}
		

		/// <summary>
		/// The Body of the file as text, can be null
		/// </summary>
		string _FFileContent;

		/// <summary>
		/// Production file as Text
		/// </summary>
		public string FFileContent
		{
			get { return _FFileContent; }
			set { _FFileContent = value; }
		}

		int _FPreviewWidth;

		/// <summary>
		/// Preview Width Pixel
		/// </summary>
		public int FPreviewWidth
		{
			get { return _FPreviewWidth;}
			set { _FPreviewWidth = value; }
		}

		int _FPreviewHeight;

		/// <summary>
		/// Preview Height Pixel
		/// </summary>
		public int FPreviewHeight
		{
			get { return _FPreviewHeight; }
			set { _FPreviewHeight = value; }
		}

		bool _FPreviewTransparentBg;

		/// <summary>
		/// Preview tranparentBackground or use Color
		/// </summary>
		public bool FPreviewTransparentBg
		{
			get { return _FPreviewTransparentBg; }
			set { _FPreviewTransparentBg = value; }
		}

		/// <summary>
		/// These initializers also run through the parameterless constructor, so a deserialized
		/// record without these values still has a background color and a watermark.
		/// </summary>
		string _FPreviewBgColor = MachineSettingsWindow.VForgroundColor;

		/// <summary>
		/// Preview background color, when not transparent
		/// </summary>
		public string FPreviewBgColor
		{
			get { return _FPreviewBgColor; }
			set { _FPreviewBgColor = value; }
		}

		bool _FPreviewWatermark = true;

		/// <summary>
		/// Preview Overlay Text Watermark
		/// </summary>
		public bool FPreviewWatermark
		{
			get { return _FPreviewWatermark; }
			set { _FPreviewWatermark = value; }
		}

		bool _FPreviewUseMachineBoundingBox;
		/// <summary>
		/// Generates an image with full machine bounding box area
		/// </summary>
		public bool FPreviewUseMachineBoundingBox
		{
			get { return _FPreviewUseMachineBoundingBox; }
			set { _FPreviewUseMachineBoundingBox = value; }
		}


		FEndOfLineChar _FLineEnding;

		/// <summary>
		/// Line ending for generated text file
		/// </summary>
		public FEndOfLineChar FLineEnding
		{
			get { return _FLineEnding; }
			set { _FLineEnding = value; }
		}




		/// <summary>
		/// Constructor for a new machine file settings
		/// </summary>
		/// <param name="Machineid"></param>
		/// <param name="NoOfFiles"></param>
		public MachineExportFile(Guid Machineid, int NoOfFiles)
        {
			this.Id = Guid.NewGuid();
			FMachineId = Machineid;
			FTypeId = MachineExportFileType.TextFile;
			// Only the local copy is incremented: a count of 0 gives "File1.txt" and a count of 2
			// gives "File3.txt".
			NoOfFiles++;
			FFileName = "File" + NoOfFiles.ToString() + ".txt";

			// The default preview is 640 x 480 px on an opaque background.
			FPreviewHeight = 480;
			FPreviewWidth = 640;
			FPreviewTransparentBg = false;
			FPreviewBgColor = MachineSettingsWindow.VForgroundColor;
			FPreviewWatermark = true;
			// Content starts empty rather than null here. The parameterless path leaves it null,
			// which NormalizeNewLines tolerates.
			FFileContent = string.Empty;
		}


		/// <summary>
		/// Standard constructor for deserialiser
		/// </summary>
		public MachineExportFile()
        {

        }

		/// <summary>
		/// Provides a copy of this MachineExportFiles
		/// </summary>
		/// <param name="machineId">New machineId</param>
		/// <param name="SubFolder">Folder</param>
		/// <returns>A copy of this value</returns>
		public MachineExportFile CopyWithFileName(Guid machineId, string SubFolder)
        {
			// This is a shallow copy of all settings. Id and machine are replaced so the copy
			// belongs only to the target machine.
			MachineExportFile output = (MachineExportFile)this.MemberwiseClone();
			output.Id = Guid.NewGuid();
			output.FMachineId = machineId;

			// SubFolder must not be null. The prefix goes before the current name, so " parts "
			// with "File1.txt" gives "parts\File1.txt" on Windows. Copying that copy again nests
			// another folder.
			if (SubFolder.Length > 0)
			{
				output.FFileName = SubFolder.Trim() + Path.DirectorySeparatorChar + this.FFileName;
			}
			else
            {
				output.FFileName = this.FFileName;
			}

			return output;
		}
		/// <summary>
		/// Copy for another machine whose file name gets the prefix and an underscore in front:
		/// prefix "A" and name "x.txt" give "A_x.txt". An empty prefix keeps the name.
		/// </summary>
		public MachineExportFile CloneAsNamed(Guid aMachineId, string aPrefix)
		{
			// Every setting is carried over. Only the id and the owning machine change.
			MachineExportFile obj = (MachineExportFile)this.MemberwiseClone();
			obj.Id = Guid.NewGuid();
			obj.FMachineId = aMachineId;
			if (aPrefix.Length > 0)
			{
				obj.FFileName = aPrefix.Trim() + "_" + this.FFileName;
			}
			else
			{
				obj.FFileName = this.FFileName;
			}

			return obj;
		}
		/// <summary>
		/// Returns the string name of this filetype
		/// </summary>
		/// <returns></returns>
		public string GetTypeName()
        {
			// The enum member name serves as the localization key.
			return Localizer.Localize(FTypeId.ToString());
        }

		/// <summary>
		/// Returns EndOfLine Char
		/// </summary>
		/// <returns></returns>
		public string GetLineEndingName()
        {
			return FLineEnding.ToString();
        }

		/// <summary>
		/// Returns the string name of the file with extension
		/// </summary>
		/// <returns></returns>
		public string GetFileName()
		{
			return FFileName;
		}


		/// <summary>
		/// Returns the preview size for image types, the line ending for text files, otherwise string.Empty
		/// </summary>
		/// <returns></returns>
		public string GetDisplayName()
        {
			// These three types have no size or line ending to show, so they are handled before
			// the image and text checks.
			if (FTypeId == MachineExportFileType.Unknow)
				return string.Empty;

			if (FTypeId == MachineExportFileType.LightMask)
				return string.Empty;

			if (FTypeId == MachineExportFileType.MachineAndPrintProfileXml)
				return string.Empty;


			// For example "640 x 480 px".
			if (MachineExportFile.IsPreviewable(FTypeId))
				return FPreviewWidth.ToString() + " x " + FPreviewHeight.ToString() + " px";


			if (FTypeId == MachineExportFileType.TextFile)
				return GetLineEndingName();


			// Any other type reaches this line, such as MachineXml or the JSON types.
			return "? x ? px";
		}

		/// <summary>
		/// Returns true when this type is an image view
		/// </summary>
		/// <param name="fTypeId"></param>
		/// <returns></returns>
		public static bool IsPreviewable(MachineExportFileType fTypeId)
		{
			// Only these seven types count as image views for the size display.
			if (fTypeId == MachineExportFileType.PreviewPng)
				return true;
			if (fTypeId == MachineExportFileType.TopView)
				return true;
			if (fTypeId == MachineExportFileType.BottomView)
				return true;
			if (fTypeId == MachineExportFileType.LeftView)
				return true;
			if (fTypeId == MachineExportFileType.RightView)
				return true;
			if (fTypeId == MachineExportFileType.FrontView)
				return true;
			if (fTypeId == MachineExportFileType.BackView)
				return true;
			return false;
		}


		/// <summary>
		/// Returns a user friendly type of file depending on given Id
		/// </summary>
		/// <param name="fTypeId"></param>
		/// <returns></returns>
		public static string GetFileSuffix(MachineExportFileType fTypeId)
        {
			if (fTypeId == MachineExportFileType.Unknow)
				return "Unknow";

			if (fTypeId == MachineExportFileType.MachineAndPrintProfileXml)
				return "Machine and Printprofile xml";

			if (fTypeId == MachineExportFileType.PreviewPng)
				return "Model preview (image)";

			if (fTypeId == MachineExportFileType.TextFile)
				return "Custom text file";

			if (fTypeId == MachineExportFileType.LightMask)
				return "Lightmask (binary)";

			if (fTypeId == MachineExportFileType.MachineXml)
				return "Machinesettings (xml only)";

			if (fTypeId == MachineExportFileType.TopViewWithNames)
				return "Model top view and part names (image)";

			if (fTypeId == MachineExportFileType.PartStls)
				return "Part#.stls (3d model)";

			if (fTypeId == MachineExportFileType.SliceLog)
				return "Slicelog.json (json)";

			if (fTypeId == MachineExportFileType.SlicePartsLog)
				return "SlicePartsLog.json (json)";

			if (fTypeId == MachineExportFileType.FrontView)
				return "Front View (.png)";

			if (fTypeId == MachineExportFileType.LeftView)
				return "Left View (.png)";

			if (fTypeId == MachineExportFileType.RightView)
				return "Right View (.png)";

			if (fTypeId == MachineExportFileType.BackView)
				return "Back View (.png)";

			if (fTypeId == MachineExportFileType.TopView)
				return "Top View (.png)";

			if (fTypeId == MachineExportFileType.BottomView)
				return "Bottom View (.png)";

			if (fTypeId == MachineExportFileType.MachineJson)
				return "Machine Json (.json)";

			if (fTypeId == MachineExportFileType.PrintProfileJson)
				return "Printprofile Json (.json)";

			if (fTypeId == MachineExportFileType.JobJson)
				return "Job Json (.json)";

			// This is the fallback for any type not listed above.
			return "? Format";
		}


		/// <summary>
		/// Restores the line break
		/// </summary>
		public void NormalizeNewLines()
        {
			// Content can be null on deserialized records, and then it stays null.
			if (this.FFileContent != null)
			{
				// The marker becomes the platform newline, "\r\n" on Windows. FLineEnding is not
				// used here.
				this.FFileContent = this.FFileContent.Replace("#ENDOFLINE#", System.Environment.NewLine);
			}
		}


	}
}
