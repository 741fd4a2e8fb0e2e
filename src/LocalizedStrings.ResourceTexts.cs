internal sealed partial class LocalizedStrings {

    /// <summary>
    /// Gets its text in two steps. EncodedStringTable.LookupString turns the integer into a key,
    /// then qya().GetString looks that key up for resourceCulture. The result is returned
    /// unchanged, and every other accessor here follows the same pattern with only the integer
    /// differing.
    /// </summary>
    public static string ResourceText0012() {
        return qya().GetString(EncodedStringTable.LookupString(-2032465700), resourceCulture);
    }

    public static string ResourceText0022() {
        return qya().GetString(EncodedStringTable.LookupString(-2032466113), resourceCulture);
    }

    public static string ResourceText0032() {
        return qya().GetString(EncodedStringTable.LookupString(-2032466175), resourceCulture);
    }

    public static string ResourceText0042() {
        return qya().GetString(EncodedStringTable.LookupString(-2032466155), resourceCulture);
    }

    public static string ResourceText0052() {
        return qya().GetString(EncodedStringTable.LookupString(-2032466078), resourceCulture);
    }

    public static string ResourceText0062() {
        return qya().GetString(EncodedStringTable.LookupString(-2032466110), resourceCulture);
    }

    public static string ResourceText0072() {
        return qya().GetString(EncodedStringTable.LookupString(-2032466096), resourceCulture);
    }

    public static string ResourceText0082() {
        return qya().GetString(EncodedStringTable.LookupString(-2032466014), resourceCulture);
    }

    public static string ResourceText0092() {
        return qya().GetString(EncodedStringTable.LookupString(-2032466040), resourceCulture);
    }

    public static string ResourceText0102() {
        return qya().GetString(EncodedStringTable.LookupString(-2032466017), resourceCulture);
    }

    public static string ResourceText0112() {
        return qya().GetString(EncodedStringTable.LookupString(-2032482902), resourceCulture);
    }

    /// <summary>
    /// C# evaluates left to right. qya() runs first, then LookupString, then the read of
    /// resourceCulture, and GetString runs last. If qya() throws, the key lookup never happens.
    /// </summary>
    public static string ResourceText0122() {
        return qya().GetString(EncodedStringTable.LookupString(-2032465944), resourceCulture);
    }

    public static string ResourceText0132() {
        return qya().GetString(EncodedStringTable.LookupString(-2032465931), resourceCulture);
    }

    public static string ResourceText0142() {
        return qya().GetString(EncodedStringTable.LookupString(-2032465982), resourceCulture);
    }

    public static string ResourceText0152() {
        return qya().GetString(EncodedStringTable.LookupString(-2032466392), resourceCulture);
    }

    public static string ResourceText0162() {
        return qya().GetString(EncodedStringTable.LookupString(-2032466370), resourceCulture);
    }

    public static string ResourceText0172() {
        return qya().GetString(EncodedStringTable.LookupString(-2032466419), resourceCulture);
    }

    public static string ResourceText0182() {
        return qya().GetString(EncodedStringTable.LookupString(-2032466408), resourceCulture);
    }

    public static string ResourceText0192() {
        return qya().GetString(EncodedStringTable.LookupString(-2032466329), resourceCulture);
    }

    public static string ResourceText0202() {
        return qya().GetString(EncodedStringTable.LookupString(-2032466314), resourceCulture);
    }

    public static string ResourceText0212() {
        return qya().GetString(EncodedStringTable.LookupString(-2032466340), resourceCulture);
    }

    public static string ResourceText0222() {
        return qya().GetString(EncodedStringTable.LookupString(-2032466266), resourceCulture);
    }

    /// <summary>
    /// Nothing is cached. Each call repeats both the index lookup and the GetString lookup, so a
    /// caller that needs the text many times in a loop can keep it in a local.
    /// </summary>
    public static string ResourceText0232() {
        return qya().GetString(EncodedStringTable.LookupString(-2032466248), resourceCulture);
    }

    public static string ResourceText0242() {
        return qya().GetString(EncodedStringTable.LookupString(-2032466290), resourceCulture);
    }

    public static string ResourceText0252() {
        return qya().GetString(EncodedStringTable.LookupString(-2032466275), resourceCulture);
    }

    public static string ResourceText0262() {
        return qya().GetString(EncodedStringTable.LookupString(-2032466177), resourceCulture);
    }

    public static string ResourceText0272() {
        return qya().GetString(EncodedStringTable.LookupString(-2032466219), resourceCulture);
    }

    public static string ResourceText0282() {
        return qya().GetString(EncodedStringTable.LookupString(-2032466645), resourceCulture);
    }

    public static string ResourceText0292() {
        return qya().GetString(EncodedStringTable.LookupString(-2032482887), resourceCulture);
    }

    public static string ResourceText0302() {
        return qya().GetString(EncodedStringTable.LookupString(-2032466630), resourceCulture);
    }

    public static string ResourceText0312() {
        return qya().GetString(EncodedStringTable.LookupString(-2032466687), resourceCulture);
    }

    public static string ResourceText0322() {
        return qya().GetString(EncodedStringTable.LookupString(-2032466583), resourceCulture);
    }

    public static string ResourceText0332() {
        return qya().GetString(EncodedStringTable.LookupString(-2032466565), resourceCulture);
    }

    public static string ResourceText0342() {
        return qya().GetString(EncodedStringTable.LookupString(-2032466615), resourceCulture);
    }

    /// <summary>
    /// resourceCulture is read at the moment of the call. Changing it affects only later calls, and
    /// text already returned to a caller does not update.
    /// </summary>
    public static string ResourceText0352() {
        return qya().GetString(EncodedStringTable.LookupString(-2032466597), resourceCulture);
    }

    public static string ResourceText0362() {
        return qya().GetString(EncodedStringTable.LookupString(-2032466527), resourceCulture);
    }

    public static string ResourceText0372() {
        return qya().GetString(EncodedStringTable.LookupString(-2032525892), resourceCulture);
    }

    public static string ResourceText0382() {
        return qya().GetString(EncodedStringTable.LookupString(-2032466547), resourceCulture);
    }

    public static string ResourceText0392() {
        return qya().GetString(EncodedStringTable.LookupString(-2032466531), resourceCulture);
    }

    public static string ResourceText0402() {
        return qya().GetString(EncodedStringTable.LookupString(-2032466458), resourceCulture);
    }

    public static string ResourceText0412() {
        return qya().GetString(EncodedStringTable.LookupString(-2032466448), resourceCulture);
    }

    public static string ResourceText0422() {
        return qya().GetString(EncodedStringTable.LookupString(-2032482820), resourceCulture);
    }

    public static string ResourceText0432() {
        return qya().GetString(EncodedStringTable.LookupString(-2032466476), resourceCulture);
    }

    public static string ResourceText0442() {
        return qya().GetString(EncodedStringTable.LookupString(-2032466888), resourceCulture);
    }

    public static string ResourceText0452() {
        return qya().GetString(EncodedStringTable.LookupString(-2032466940), resourceCulture);
    }

    public static string ResourceText0462() {
        return qya().GetString(EncodedStringTable.LookupString(-2032466913), resourceCulture);
    }

    /// <summary>
    /// There is no try or catch. An exception from qya(), LookupString or GetString reaches the
    /// caller as is.
    /// </summary>
    public static string ResourceText0472() {
        return qya().GetString(EncodedStringTable.LookupString(-2032466842), resourceCulture);
    }

    public static string ResourceText0482() {
        return qya().GetString(EncodedStringTable.LookupString(-2032466871), resourceCulture);
    }

    public static string ResourceText0492() {
        return qya().GetString(EncodedStringTable.LookupString(-2032466859), resourceCulture);
    }

    public static string ResourceText0502() {
        return qya().GetString(EncodedStringTable.LookupString(-2032466782), resourceCulture);
    }

    public static string ResourceText0512() {
        return qya().GetString(EncodedStringTable.LookupString(-2032483157), resourceCulture);
    }

    public static string ResourceText0522() {
        return qya().GetString(EncodedStringTable.LookupString(-2032466812), resourceCulture);
    }

    public static string ResourceText0532() {
        return qya().GetString(EncodedStringTable.LookupString(-2032466795), resourceCulture);
    }

    public static string ResourceText0542() {
        return qya().GetString(EncodedStringTable.LookupString(-2032466696), resourceCulture);
    }

    public static string ResourceText0552() {
        return qya().GetString(EncodedStringTable.LookupString(-2032466723), resourceCulture);
    }

    public static string ResourceText0562() {
        return qya().GetString(EncodedStringTable.LookupString(-2032467160), resourceCulture);
    }

    public static string ResourceText0572() {
        return qya().GetString(EncodedStringTable.LookupString(-2032467165), resourceCulture);
    }

    /// <summary>
    /// The key exists in the source only as an integer, so the compiler cannot check that it names
    /// a real entry. A wrong index shows up only at run time, as whatever the two lookups do with
    /// it.
    /// </summary>
    public static string ResourceText0582() {
        return qya().GetString(EncodedStringTable.LookupString(-2032467145), resourceCulture);
    }

    public static string ResourceText0592() {
        return qya().GetString(EncodedStringTable.LookupString(-2032467174), resourceCulture);
    }

    public static string ResourceText0602() {
        return qya().GetString(EncodedStringTable.LookupString(-2032467181), resourceCulture);
    }

    public static string ResourceText0612() {
        return qya().GetString(EncodedStringTable.LookupString(-2032467104), resourceCulture);
    }

    public static string ResourceText0622() {
        return qya().GetString(EncodedStringTable.LookupString(-2032467122), resourceCulture);
    }

    public static string ResourceText0632() {
        return qya().GetString(EncodedStringTable.LookupString(-2032467106), resourceCulture);
    }

    public static string ResourceText0642() {
        return qya().GetString(EncodedStringTable.LookupString(-2032467017), resourceCulture);
    }

    public static string ResourceText0652() {
        return qya().GetString(EncodedStringTable.LookupString(-2032467050), resourceCulture);
    }

    public static string ResourceText0662() {
        return qya().GetString(EncodedStringTable.LookupString(-2032466953), resourceCulture);
    }

    public static string ResourceText0672() {
        return qya().GetString(EncodedStringTable.LookupString(-2032466980), resourceCulture);
    }

    public static string ResourceText0682() {
        return qya().GetString(EncodedStringTable.LookupString(-2032467419), resourceCulture);
    }

    public static string ResourceText0692() {
        return qya().GetString(EncodedStringTable.LookupString(-2032467408), resourceCulture);
    }

    /// <summary>
    /// The integer is the only thing that ties this method to its text. Swapping the integers of
    /// two accessors silently swaps their texts, and the build still succeeds.
    /// </summary>
    public static string ResourceText0702() {
        return qya().GetString(EncodedStringTable.LookupString(-2032467451), resourceCulture);
    }

    public static string ResourceText0712() {
        return qya().GetString(EncodedStringTable.LookupString(-2032467437), resourceCulture);
    }

    public static string ResourceText0722() {
        return qya().GetString(EncodedStringTable.LookupString(-2032467336), resourceCulture);
    }

    public static string ResourceText0732() {
        return qya().GetString(EncodedStringTable.LookupString(-2032467384), resourceCulture);
    }

    public static string ResourceText0742() {
        return qya().GetString(EncodedStringTable.LookupString(-2032467375), resourceCulture);
    }

    public static string ResourceText0752() {
        return qya().GetString(EncodedStringTable.LookupString(-2032467265), resourceCulture);
    }

    public static string ResourceText0762() {
        return qya().GetString(EncodedStringTable.LookupString(-2032467298), resourceCulture);
    }

    public static string ResourceText0772() {
        return qya().GetString(EncodedStringTable.LookupString(-2032467228), resourceCulture);
    }

    public static string ResourceText0782() {
        return qya().GetString(EncodedStringTable.LookupString(-2032467250), resourceCulture);
    }

    public static string ResourceText0792() {
        return qya().GetString(EncodedStringTable.LookupString(-2032467248), resourceCulture);
    }

    public static string ResourceText0802() {
        return qya().GetString(EncodedStringTable.LookupString(-2032467658), resourceCulture);
    }

    public static string ResourceText0812() {
        return qya().GetString(EncodedStringTable.LookupString(-2032467709), resourceCulture);
    }

    /// <summary>
    /// Static and without parameters, so it is called without an instance and needs no setup from
    /// the caller. Nothing in these accessors writes any state.
    /// </summary>
    public static string ResourceText0822() {
        return qya().GetString(EncodedStringTable.LookupString(-2032467608), resourceCulture);
    }

    public static string ResourceText0832() {
        return qya().GetString(EncodedStringTable.LookupString(-2032467636), resourceCulture);
    }

    public static string ResourceText0842() {
        return qya().GetString(EncodedStringTable.LookupString(-2032467628), resourceCulture);
    }

    public static string ResourceText0852() {
        return qya().GetString(EncodedStringTable.LookupString(-2032467528), resourceCulture);
    }

    public static string ResourceText0862() {
        return qya().GetString(EncodedStringTable.LookupString(-2032467554), resourceCulture);
    }

    public static string ResourceText0872() {
        return qya().GetString(EncodedStringTable.LookupString(-2032467464), resourceCulture);
    }

    public static string ResourceText0882() {
        return qya().GetString(EncodedStringTable.LookupString(-2032467490), resourceCulture);
    }

    public static string ResourceText0892() {
        return qya().GetString(EncodedStringTable.LookupString(-2032467912), resourceCulture);
    }

    public static string ResourceText0902() {
        return qya().GetString(EncodedStringTable.LookupString(-2032467946), resourceCulture);
    }

    public static string ResourceText0912() {
        return qya().GetString(EncodedStringTable.LookupString(-2032467896), resourceCulture);
    }

    public static string ResourceText0922() {
        return qya().GetString(EncodedStringTable.LookupString(-2032467881), resourceCulture);
    }

    public static string ResourceText0932() {
        return qya().GetString(EncodedStringTable.LookupString(-2032467782), resourceCulture);
    }

    /// <summary>
    /// The text is returned as stored, with no formatting. Any placeholders in it stay unfilled
    /// until the caller formats them.
    /// </summary>
    public static string ResourceText0942() {
        return qya().GetString(EncodedStringTable.LookupString(-2032467836), resourceCulture);
    }

    public static string ResourceText0952() {
        return qya().GetString(EncodedStringTable.LookupString(-2032467822), resourceCulture);
    }

    public static string ResourceText0962() {
        return qya().GetString(EncodedStringTable.LookupString(-2032467722), resourceCulture);
    }

    public static string ResourceText0972() {
        return qya().GetString(EncodedStringTable.LookupString(-2032467752), resourceCulture);
    }

    public static string ResourceText0982() {
        return qya().GetString(EncodedStringTable.LookupString(-2032451806), resourceCulture);
    }

    public static string ResourceText0992() {
        return qya().GetString(EncodedStringTable.LookupString(-2032451833), resourceCulture);
    }

    public static string ResourceText1002() {
        return qya().GetString(EncodedStringTable.LookupString(-2032451820), resourceCulture);
    }

    public static string ResourceText1012() {
        return qya().GetString(EncodedStringTable.LookupString(-2032451719), resourceCulture);
    }

    public static string ResourceText1022() {
        return qya().GetString(EncodedStringTable.LookupString(-2032451745), resourceCulture);
    }

    public static string ResourceText1032() {
        return qya().GetString(EncodedStringTable.LookupString(-2032451664), resourceCulture);
    }

    public static string ResourceText1042() {
        return qya().GetString(EncodedStringTable.LookupString(-2032451712), resourceCulture);
    }

    public static string ResourceText1052() {
        return qya().GetString(EncodedStringTable.LookupString(-2032451615), resourceCulture);
    }

    /// <summary>
    /// A new accessor needs the same two calls with its own integer. It should keep passing
    /// resourceCulture so its text follows the same culture as the rest.
    /// </summary>
    public static string ResourceText1062() {
        return qya().GetString(EncodedStringTable.LookupString(-2032469674), resourceCulture);
    }

    public static string ResourceText1072() {
        return qya().GetString(EncodedStringTable.LookupString(-2032451599), resourceCulture);
    }

    public static string ResourceText1082() {
        return qya().GetString(EncodedStringTable.LookupString(-2032451618), resourceCulture);
    }

    public static string ResourceText1092() {
        return qya().GetString(EncodedStringTable.LookupString(-2032452036), resourceCulture);
    }

    public static string ResourceText1102() {
        return qya().GetString(EncodedStringTable.LookupString(-2032452066), resourceCulture);
    }

    public static string ResourceText1112() {
        return qya().GetString(EncodedStringTable.LookupString(-2032483192), resourceCulture);
    }

    public static string ResourceText1122() {
        return qya().GetString(EncodedStringTable.LookupString(-2032523553), resourceCulture);
    }

    public static string ResourceText1132() {
        return qya().GetString(EncodedStringTable.LookupString(-2032451999), resourceCulture);
    }

    public static string ResourceText1142() {
        return qya().GetString(EncodedStringTable.LookupString(-2032452030), resourceCulture);
    }

    public static string ResourceText1152() {
        return qya().GetString(EncodedStringTable.LookupString(-2032451932), resourceCulture);
    }

    public static string ResourceText1162() {
        return qya().GetString(EncodedStringTable.LookupString(-2032451918), resourceCulture);
    }

    /// <summary>
    /// No fallback is added here. Whatever GetString yields for a key it does not have is exactly
    /// what the caller receives.
    /// </summary>
    public static string ResourceText1172() {
        return qya().GetString(EncodedStringTable.LookupString(-2032451946), resourceCulture);
    }

    public static string ResourceText1182() {
        return qya().GetString(EncodedStringTable.LookupString(-2032451842), resourceCulture);
    }

    public static string ResourceText1192() {
        return qya().GetString(EncodedStringTable.LookupString(-2032451892), resourceCulture);
    }

    public static string ResourceText1202() {
        return qya().GetString(EncodedStringTable.LookupString(-2032517698), resourceCulture);
    }

    public static string ResourceText1212() {
        return qya().GetString(EncodedStringTable.LookupString(-2032452316), resourceCulture);
    }

    public static string ResourceText1222() {
        return qya().GetString(EncodedStringTable.LookupString(-2032452293), resourceCulture);
    }

    public static string ResourceText1232() {
        return qya().GetString(EncodedStringTable.LookupString(-2032452341), resourceCulture);
    }

    public static string ResourceText1242() {
        return qya().GetString(EncodedStringTable.LookupString(-2032452242), resourceCulture);
    }

    public static string ResourceText1252() {
        return qya().GetString(EncodedStringTable.LookupString(-2032452230), resourceCulture);
    }

    public static string ResourceText1262() {
        return qya().GetString(EncodedStringTable.LookupString(-2032452286), resourceCulture);
    }

    public static string ResourceText1272() {
        return qya().GetString(EncodedStringTable.LookupString(-2032452183), resourceCulture);
    }

    /// <summary>
    /// Although declared public, the method is reachable only inside the assembly, because the
    /// enclosing class is internal.
    /// </summary>
    public static string ResourceText1282() {
        return qya().GetString(EncodedStringTable.LookupString(-2032452175), resourceCulture);
    }

    public static string ResourceText1292() {
        return qya().GetString(EncodedStringTable.LookupString(-2032452124), resourceCulture);
    }

    public static string ResourceText1302() {
        return qya().GetString(EncodedStringTable.LookupString(-2032452109), resourceCulture);
    }

    public static string ResourceText1312() {
        return qya().GetString(EncodedStringTable.LookupString(-2032483179), resourceCulture);
    }

    public static string ResourceText1322() {
        return qya().GetString(EncodedStringTable.LookupString(-2032452129), resourceCulture);
    }

    public static string ResourceText1332() {
        return qya().GetString(EncodedStringTable.LookupString(-2032452548), resourceCulture);
    }

    public static string ResourceText1342() {
        return qya().GetString(EncodedStringTable.LookupString(-2032452579), resourceCulture);
    }

    public static string ResourceText1352() {
        return qya().GetString(EncodedStringTable.LookupString(-2032452486), resourceCulture);
    }

    public static string ResourceText1362() {
        return qya().GetString(EncodedStringTable.LookupString(-2032452523), resourceCulture);
    }

    public static string ResourceText1372() {
        return qya().GetString(EncodedStringTable.LookupString(-2032452432), resourceCulture);
    }

    public static string ResourceText1382() {
        return qya().GetString(EncodedStringTable.LookupString(-2032452473), resourceCulture);
    }

    public static string ResourceText1392() {
        return qya().GetString(EncodedStringTable.LookupString(-2032452457), resourceCulture);
    }

    /// <summary>
    /// Searching the source for a resource key will not find this method, because the key is held
    /// only as the integer passed to LookupString. The method has to be matched through its index.
    /// </summary>
    public static string ResourceText1402() {
        return qya().GetString(EncodedStringTable.LookupString(-2032452365), resourceCulture);
    }

    public static string ResourceText1412() {
        return qya().GetString(EncodedStringTable.LookupString(-2032452395), resourceCulture);
    }

    public static string ResourceText1422() {
        return qya().GetString(EncodedStringTable.LookupString(-2032452822), resourceCulture);
    }

    public static string ResourceText1432() {
        return qya().GetString(EncodedStringTable.LookupString(-2032452801), resourceCulture);
    }

    public static string ResourceText1442() {
        return qya().GetString(EncodedStringTable.LookupString(-2032452813), resourceCulture);
    }

    public static string ResourceText1452() {
        return qya().GetString(EncodedStringTable.LookupString(-2032452861), resourceCulture);
    }

    public static string ResourceText1462() {
        return qya().GetString(EncodedStringTable.LookupString(-2032483101), resourceCulture);
    }

    public static string ResourceText1472() {
        return qya().GetString(EncodedStringTable.LookupString(-2032452846), resourceCulture);
    }

    public static string ResourceText1482() {
        return qya().GetString(EncodedStringTable.LookupString(-2032452738), resourceCulture);
    }

    public static string ResourceText1492() {
        return qya().GetString(EncodedStringTable.LookupString(-2032452799), resourceCulture);
    }

    public static string ResourceText1502() {
        return qya().GetString(EncodedStringTable.LookupString(-2032452675), resourceCulture);
    }

    public static string ResourceText1512() {
        return qya().GetString(EncodedStringTable.LookupString(-2032452635), resourceCulture);
    }

    /// <summary>
    /// The method has no side effects of its own. Any effect of a call comes from qya(),
    /// LookupString or GetString.
    /// </summary>
    public static string ResourceText1522() {
        return qya().GetString(EncodedStringTable.LookupString(-2032452662), resourceCulture);
    }

    public static string ResourceText1532() {
        return qya().GetString(EncodedStringTable.LookupString(-2032452653), resourceCulture);
    }

    public static string ResourceText1542() {
        return qya().GetString(EncodedStringTable.LookupString(-2032453086), resourceCulture);
    }

    public static string ResourceText1552() {
        return qya().GetString(EncodedStringTable.LookupString(-2032453091), resourceCulture);
    }

    public static string ResourceText1562() {
        return qya().GetString(EncodedStringTable.LookupString(-2032453004), resourceCulture);
    }

    public static string ResourceText1572() {
        return qya().GetString(EncodedStringTable.LookupString(-2032453050), resourceCulture);
    }

    public static string ResourceText1582() {
        return qya().GetString(EncodedStringTable.LookupString(-2032453038), resourceCulture);
    }

    public static string ResourceText1592() {
        return qya().GetString(EncodedStringTable.LookupString(-2032452930), resourceCulture);
    }

    public static string ResourceText1602() {
        return qya().GetString(EncodedStringTable.LookupString(-2032452942), resourceCulture);
    }

    public static string ResourceText1612() {
        return qya().GetString(EncodedStringTable.LookupString(-2032452962), resourceCulture);
    }

    public static string ResourceText1622() {
        return qya().GetString(EncodedStringTable.LookupString(-2032452882), resourceCulture);
    }

    public static string ResourceText1632() {
        return qya().GetString(EncodedStringTable.LookupString(-2032452894), resourceCulture);
    }

    /// <summary>
    /// Keeping the index in this single method means changing it here updates every caller. Copying
    /// the two calls into callers would spread the index into places a later change could miss.
    /// </summary>
    public static string ResourceText1642() {
        return qya().GetString(EncodedStringTable.LookupString(-2032452914), resourceCulture);
    }

    public static string ResourceText1652() {
        return qya().GetString(EncodedStringTable.LookupString(-2032452898), resourceCulture);
    }

    public static string ResourceText1662() {
        return qya().GetString(EncodedStringTable.LookupString(-2032453322), resourceCulture);
    }

    public static string ResourceText1672() {
        return qya().GetString(EncodedStringTable.LookupString(-2032453357), resourceCulture);
    }

    public static string ResourceText1682() {
        return qya().GetString(EncodedStringTable.LookupString(-2032453297), resourceCulture);
    }

    public static string ResourceText1692() {
        return qya().GetString(EncodedStringTable.LookupString(-2032453282), resourceCulture);
    }

    public static string ResourceText1702() {
        return qya().GetString(EncodedStringTable.LookupString(-2032453205), resourceCulture);
    }

    public static string ResourceText1712() {
        return qya().GetString(EncodedStringTable.LookupString(-2032453234), resourceCulture);
    }

    public static string ResourceText1722() {
        return qya().GetString(EncodedStringTable.LookupString(-2032453225), resourceCulture);
    }

    public static string ResourceText1732() {
        return qya().GetString(EncodedStringTable.LookupString(-2032453124), resourceCulture);
    }

    public static string ResourceText1742() {
        return qya().GetString(EncodedStringTable.LookupString(-2032453169), resourceCulture);
    }

    public static string ResourceText1752() {
        return qya().GetString(EncodedStringTable.LookupString(-2032453181), resourceCulture);
    }

    public static string ResourceText1762() {
        return qya().GetString(EncodedStringTable.LookupString(-2032453163), resourceCulture);
    }

    public static string ResourceText1772() {
        return qya().GetString(EncodedStringTable.LookupString(-2032453596), resourceCulture);
    }

    public static string ResourceText1782() {
        return qya().GetString(EncodedStringTable.LookupString(-2032453618), resourceCulture);
    }

    public static string ResourceText1792() {
        return qya().GetString(EncodedStringTable.LookupString(-2032453602), resourceCulture);
    }

    public static string ResourceText1802() {
        return qya().GetString(EncodedStringTable.LookupString(-2032453614), resourceCulture);
    }

    public static string ResourceText1812() {
        return qya().GetString(EncodedStringTable.LookupString(-2032453506), resourceCulture);
    }

    public static string ResourceText1822() {
        return qya().GetString(EncodedStringTable.LookupString(-2032453554), resourceCulture);
    }

    public static string ResourceText1832() {
        return qya().GetString(EncodedStringTable.LookupString(-2032453566), resourceCulture);
    }

    public static string ResourceText1842() {
        return qya().GetString(EncodedStringTable.LookupString(-2032453458), resourceCulture);
    }

    public static string ResourceText1852() {
        return qya().GetString(EncodedStringTable.LookupString(-2032453469), resourceCulture);
    }

    public static string ResourceText1862() {
        return qya().GetString(EncodedStringTable.LookupString(-2032453476), resourceCulture);
    }

    public static string ResourceText1872() {
        return qya().GetString(EncodedStringTable.LookupString(-2032453383), resourceCulture);
    }

    /// <summary>
    /// Callers bind to the method name, not the text. Renaming an accessor means updating every
    /// caller, while editing the stored text changes what they show without touching them.
    /// </summary>
    public static string ResourceText1882() {
        return qya().GetString(EncodedStringTable.LookupString(-2032453440), resourceCulture);
    }

    public static string ResourceText1892() {
        return qya().GetString(EncodedStringTable.LookupString(-2032453830), resourceCulture);
    }

    public static string ResourceText1902() {
        return qya().GetString(EncodedStringTable.LookupString(-2032453784), resourceCulture);
    }

    public static string ResourceText1912() {
        return qya().GetString(EncodedStringTable.LookupString(-2032453769), resourceCulture);
    }

    public static string ResourceText1922() {
        return qya().GetString(EncodedStringTable.LookupString(-2032453798), resourceCulture);
    }

    public static string ResourceText1932() {
        return qya().GetString(EncodedStringTable.LookupString(-2032453697), resourceCulture);
    }

    public static string ResourceText1942() {
        return qya().GetString(EncodedStringTable.LookupString(-2032453736), resourceCulture);
    }

    public static string ResourceText1952() {
        return qya().GetString(EncodedStringTable.LookupString(-2032453653), resourceCulture);
    }

    public static string ResourceText1962() {
        return qya().GetString(EncodedStringTable.LookupString(-2032453648), resourceCulture);
    }

    public static string ResourceText1972() {
        return qya().GetString(EncodedStringTable.LookupString(-2032453668), resourceCulture);
    }

    public static string ResourceText1982() {
        return qya().GetString(EncodedStringTable.LookupString(-2032454106), resourceCulture);
    }

    public static string ResourceText1992() {
        return qya().GetString(EncodedStringTable.LookupString(-2032454089), resourceCulture);
    }

    public static string ResourceText2002() {
        return qya().GetString(EncodedStringTable.LookupString(-2032454114), resourceCulture);
    }

    public static string ResourceText2012() {
        return qya().GetString(EncodedStringTable.LookupString(-2032454036), resourceCulture);
    }

    public static string ResourceText2022() {
        return qya().GetString(EncodedStringTable.LookupString(-2032454017), resourceCulture);
    }

    public static string ResourceText2032() {
        return qya().GetString(EncodedStringTable.LookupString(-2032454076), resourceCulture);
    }

    public static string ResourceText2042() {
        return qya().GetString(EncodedStringTable.LookupString(-2032453969), resourceCulture);
    }

    public static string ResourceText2052() {
        return qya().GetString(EncodedStringTable.LookupString(-2032454002), resourceCulture);
    }

    public static string ResourceText2062() {
        return qya().GetString(EncodedStringTable.LookupString(-2032453995), resourceCulture);
    }

    public static string ResourceText2072() {
        return qya().GetString(EncodedStringTable.LookupString(-2032453913), resourceCulture);
    }

    public static string ResourceText2082() {
        return qya().GetString(EncodedStringTable.LookupString(-2032453901), resourceCulture);
    }

    public static string ResourceText2092() {
        return qya().GetString(EncodedStringTable.LookupString(-2032453931), resourceCulture);
    }

    /// <summary>
    /// This is the last accessor in this part of the class and follows the same pattern. A new one
    /// belongs after it so the names keep their running order.
    /// </summary>
    public static string ResourceText2102() {
        return qya().GetString(EncodedStringTable.LookupString(-2032454359), resourceCulture);
    }
}
