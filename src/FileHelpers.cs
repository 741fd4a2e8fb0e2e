/*
 * Does file-system work under the settings path from AppStartup.GetSettingsFilePath and turns any
 * exception into a false or null result instead of throwing. The directory helpers create,
 * wipe-and-recreate or extend that path. The uint-list pair shares one binary layout, and the byte
 * helpers read or write whole files.
 */
using System;
using System.IO;
using System.Linq;

internal static class FileHelpers
{
    /// <summary>
    /// Deletes the directory and everything in it before creating it again, so all existing files
    /// under the settings path are lost. If the create step throws, it returns false and the
    /// directory is left absent.
    /// </summary>
    public static bool RecreateDataDirectory()
    {
        string path;

        try
        {
            path = AppStartup.GetSettingsFilePath();

            if (Directory.Exists(path))
                Directory.Delete(path, true);

            Directory.CreateDirectory(path);

            return true;
        }
        catch (Exception)
        {
            return false;
        }
    }

    public static bool EnsureDataDirectory()
    {
        string path;

        try
        {
            path = AppStartup.GetSettingsFilePath();

            if (!Directory.Exists(path))
                Directory.CreateDirectory(path);

            return true;
        }
        catch (Exception)
        {
            return false;
        }
    }

    /// <summary>
    /// Stops with false unless the base directory exists or can be created. subDirectory is
    /// appended to the settings path with no separator added, so one of the two must supply it.
    /// </summary>
    public static bool EnsureSubDirectory(string subDirectory)
    {
        string path;

        if (!EnsureDataDirectory())
            return false;

        try
        {
            path = AppStartup.GetSettingsFilePath() + subDirectory;

            if (!Directory.Exists(path))
                Directory.CreateDirectory(path);

            return true;
        }
        catch (Exception)
        {
            return false;
        }
    }

    /// <summary>
    /// FileMode.Create truncates any existing file. The layout is a little-endian Int32 count
    /// followed by 4 bytes per value, so [1, 2] gives 12 bytes. A null list or a failed write
    /// returns false, possibly after a partial file has been written.
    /// </summary>
    public static bool WriteUintList(string fileName, System.Collections.Generic.List<uint> values)
    {
        System.IO.FileStream fileStream;
        System.IO.BinaryWriter writer;

        try
        {
            using (fileStream = System.IO.File.Open(fileName, System.IO.FileMode.Create))
            {
                using (writer = new System.IO.BinaryWriter(fileStream))
                {
                    writer.Write(values.Count);

                    foreach (uint value in values)
                    {
                        writer.Write(value);
                    }
                }
            }

            return true;
        }
        catch (Exception)
        {
            return false;
        }
    }

    public static System.Collections.Generic.List<uint> ReadUintList(string fileName)
    {
        System.IO.FileStream fileStream;
        System.IO.BinaryReader reader;
        int count;
        System.Collections.Generic.List<uint> values;
        int i;

        try
        {
            using (fileStream = System.IO.File.Open(fileName, System.IO.FileMode.Open))
            {
                using (reader = new System.IO.BinaryReader(fileStream))
                {
                    // The count is read as a signed Int32 to match WriteUintList. A negative count
                    // makes the List constructor throw, and a file holding fewer values than
                    // counted throws at end of stream; both cases return null.
                    count = reader.ReadInt32();

                    values = new System.Collections.Generic.List<uint>(count);

                    for (i = 0; i < count; i++)
                    {
                        values.Add(reader.ReadUInt32());
                    }

                    // Any bytes after the counted values are ignored.
                    return values;
                }
            }
        }
        catch (Exception)
        {
            return null;
        }
    }

    public static bool WriteBytes(string fileName, byte[] data)
    {
        try
        {
            System.IO.File.WriteAllBytes(fileName, data);

            return true;
        }
        catch (Exception)
        {
            return false;
        }
    }

    public static bool WriteByteList(string fileName, System.Collections.Generic.List<byte> data)
    {
        try
        {
            System.IO.File.WriteAllBytes(fileName, data.ToArray());

            return true;
        }
        catch (Exception)
        {
            return false;
        }
    }

    /// <summary>
    /// Returns null on any read failure, so callers can tell a failure apart from an empty file,
    /// which yields an empty list.
    /// </summary>
    public static System.Collections.Generic.List<byte> ReadBytes(string fileName)
    {
        System.Collections.Generic.List<byte> data;

        try
        {
            data = System.IO.File.ReadAllBytes(fileName).ToList();

            return data;
        }
        catch (Exception)
        {
            return null;
        }
    }
}
