/*
 * Holds the static state and helpers shared by the serializable classes. It keeps a depth counter
 * that ValidateSerializers expects to rise while a class writes and fall while it reads, plus
 * lazily built maps between FileTypeAttribute ids and classes. ValidateSerializers checks that
 * each ISerializableSettings class reads back what it writes: it serializes into a ValueLogger,
 * deserializes from DefaultValues, then compares the depth change and the recorded property names.
 * The region at the end exposes the same flag, counter, lists and marker helpers under many other
 * names, so every alias reads and writes the same underlying fields.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;

internal static class SerializationHelper
{
    /// <summary>
    /// Shared by every class during a pass, so nested Serialize or Deserialize calls add up into
    /// one value; ValidateSerializers sets it to 0 before and after checking each class.
    /// </summary>
    public static short Depth;
    /// <summary>
    /// True only while ValidateSerializers is checking one class; the alias properties in the
    /// region below all read and write this one field.
    /// </summary>
    public static bool IsChecking;
    /// <summary>
    /// The three maps stay null until BuildTypeMaps runs, which any of the three getters triggers,
    /// and they are then built together.
    /// </summary>
    private static Dictionary<int, Type> _classNames;
    private static Dictionary<Type, int> _nameClasses;
    private static Dictionary<int, Type> _modelClassNames;
    public static bool IsValidated = false;
    /// <summary>
    /// Both lists are cleared before each class is checked and then compared entry by entry, in
    /// order.
    /// </summary>
    public static List<string> ReadPropertyNames = new List<string>();
    public static List<string> WritePropertyNames = new List<string>();
    public static void DecrementDepth()
    {
        Depth--;
    }
    public static void IncrementDepth()
    {
        Depth++;
    }
    /// <summary>
    /// Replaces Depth with the value read rather than adding to it, so any count built up before
    /// the read is lost.
    /// </summary>
    public static short LoadDepth(IValueReader a)
    {
        Depth = a.ReadInt16();
        return Depth;
    }
    /// <summary>
    /// Writes the given count as it is; Depth itself is not changed.
    /// </summary>
    public static void ApplyDepth(SettingsWriter a, short FParams)
    {
        a.LogShort(FParams);
    }
    public static Dictionary<Type, int> GetTypeToIdMap()
    {
        if (_nameClasses == null)
        {
            // One call fills all three maps, so a later GetIdToTypeMap or GetTypesById call does
            // not rebuild them.
            BuildTypeMaps();
        }
        return _nameClasses;
    }
    public static Dictionary<int, Type> GetIdToTypeMap()
    {
        if (_classNames == null)
        {
            BuildTypeMaps();
        }
        return _classNames;
    }
    /// <summary>
    /// Only the first attribute is used, and inherit is false, so subclasses need their own
    /// attribute. When reached through the lazy getters, the calling assembly is the one containing
    /// this class. The program holds two families of serializable classes that share the FTypes ids:
    /// the ISerializableSettings classes (read by ResourceReader through GetIdToTypeMap) and the
    /// IModelProvider classes (read by GeometryBinaryReader through GetTypesById). Each family gets
    /// its own id-to-type map; within a family the first class found for an id keeps it.
    /// </summary>
    public static void BuildTypeMaps()
    {
        _classNames = new Dictionary<int, Type>();
        _modelClassNames = new Dictionary<int, Type>();
        _nameClasses = new Dictionary<Type, int>();
        Assembly callingAssembly = Assembly.GetCallingAssembly();
        callingAssembly.GetTypes();
        foreach (Type item in callingAssembly.GetTypes())
        {
            object[] customAttributes = item.GetCustomAttributes(typeof(FileTypeAttribute), inherit: false);
            if (customAttributes != null && customAttributes.Length != 0)
            {
                FileTypeAttribute subRequest10 = customAttributes[0] as FileTypeAttribute;
                // Classes implementing IModelProvider go to the model map; every other attributed
                // class, including ones that implement neither interface, goes to _classNames.
                Dictionary<int, Type> idMap = typeof(IModelProvider).IsAssignableFrom(item) ? _modelClassNames : _classNames;
                if (!idMap.ContainsKey(subRequest10.Type))
                {
                    idMap.Add(subRequest10.Type, item);
                }
                // The indexer keeps every attributed class in the reverse map even when its id was
                // already taken in the forward map, so two classes can map to the same id here.
                _nameClasses[item] = subRequest10.Type;
            }
        }
        // Classes of both families (FLinkedCopy) are read by ResourceReader too; they take their id there only when no class of that family has it.
        foreach (Type dual in callingAssembly.GetTypes().Where(t => typeof(IModelProvider).IsAssignableFrom(t) && typeof(ISerializableSettings).IsAssignableFrom(t) && _nameClasses.ContainsKey(t) && !_classNames.ContainsKey(_nameClasses[t]))) _classNames.Add(_nameClasses[dual], dual);
    }
    public static void ValidateSerializers()
    {
        ValueLogger writer = new ValueLogger();
        DefaultValues reader = new DefaultValues();
        Assembly callingAssembly = null;
        // If loading the assembly's types fails, for example with a ReflectionTypeLoadException,
        // the error is printed and rethrown, so no class is checked at all.
        try
        {
            callingAssembly = Assembly.GetCallingAssembly();
            callingAssembly.GetTypes();
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex);
            throw;
        }
        foreach (Type item in callingAssembly.GetTypes())
        {
            object[] customAttributes = item.GetCustomAttributes(typeof(FileTypeAttribute), inherit: false);
            bool flag = false;
            // Only the ISerializableSettings family is checked here; the IModelProvider classes
            // share the attribute but are written through IValueSetter.
            if (customAttributes != null && customAttributes.Length != 0 && typeof(ISerializableSettings).IsAssignableFrom(item))
            {
                FileTypeAttribute fwsType = customAttributes[0] as FileTypeAttribute;
                flag = true;
                // Activator.CreateInstance needs a public parameterless constructor; a class
                // without one throws here and stops the whole validation.
                ISerializableSettings obj = (ISerializableSettings)Activator.CreateInstance(item);
                int num = 0;
                int num2 = 0;
                IsChecking = true;
                Depth = 0;
                ReadPropertyNames.Clear();
                WritePropertyNames.Clear();
                // Depth is not reset between the two calls. With PropertyCount 3, Serialize must
                // leave Depth at 3 and Deserialize must leave it at -3, which gives num = 3 and
                // num2 = 3.
                obj.Serialize(writer);
                num = Depth;
                obj.Deserialize(reader);
                num2 = -1 * Depth;
                // Any mismatch among the written count, the read count and PropertyCount is only
                // logged; checking goes on with the next type.
                if (num != obj.PropertyCount || num2 != obj.PropertyCount || num2 != num)
                {
                    DebugDraw.LogMessage(EncodedStringTable.LookupString(-2032603095) + item.Name + EncodedStringTable.LookupString(-2032603128) + num2 + EncodedStringTable.LookupString(-2032603106) + num + EncodedStringTable.LookupString(-2032603026) + obj.PropertyCount);
                }
                // Names must match in the same order, so a class that reads the same properties in
                // a different order than it writes them is reported.
                if (!areStringListsEqual(ReadPropertyNames, WritePropertyNames))
                {
                    DebugDraw.LogMessage(EncodedStringTable.LookupString(-2032603010) + item.Name + EncodedStringTable.LookupString(-2032513939));
                    DebugDraw.LogMessage(string.Join(EncodedStringTable.LookupString(-2032505045), ReadPropertyNames.ToArray()));
                    DebugDraw.LogMessage(string.Join(EncodedStringTable.LookupString(-2032505045), WritePropertyNames.ToArray()));
                }
                // The enum name of the attribute's id must equal the class name exactly; when it
                // differs, the enum name is logged.
                FCore.io.FTypes fTypes = (FCore.io.FTypes)fwsType.Type;
                if (!fTypes.ToString().Equals(item.Name))
                {
                    string hdl = EncodedStringTable.LookupString(-2032603054);
                    string name = item.Name;
                    string fp = EncodedStringTable.LookupString(-2032513939);
                    fTypes = (FCore.io.FTypes)fwsType.Type;
                    DebugDraw.LogMessage(hdl + name + fp + fTypes.ToString());
                }
                // Reset after each class so the next check starts from zero with the check flag
                // cleared.
                Depth = 0;
                IsChecking = false;
            }
            // This interface test runs for every type in the assembly, attributed or not; the
            // interface is looked up by name.
            Type interface1 = item.GetInterface(EncodedStringTable.LookupString(-2032602902));
            if (interface1 == null)
            {
                continue;
            }
            // Only the first method in the interface map is compared; if that method is inherited
            // rather than declared on this type, the type is reported.
            if (!item.GetInterfaceMap(interface1).TargetMethods[0].DeclaringType.Equals(item))
            {
                DebugDraw.LogMessage(EncodedStringTable.LookupString(-2032602889) + item.Name + EncodedStringTable.LookupString(-2032602925));
            }
            // Reaching here with flag false means the type implements the interface but was not
            // checked above, because it lacks FileTypeAttribute or is not an
            // ISerializableSettings.
            if (!flag)
            {
                DebugDraw.LogMessage(EncodedStringTable.LookupString(-2032602889) + item.Name + EncodedStringTable.LookupString(-2032603272));
            }
        }
    }
    /// <summary>
    /// Collects the member names found in the second file but not in the first, keeping the second
    /// file's order, and joins them one per line into a local string. A missing file counts as
    /// empty; a name in either file that cannot be resolved throws from getAllMemberStrings.
    /// </summary>
    public static void WriteNewEntries()
    {
        List<string> list = null;
        string path = EncodedStringTable.LookupString(-2032603228);
        string path2 = EncodedStringTable.LookupString(-2032603194);
        list = getAllMemberStrings(path);
        List<string> list2 = getAllMemberStrings(path2);
        List<string> list3 = new List<string>();
        // Contains scans the whole first list for each entry, so the cost grows with the product
        // of both list sizes.
        foreach (string item in list2)
        {
            if (!list.Contains(item))
            {
                list3.Add(item);
            }
        }
        string value = string.Empty;
        foreach (string subRequest11 in list3)
        {
            value = value + subRequest11 + Environment.NewLine;
        }
    }
    /// <summary>
    /// Pulls candidate type names out of a text file by regex; a missing file yields an empty list
    /// rather than an error.
    /// </summary>
    private static List<string> getAllMemberStrings(string FParams)
    {
        List<string> list;
        if (!File.Exists(FParams))
        {
            return new List<string>();
        }
        string[] array = File.ReadAllLines(FParams);
        list = new List<string>();
        string text;
        string[] array2;
        foreach (string value in array)
        {
            foreach (Match item in Regex.Matches(value, EncodedStringTable.LookupString(-2032603521)))
            {
                // At most 50 characters, from the match start up to the end of the line, are
                // examined.
                text = value.Substring(item.Index, Math.Min(value.Length - item.Index, 50));
                // The name ends at the first comma, or else at the first of the control characters
                // U+0001 to U+0003. For example, "A.B,C" gives "A.B", and "A.B" followed by U+0002
                // and "x" also gives "A.B". A match containing neither kind of separator adds
                // nothing.
                if (text.Contains(','))
                {
                    array2 = text.Split(',');
                    text = array2[0];
                    if (text.Contains('\u0001') || text.Contains('\u0002') || text.Contains('\u0003'))
                    {
                        array2 = text.Split(new char[3] { '\u0001', '\u0002', '\u0003' }, StringSplitOptions.RemoveEmptyEntries);
                        list.Add(array2[0]);
                    }
                    else
                    {
                        list.Add(array2[0]);
                    }
                }
                else if (text.Contains('\u0001') || text.Contains('\u0002') || text.Contains('\u0003'))
                {
                    string[] array3 = text.Split(new char[3] { '\u0001', '\u0002', '\u0003' }, StringSplitOptions.RemoveEmptyEntries);
                    list.Add(array3[0]);
                }
            }
        }
        // Distinct keeps each name once, at its first position; entries containing any of three
        // excluded substrings are then dropped.
        list = list.Distinct().Where(delegate (string entry)
        {
            if (entry.Contains(EncodedStringTable.LookupString(-2032511467)))
            {
                return false;
            }
            if (entry.Contains(EncodedStringTable.LookupString(-2032469748)))
            {
                return false;
            }
            return !entry.Contains(EncodedStringTable.LookupString(-2032602671)) ? true : false;
        }).ToList();
        string[] array4;
        string hdl;
        // Every remaining name must resolve through Type.GetType, which without an assembly
        // qualifier searches only the calling assembly and the core library. The first name that
        // fails throws, with the last dotted segment of that name in the message.
        foreach (string item2 in list)
        {
            array4 = item2.Split('.');
            hdl = array4[array4.Length - 1];
            if (Type.GetType(item2) == null)
            {
                throw new Exception(EncodedStringTable.LookupString(-2032603575) + hdl);
            }
        }
        return list;
    }
    /// <summary>
    /// Compares with ordinal, case-sensitive string.Equals, position by position; lists of
    /// different lengths are unequal without any item being compared.
    /// </summary>
    private static bool areStringListsEqual(List<string> FParams, List<string> FGraphicLayer)
    {
        if (FParams.Count != FGraphicLayer.Count)
        {
            return false;
        }
        for (int i = 0; i < FParams.Count; i++)
        {
            if (!FParams[i].Equals(FGraphicLayer[i]))
            {
                return false;
            }
            continue;
        }
        return true;
    }

    #region Names the serialized classes use
    // While IsChecking is set (the symmetry check), every class writes and reads only its own
    // values: the base part is skipped, so the depth counter ends at exactly PropertyCount. The
    // classes test this under the names below.
    public static bool SkipBase { get => IsChecking; set => IsChecking = value; }
    /// <summary>
    /// Because all of these share one field, setting any of them, for example IsRelease = true,
    /// also makes SkipBase and every other name here read true.
    /// </summary>
    public static bool SkipBaseProperties { get => IsChecking; set => IsChecking = value; }
    public static bool SkipBaseData { get => IsChecking; set => IsChecking = value; }
    public static bool SkipBaseMembers { get => IsChecking; set => IsChecking = value; }
    public static bool SkipBaseState { get => IsChecking; set => IsChecking = value; }
    public static bool SkipBaseFields { get => IsChecking; set => IsChecking = value; }
    public static bool SkipBaseCall { get => IsChecking; set => IsChecking = value; }
    public static bool SkipBaseSerialization { get => IsChecking; set => IsChecking = value; }
    public static bool SkipBaseWrite { get => IsChecking; set => IsChecking = value; }
    public static bool SkipSerialization { get => IsChecking; set => IsChecking = value; }
    public static bool SuppressBase { get => IsChecking; set => IsChecking = value; }
    public static bool IsSymmetryCheck { get => IsChecking; set => IsChecking = value; }
    public static bool CheckingSymmetry { get => IsChecking; set => IsChecking = value; }
    public static bool Enabled { get => IsChecking; set => IsChecking = value; }
    public static bool NoBackingSettings { get => IsChecking; set => IsChecking = value; }
    /// <summary>
    /// ValidateSerializers clears the shared flag after each checked class, which turns every alias
    /// here back to false.
    /// </summary>
    public static bool JsonSave { get => IsChecking; set => IsChecking = value; }
    public static bool IsExporting { get => IsChecking; set => IsChecking = value; }
    public static bool IsShallow { get => IsChecking; set => IsChecking = value; }
    public static bool CompactMode { get => IsChecking; set => IsChecking = value; }
    public static bool BaseDataDisabled { get => IsChecking; set => IsChecking = value; }
    public static bool Branded { get => IsChecking; set => IsChecking = value; }
    public static bool EnableBinaryFiles { get => IsChecking; set => IsChecking = value; }
    public static bool FastFileIO { get => IsChecking; set => IsChecking = value; }
    public static bool ForceSerialization { get => IsChecking; set => IsChecking = value; }
    public static bool IsFCADFormat { get => IsChecking; set => IsChecking = value; }
    public static bool IsLegacyFormat { get => IsChecking; set => IsChecking = value; }
    public static bool IsMinimized { get => IsChecking; set => IsChecking = value; }
    public static bool IsNoCommon { get => IsChecking; set => IsChecking = value; }
    public static bool IsRelease { get => IsChecking; set => IsChecking = value; }
    public static bool IsStrangeMode { get => IsChecking; set => IsChecking = value; }
    public static bool IsSuppressed { get => IsChecking; set => IsChecking = value; }
    public static bool IsTestMode { get => IsChecking; set => IsChecking = value; }
    public static bool IsUserVersion { get => IsChecking; set => IsChecking = value; }
    public static bool NewSerializingEnabled { get => IsChecking; set => IsChecking = value; }
    public static bool OverwriteForCompatibility { get => IsChecking; set => IsChecking = value; }
    public static bool PropertiesOnly { get => IsChecking; set => IsChecking = value; }
    public static bool SettingsFitsInFloatFormat { get => IsChecking; set => IsChecking = value; }
    public static bool ShowAbbrievationOnly { get => IsChecking; set => IsChecking = value; }
    public static bool TestAdditionalProps { get => IsChecking; set => IsChecking = value; }
    public static bool UseCompactFormat { get => IsChecking; set => IsChecking = value; }
    public static bool OPTIMIZE_SIZE { get => IsChecking; set => IsChecking = value; }
    public static bool UseProtoV2 { get => IsChecking; set => IsChecking = value; }
    public static bool UseInternalPersistance { get => IsChecking; set => IsChecking = value; }
    public static bool CompatibilityMode { get => IsChecking; set => IsChecking = value; }

    /// <summary>
    /// Version of the binary stream being read; streams of version 0 end some classes early.
    /// </summary>
    public static int BinVersion = 1;

    /// <summary>
    /// The depth counter under its other names.
    /// </summary>
    public static short depth { get => Depth; set => Depth = value; }
    /// <summary>
    /// Both aliases, like depth, read and write Depth itself, so a change made through one is seen
    /// through all.
    /// </summary>
    public static short DepthCounter { get => Depth; set => Depth = value; }

    /// <summary>
    /// Markers recorded while reading (Log) and writing (Entries, WrittenPropertyNames) during the symmetry check.
    /// </summary>
    public static List<string> Log => ReadPropertyNames;
    /// <summary>
    /// These return the live lists rather than copies, so items added through them take part in the
    /// comparison that ValidateSerializers makes.
    /// </summary>
    public static List<string> Entries => WritePropertyNames;
    public static List<string> WrittenPropertyNames => WritePropertyNames;

    /// <summary>
    /// Aliases of DecrementDepth and IncrementDepth; each moves the shared Depth by one.
    /// </summary>
    public static void Decrement()
    {
        DecrementDepth();
    }

    public static void Increment()
    {
        IncrementDepth();
    }

    /// <summary>
    /// Calling this builds all three maps on first use, just like GetTypeToIdMap.
    /// </summary>
    public static Dictionary<Type, int> GetTypeCodes()
    {
        return GetTypeToIdMap();
    }

    /// <summary>
    /// Id-to-type map of the IModelProvider classes.
    /// </summary>
    public static Dictionary<int, Type> GetTypesById()
    {
        // Checks only the model map; since BuildTypeMaps creates all three together, any one being
        // null means none were built.
        if (_modelClassNames == null)
        {
            BuildTypeMaps();
        }
        return _modelClassNames;
    }

    /// <summary>
    /// Writes a class's depth marker (its property count) to a model writer.
    /// </summary>
    public static void ApplyDepth(IValueSetter a, short count)
    {
        // Leaves Depth unchanged, matching the SettingsWriter overload.
        a.AssignShort(count);
    }

    // Writing the depth marker, under the names the classes use.
    public static void WriteDepthMarker(SettingsWriter a, short count) => ApplyDepth(a, count);
    public static void WriteDepthMarker(IValueSetter a, short count) => ApplyDepth(a, count);
    public static void WriteHeader(SettingsWriter a, short count) => ApplyDepth(a, count);
    public static void WriteHeader(IValueSetter a, short count) => ApplyDepth(a, count);
    public static void WritePropertyCount(SettingsWriter a, short count) => ApplyDepth(a, count);
    public static void WritePropertyCount(IValueSetter a, short count) => ApplyDepth(a, count);
    public static void WriteProperties(SettingsWriter a, short count) => ApplyDepth(a, count);
    public static void WriteProperties(IValueSetter a, short count) => ApplyDepth(a, count);
    /// <summary>
    /// Despite its name, this overload writes the count, like the rest of this group.
    /// </summary>
    public static void ReadProperties(IValueSetter a, short count) => ApplyDepth(a, count);

    // Reading the depth marker, under the names the classes use.
    public static short CaptureDepth(IValueReader a) => LoadDepth(a);
    /// <summary>
    /// Each of these overwrites Depth with the value read and returns it, exactly as LoadDepth
    /// does.
    /// </summary>
    public static short ReadDepthMarker(IValueReader a) => LoadDepth(a);
    public static short ReadProperties(IValueReader a) => LoadDepth(a);
    public static short ReadPropertyCount(IValueReader a) => LoadDepth(a);
    public static short CopyProperties(IValueReader a) => LoadDepth(a);
    public static short ReadHeader(IValueReader a) => LoadDepth(a);
    public static short CheckHeader(IValueReader a) => LoadDepth(a);
    #endregion
}
