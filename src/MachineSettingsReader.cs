/*
 * Loads a machine definition from an XML file. Files whose first two lines contain a marker string
 * are rejected with an error message and a null result.
 */
using System;
using System.IO;
using System.Xml.Serialization;

internal sealed class MachineSettingsReader : MachineFileImporter
{
    public override FCore.pelleria.Machine LoadMachine(string path, out bool success, out string errorMessage)
    {
        bool unsupported = false;
        errorMessage = string.Empty;
        success = true;
        // Reads only the first two lines; in an empty or one-line file, each missing line counts
        // as empty text. The reader is closed before the file is opened again below.
        using (StreamReader reader = new StreamReader(path))
        {
            if (string.Concat(string.Empty + reader.ReadLine(), reader.ReadLine()).Contains(EncodedStringTable.LookupString(-2032647516)))
            {
                unsupported = true;
            }
        }
        if (unsupported)
        {
            success = false;
            errorMessage = EncodedStringTable.LookupString(-2032647493);
            return null;
        }
        // Any other file is deserialized whole. XML errors surface as exceptions rather than
        // through success and errorMessage.
        using (FileStream stream = new FileStream(path, FileMode.Open))
        {
            XmlSerializer serializer = new XmlSerializer(typeof(FCore.pelleria.Machine));
            return (FCore.pelleria.Machine)serializer.Deserialize(stream);
        }
    }
}
