/*
 * Loads every STL model listed in an XML request file. Execute deserializes the file into
 * exocadFiles, and if it can't read or parse it, reports this through Context and stops. It then
 * opens each listed path that exists and reads it as ASCII or binary STL through the base
 * importer, while missing paths are reported with AddInfo and skipped. loadedFiles keeps the
 * entries that were opened, in list order, and QueueAddObject later picks one by the model's
 * position in Objects to apply its transformation and material.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using FCore.objects;
using FCore.fio.Exocad;

[ToolbarHint(".printrequest, (Exocad importer)", CommandCategory.Open, "\nExocad can export a file with a .printrequest extension. This file is an \nxml file that contains information about the .stl models to load, their location on the disk and their orientation. \nCurrent implementation only imports files with rotational orientation. The path to the .printRequest file can be passed to the program over the command line as the first argument.\n", 0)]
internal sealed class ExocadImporter : StlImporter
{
	private ExocadFiles exocadFiles;
	private List<ExocadFile> loadedFiles = new List<ExocadFile>();

	public ExocadImporter(MessageCallback rel, LogCallback pa3, String st) : base(rel, pa3, st)
	{
		AutoArrangeEnabled = true;
	}

	protected override void Execute()
	{
		if (String.IsNullOrEmpty(GetFilePath()))
		{
			throw new ArgumentNullException("loadd");
		}

		try
		{
			// Any open, read or deserialize failure lands in the catch below, which reports it and
			// returns before any model is read.
			using (FileStream fs = new System.IO.FileStream(GetFilePath(), FileMode.Open))
			using (XmlReader reader = XmlReader.Create(fs, new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null }))
			{
				XmlSerializer serializer = new XmlSerializer(typeof(ExocadFiles));
				ExocadFiles files = (ExocadFiles)serializer.Deserialize(reader);
				exocadFiles = files;
			}
		}
		catch (System.Exception ex)
		{
			if (Context != null)
			{
				Context(false, this, LocalizedStrings.LocalizedText2032499160() + EncodedStringTable.LookupString(-2032513939) + ex.Message);
			}
			return;
		}

		if (exocadFiles == null)
		{
			Context?.Invoke(false, this, LocalizedStrings.LocalizedText2032499160() + EncodedStringTable.LookupString(-2032513939) + LocalizedStrings.LocalizedText2032484829());
			return;
		}

		// Cleared before the loop so positions in loadedFiles refer to this run's entries only.
		loadedFiles.Clear();
		foreach (ExocadFile file in exocadFiles.Files)
		{
			SetFileName(Path.GetFileName(file.Path));
			if (!File.Exists(file.Path))
			{
				AddInfo(LocalizedStrings.LocalizedText2032484754() + Environment.NewLine + file.Path);
				continue;
			}
			loadedFiles.Add(file);

			using (Stream ms = File.OpenRead(file.Path))
			{
				if (IsAsciiFormat(ms))
				{
					using (StreamReader sr = new StreamReader(ms, Encoding.ASCII, true))
					{
						ReadAscii(sr);
					}
				}
				else
				{
					using (BinaryReader br = new System.IO.BinaryReader(ms, Encoding.ASCII))
					{
						ReadBinary(br);
					}
				}
			}
		}
	}

	/// <summary>
	/// The model must be in Objects, because its index there selects the matching entry among
	/// the loaded entries.
	/// </summary>
	public override void QueueAddObject(ObjectGroup model)
	{
		int index = Objects.IndexOf(model);
		// The stored matrix is transposed and then applied to the first mesh only; an empty
		// material leaves the selected print profile unchanged.
		Matrix42 matrix = loadedFiles[index].TransformationMatrix.GetTransformationMatrix();

		matrix.Transpose();

		model.GetAllMeshes().First().MultiplyTransform(matrix);

		ActionQueue.AddStep(new ModelRegistrar(model));

		string material = loadedFiles[index].Material;

		if (!String.IsNullOrEmpty(material))
		{
			SceneState.SelectPrintProfileByKey(material);
		}
	}
}
