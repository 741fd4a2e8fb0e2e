/*
 * Imports the STL models listed in an exocad XML print request. Execute deserializes the request
 * into files, then reads each listed model as ASCII or binary facets through the base importer and
 * notes which entries were read. QueueImportedObject later maps each resulting object back to its
 * entry. It applies that entry's transformation to the object's first mesh, queues the object and
 * selects the print profile named by the entry's material.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;

using FCore.fio.Exocad;
using FCore.objects;

/// <summary>
/// Class to import in exocad format.
/// The exported file is in xml format
/// </summary>
[ImageAttribute(".printrequest, (Exocad importer)", SettingsPage.Open, "\nExocad can export a file with a .printrequest extension. This file is an \nxml file that contains information about the .stl models to load, their location on the disk and their orientation. \nCurrent implementation only imports files with rotational orientation. The path to the .printRequest file can be passed to the program over the command line as the first argument.\n", 0)]
internal sealed class ExocadImporter : StlImporter
{
    /// <summary>
    /// Null until Execute has deserialized a request; QueueImportedObject reads entries from it.
    /// </summary>
    ExocadFiles files = null;
    /// <summary>
    /// Holds the positions in files.Files of the entries whose model file existed and was read, in
    /// load order. Skipped entries leave no gap, so this list maps an object's position in a_Stl
    /// back to its entry.
    /// </summary>
    List<int> loadedIndices = new List<int>();

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="inFilename">The name of the file to import</param>
    public ExocadImporter(CommandCallback inCallback, LogCallback inFinished, string inFilename)

        : base(inCallback, inFinished, inFilename)
    {
        m_OnlyOneFileAtATime = true;
    }

    protected override void Execute()
    {
        if (string.IsNullOrEmpty(GetFilename()))
        {
            throw new ArgumentNullException(ResourceStrings.GetString(1582406624));
        }

        // Any failure while opening or parsing the request is reported through ErrorCallback and
        // ends the import without throwing.
        try
        {
            using (var fileStream = new FileStream(GetFilename(), FileMode.Open))
            {
                XmlSerializer ser = new XmlSerializer(typeof(ExocadFiles));
                files = (ExocadFiles)ser.Deserialize(fileStream);
            }
        }
        catch (System.Exception ex)
        {
            ErrorCallback?.Invoke(false, this, ResourceStrings2.ImportErrorPrefix() + ResourceStrings.GetString(1582503739) + ex.Message);
            return;
        }

        if (files == null)
        {
            ErrorCallback?.Invoke(false, this, ResourceStrings2.ImportErrorPrefix() + ResourceStrings.GetString(1582503739) + ResourceStrings2.NoFilesFound());
            return;
        }
        //for loading each .stl file from the .printrequest file

        loadedIndices.Clear();
        int entryIndex = -1;
        foreach (var exocadFile in files.Files)
        {
            // The counter advances before the existence check, so it stays equal to the entry's
            // position in files.Files even when earlier entries are skipped.
            entryIndex++;
            DisplayMessage(System.IO.Path.GetFileName(exocadFile.Path));
            if (!File.Exists(exocadFile.Path))
            {
                // A missing model is reported and skipped, and its position is not recorded in
                // loadedIndices.
                KindOfError(ResourceStrings2.FileNotFound() + Environment.NewLine + exocadFile.Path);
                continue;
            }
            else
            {
                using (var stream = File.OpenRead(exocadFile.Path))
                {
                    if (IsAsciiStream(stream))
                    {
                        using (StreamReader sr = new StreamReader(stream, System.Text.Encoding.ASCII, true))
                        {
                            ReadAsciiFacets(sr);
                        }
                    }
                    else
                    {
                        using (var rdr = new BinaryReader(stream, System.Text.Encoding.ASCII))
                        {
                            ReadBinaryFacets(rdr);
                        }
                    }
                }
                loadedIndices.Add(entryIndex);
            }

        }
    }

    /// <summary>
    /// The object's position in a_Stl selects the entry of files.Files it was loaded from, so both
    /// lists must be in the same order.
    /// </summary>
    public override void QueueImportedObject(RenderContext inStl)
    {
        int fileIndex = loadedIndices[a_Stl.IndexOf(inStl)];
        var matrixString = files.Files[fileIndex].TransformationMatrix.GetTransformationMatrix();
        matrixString.Inverse();

        // First throws if the object has no meshes; only the first mesh receives the
        // transformation.
        inStl.GetMeshes().First().ApplyMatrix(matrixString);

        ActionQueue.Add(new StlItemHolder(inStl));
        var materialName = files.Files[fileIndex].Material;
        // An empty or missing material leaves the current print profile selected.
        if (!string.IsNullOrEmpty(materialName))
        {
            AppSettings.SelectPrintProfileByKey(materialName);
        }
    }

}
