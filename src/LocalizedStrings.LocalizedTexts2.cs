#pragma warning disable CS1591



/// <summary>
///   A strongly-typed resource class, for looking up localized strings, etc.
/// </summary>
internal sealed partial class LocalizedStrings {

    /// <summary>
    /// Takes no arguments and caches nothing, so each call repeats both lookups. The text it
    /// returns therefore follows whatever resourceCulture holds at the moment of the call, not its
    /// value when the class was first used.
    /// </summary>
    public static string LocalizedText0012() {
        // C# evaluates this left to right: qya() runs first, then LookupString(-2032451103), then
        // resourceCulture is read, and only then is GetString invoked. An exception from any step
        // ends the method at once, because nothing here catches it. For example, if qya() throws,
        // LookupString is never reached. The global:: prefix makes the name resolve from the root
        // namespace, so a nested or imported type also named LocalizedStrings cannot be picked up
        // instead.
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032451103), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText0022() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032451084), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText0032() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032451132), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText0042() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032451119), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText0052() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032451549), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText0062() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032451557), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText0072() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032451465), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText0082() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032451500), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText0092() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032451413), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText0102() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032451453), global::LocalizedStrings.resourceCulture);
    }
    
    /// <summary>
    /// The digits in a method's name play no part in choosing the entry; only the integer handed to
    /// LookupString does. Renaming this method leaves its result unchanged, while editing its
    /// constant makes it pass a different name to GetString.
    /// </summary>
    public static string LocalizedText0112() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032451346), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText0122() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032451330), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText0132() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032451382), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText0142() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032451370), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText0152() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032435393), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText0162() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032480505), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText0172() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032435449), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText0182() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032435434), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText0192() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032435384), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText0202() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032435266), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText0212() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032435322), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText0222() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032435222), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText0232() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032435253), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText0242() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032435667), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText0252() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032480485), global::LocalizedStrings.resourceCulture);
    }
    
    /// <summary>
    /// If GetString yields null, that null reaches the caller as is, since nothing here checks the
    /// result or substitutes a default. Callers that concatenate or format the text have to allow
    /// for that case themselves.
    /// </summary>
    public static string LocalizedText0262() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032435652), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText0272() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032435708), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText0282() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032435608), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText0292() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032435588), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText0302() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032435599), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText0312() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032435646), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText0322() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032435542), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText0332() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032435532), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText0342() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032435575), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText0352() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032480337), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText0362() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032435477), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText0372() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032435506), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText0382() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032435495), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText0392() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032435933), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText0402() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032480257), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText0412() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032435960), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText0422() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032435948), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText0432() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032435869), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText0442() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032435900), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText0452() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032435885), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText0462() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032435788), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText0472() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032435839), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText0482() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032435729), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText0492() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032435722), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText0502() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032435751), global::LocalizedStrings.resourceCulture);
    }
    
    /// <summary>
    /// These are methods, not properties, so a caller writes LocalizedText0512() with parentheses.
    /// Turning one into a property would break every call site that uses the call syntax.
    /// </summary>
    public static string LocalizedText0512() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032436181), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText0522() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032480294), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText0532() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032436175), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText0542() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032436196), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText0552() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032436113), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText0562() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032480727), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText0572() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032436108), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText0582() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032436130), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText0592() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032436059), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText0602() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032436081), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText0612() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032436069), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText0622() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032435981), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText0632() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032436006), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText0642() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032436421), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText0652() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032436380), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText0662() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032436403), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText0672() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032436306), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText0682() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032436304), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText0692() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032436229), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText0702() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032436698), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText0712() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032436681), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText0722() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032436627), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText0732() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032436612), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText0742() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032436644), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText0752() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032436653), global::LocalizedStrings.resourceCulture);
    }
    
    /// <summary>
    /// The class is internal, so despite the public modifier these accessors can only be reached
    /// from the same assembly, or from assemblies granted access through InternalsVisibleTo. Being
    /// sealed, the class cannot be used as a base class.
    /// </summary>
    public static string LocalizedText0762() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032436575), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText0772() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032436595), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText0782() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032436587), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText0792() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032436491), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText0802() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032436543), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText0812() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032436527), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText0822() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032436954), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText0832() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032436942), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText0842() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032436963), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText0852() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032436892), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText0862() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032436915), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText0872() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032436910), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText0882() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032436832), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText0892() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032436856), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText0902() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032436833), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText0912() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032436768), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText0922() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032436792), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText0932() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032437209), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText0942() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032437222), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText0952() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032437146), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText0962() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032437134), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText0972() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032469762), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText0982() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032437154), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText0992() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032437073), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText1002() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032437085), global::LocalizedStrings.resourceCulture);
    }
    
    /// <summary>
    /// Each call only reads shared state and writes none, so concurrent calls from several threads
    /// add no contention of their own. Any thread-safety question rests with qya(), LookupString
    /// and GetString.
    /// </summary>
    public static string LocalizedText1012() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032437106), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText1022() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032437095), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText1032() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032437023), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText1042() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032437051), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText1052() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032437441), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText1062() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032480765), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText1072() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032437395), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText1082() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032437381), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText1092() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032437434), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText1102() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032437420), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText1112() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032437338), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText1122() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032437323), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText1132() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032437374), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText1142() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032437359), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText1152() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032437252), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText1162() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032523915), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText1172() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032437307), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText1182() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032437296), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText1192() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032437708), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText1202() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032437760), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText1212() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032469496), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText1222() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032437650), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText1232() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032437642), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText1242() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032437692), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText1252() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032437674), global::LocalizedStrings.resourceCulture);
    }
    
    /// <summary>
    /// To add an accessor, copy this two-line shape and give it a new constant. The constant is the
    /// only link between a method and the resource name it asks for.
    /// </summary>
    public static string LocalizedText1262() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032437596), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText1272() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032437578), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText1282() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032437607), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText1292() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032470004), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText1302() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032437510), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText1312() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032437559), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText1322() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032437537), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText1332() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032437976), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText1342() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032437963), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText1352() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032437989), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText1362() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032437919), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText1372() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032437940), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText1382() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032437925), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText1392() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032437848), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText1402() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032437829), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText1412() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032437883), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText1422() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032437872), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText1432() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032480593), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText1442() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032437789), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText1452() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032437811), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText1462() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032437795), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText1472() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032438235), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText1482() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032480564), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText1492() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032438265), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText1502() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032438256), global::LocalizedStrings.resourceCulture);
    }
    
    /// <summary>
    /// Calling an accessor repeatedly in a loop repeats the key lookup and the resource lookup
    /// every time. A caller that needs the same text many times can keep the returned string in a
    /// local variable, since a .NET string cannot change once created.
    /// </summary>
    public static string LocalizedText1512() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032438169), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText1522() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032438158), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText1532() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032480569), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText1542() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032438185), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText1552() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032438084), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText1562() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032438093), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText1572() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032438143), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText1582() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032438128), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText1592() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032438022), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText1602() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032438075), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText1612() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032483085), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText1622() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032438054), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText1632() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032438496), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText1642() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032438518), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText1652() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032438506), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText1662() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032438404), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText1672() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032438460), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText1682() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032438360), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText1692() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032438388), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText1702() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032438371), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText1712() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032438290), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText1722() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032438277), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText1732() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032481006), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText1742() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032438320), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText1752() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032438722), global::LocalizedStrings.resourceCulture);
    }
    
    /// <summary>
    /// The constants are not in numeric order from one method to the next. For instance,
    /// -2032438780 here follows -2032438722 above and precedes -2032438762 below. Declaration order
    /// therefore says nothing about key order, and a new method can go anywhere in the list.
    /// </summary>
    public static string LocalizedText1762() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032438780), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText1772() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032438762), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText1782() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032438683), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText1792() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032438707), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText1802() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032480908), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText1812() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032438719), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText1822() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032438622), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText1832() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032438631), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText1842() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032438540), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText1852() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032438584), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText1862() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032439004), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText1872() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032439035), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText1882() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032438930), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText1892() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032438924), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText1902() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032438971), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText1912() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032438957), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText1922() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032438858), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText1932() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032438895), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText1942() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032438791), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText1952() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032438817), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText1962() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032439264), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText1972() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032439289), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText1982() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032439276), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText1992() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032439183), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText2002() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032439226), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText2012() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032439124), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText2022() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032439136), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText2032() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032439155), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText2042() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032439141), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText2052() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032439043), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText2062() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032439090), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText2072() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032480851), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText2082() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032439075), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText2092() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032439086), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText2102() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032480896), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText2112() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032439503), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText2122() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032439522), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText2132() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032439449), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText2142() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032439436), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText2152() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032439481), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText2162() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032439378), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText2172() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032439366), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText2182() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032439418), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText2192() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032439315), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText2202() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032439312), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText2212() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032481165), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText2222() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032439329), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText2232() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032439753), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText2242() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032439806), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText2252() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032481210), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText2262() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032439699), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText2272() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032439682), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText2282() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032439734), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText2292() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032439646), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText2302() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032439658), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText2312() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032439560), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText2322() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032439604), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText2332() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032439614), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText2342() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032440026), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText2352() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032440015), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText2362() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032440042), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText2372() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032439951), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText2382() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032439980), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText2392() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032439877), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText2402() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032439934), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText2412() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032439913), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText2422() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032439809), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText2432() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032439821), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText2442() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032439851), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText2452() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032440287), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText2462() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032440308), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText2472() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032440294), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText2482() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032440222), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText2492() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032440252), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText2502() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032440147), global::LocalizedStrings.resourceCulture);
    }
    
    /// <summary>
    /// The body is a single expression with no branching, so this method can only fail through the
    /// three calls it makes. It does no validation of its own on the key or the culture.
    /// </summary>
    public static string LocalizedText2512() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032440139), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText2522() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032440164), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText2532() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032440068), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText2542() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032440113), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText2552() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032440109), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText2562() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032440514), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText2572() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032440567), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText2582() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032440554), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText2592() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032440475), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText2602() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032440454), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText2612() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032440492), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText2622() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032440398), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText2632() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032440441), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText2642() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032440348), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText2652() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032440330), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText2662() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032481121), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText2672() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032440382), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText2682() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032440775), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText2692() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032440801), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText2702() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032440711), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText2712() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032440740), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText2722() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032440664), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText2732() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032440645), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText2742() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032440674), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText2752() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032440606), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText2762() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032440610), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText2772() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032441043), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText2782() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032441029), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText2792() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032441082), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText2802() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032440978), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText2812() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032440971), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText2822() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032441001), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText2832() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032440898), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText2842() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032440939), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText2852() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032440858), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText2862() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032440882), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText2872() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032441303), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText2882() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032441344), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText2892() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032441235), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText2902() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032441227), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText2912() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032441251), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText2922() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032441158), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText2932() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032441210), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText2942() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032441198), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText2952() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032441090), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText2962() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032441150), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText2972() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032441562), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText2982() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032441595), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText2992() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032441491), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText3002() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032441478), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText3012() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032441429), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText3022() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032481041), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText3032() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032441462), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText3042() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032441370), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText3052() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032441404), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText3062() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032481479), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText3072() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032481533), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText3082() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032481066), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText3092() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032441815), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText3102() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032441841), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText3112() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032441755), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText3122() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032441786), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText3132() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032441769), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText3142() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032441667), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText3152() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032441714), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText3162() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032441701), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText3172() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032441652), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText3182() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032442079), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText3192() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032442083), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText3202() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032442011), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText3212() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032442039), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText3222() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032442026), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText3232() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032441951), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText3242() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032441974), global::LocalizedStrings.resourceCulture);
    }
    
    public static string LocalizedText3252() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032441968), global::LocalizedStrings.resourceCulture);
    }
    
    /// <summary>
    /// This is the last accessor before the warning is restored. A public member added below the
    /// restore line would bring back the missing-documentation warning for that member unless it
    /// has its own XML comment.
    /// </summary>
    public static string LocalizedText3262() {
        return global::LocalizedStrings.qya().GetString(EncodedStringTable.LookupString(-2032441884), global::LocalizedStrings.resourceCulture);
    }
}
#pragma warning restore CS1591
