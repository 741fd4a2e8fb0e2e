internal sealed partial class LocalizedStrings
{
    /// <summary>
    /// Returns one localized string and takes no arguments. The fixed key -2032494589 is this
    /// method's name number negated. EncodedStringTable.LookupString turns that key into a resource
    /// name, and the object returned by GetResourceManager() is asked for that name under
    /// resourceCulture. Nothing is stored here, so every call repeats both lookups and reads
    /// resourceCulture again.
    /// </summary>
    public static string LocalizedText2032494589()
    {
        // C# evaluates the receiver before the arguments. GetResourceManager() runs first, then
        // LookupString(-2032494589), then resourceCulture is read, and only then is GetString
        // called. An exception from GetResourceManager therefore ends the call before LookupString
        // runs. An exception from LookupString ends it before GetString is reached. This method
        // adds no fallback of its own, so whatever GetString returns is handed to the caller
        // unchanged.
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032494589), resourceCulture);
    }

    /// <summary>
    /// The key here is -2032494482. That is 107 more than the previous method's key of -2032494589,
    /// so the keys are not consecutive. A new method cannot get its key by counting on from a
    /// neighbour. It has to use the key that LookupString maps to the resource name that is wanted.
    /// </summary>
    public static string LocalizedText2032494482()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032494482), resourceCulture);
    }

    /// <summary>
    /// The keys in this file are not in sorted order. Here -2032494475 comes right after
    /// -2032494482, although it is larger by 7, and the next key, -2032494517, is smaller again.
    /// Lookup never depends on where a method sits in the file, so methods can be moved or
    /// regrouped without changing any result.
    /// </summary>
    public static string LocalizedText2032494475()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032494475), resourceCulture);
    }

    public static string LocalizedText2032494517()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032494517), resourceCulture);
    }

    public static string LocalizedText2032494420()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032494420), resourceCulture);
    }

    public static string LocalizedText2032494431()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032494431), resourceCulture);
    }

    public static string LocalizedText2032494460()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032494460), resourceCulture);
    }

    public static string LocalizedText2032494353()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032494353), resourceCulture);
    }

    public static string LocalizedText2032494346()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032494346), resourceCulture);
    }

    public static string LocalizedText2032494382()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032494382), resourceCulture);
    }

    /// <summary>
    /// The key -2032494838 is 456 below the -2032494382 used just before. That shows that
    /// neighbouring methods can jump by hundreds. Each method stands on its own literal alone.
    /// </summary>
    public static string LocalizedText2032494838()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032494838), resourceCulture);
    }

    public static string LocalizedText2032494827()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032494827), resourceCulture);
    }

    public static string LocalizedText2032494724()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032494724), resourceCulture);
    }

    public static string LocalizedText2032494776()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032494776), resourceCulture);
    }

    public static string LocalizedText2032494768()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032494768), resourceCulture);
    }

    public static string LocalizedText2032494663()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032494663), resourceCulture);
    }

    public static string LocalizedText2032494690()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032494690), resourceCulture);
    }

    public static string LocalizedText2032494624()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032494624), resourceCulture);
    }

    public static string LocalizedText2032494642()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032494642), resourceCulture);
    }

    /// <summary>
    /// The public name is what callers bind to. The literal is what picks the resource. The two are
    /// linked only by the pattern that the name number equals the key negated; the compiler does
    /// not check it. Here that means 2032495057 in the name and -2032495057 in the call. If the
    /// literal is edited and the name is not, the code still compiles, and callers of this name
    /// silently get a different string.
    /// </summary>
    public static string LocalizedText2032495057()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032495057), resourceCulture);
    }

    public static string LocalizedText2032495095()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032495095), resourceCulture);
    }

    public static string LocalizedText2032495001()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032495001), resourceCulture);
    }

    public static string LocalizedText2032495025()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032495025), resourceCulture);
    }

    public static string LocalizedText2032494929()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032494929), resourceCulture);
    }

    /// <summary>
    /// This method passes -2032478070. That is far from the -20324949xx keys around it: it is 16859
    /// more than the -2032494929 of the method just before. Its position gives no hint of its key.
    /// When looking for the method that serves a given key, search by the number rather than by
    /// place in the file.
    /// </summary>
    public static string LocalizedText2032478070()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032478070), resourceCulture);
    }

    public static string LocalizedText2032494922()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032494922), resourceCulture);
    }

    public static string LocalizedText2032494947()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032494947), resourceCulture);
    }

    public static string LocalizedText2032494870()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032494870), resourceCulture);
    }

    public static string LocalizedText2032494853()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032494853), resourceCulture);
    }

    public static string LocalizedText2032494902()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032494902), resourceCulture);
    }

    public static string LocalizedText2032494889()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032494889), resourceCulture);
    }

    public static string LocalizedText2032495304()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032495304), resourceCulture);
    }

    public static string LocalizedText2032495309()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032495309), resourceCulture);
    }

    /// <summary>
    /// The key -2032469447 is 25862 more than the -2032495309 used just before. It is another case
    /// where the key is unrelated to its neighbours. The method name still follows the same
    /// negation pattern: 2032469447 in the name, -2032469447 in the call.
    /// </summary>
    public static string LocalizedText2032469447()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032469447), resourceCulture);
    }

    public static string LocalizedText2032495330()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032495330), resourceCulture);
    }

    public static string LocalizedText2032495254()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032495254), resourceCulture);
    }

    public static string LocalizedText2032495282()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032495282), resourceCulture);
    }

    public static string LocalizedText2032495186()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032495186), resourceCulture);
    }

    public static string LocalizedText2032495180()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032495180), resourceCulture);
    }

    public static string LocalizedText2032495202()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032495202), resourceCulture);
    }

    public static string LocalizedText2032495107()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032495107), resourceCulture);
    }

    public static string LocalizedText2032495144()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032495144), resourceCulture);
    }

    /// <summary>
    /// The literal -2032495579 is an int. The int range reaches down to -2147483648, so this key
    /// sits 114988069 above that limit (2147483648 - 2032495579). Any name number up to 2147483648
    /// can be negated into a valid int literal in the same way.
    /// </summary>
    public static string LocalizedText2032495579()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032495579), resourceCulture);
    }

    public static string LocalizedText2032495607()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032495607), resourceCulture);
    }

    public static string LocalizedText2032495586()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032495586), resourceCulture);
    }

    public static string LocalizedText2032495512()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032495512), resourceCulture);
    }

    public static string LocalizedText2032495493()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032495493), resourceCulture);
    }

    public static string LocalizedText2032495548()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032495548), resourceCulture);
    }

    public static string LocalizedText2032495451()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032495451), resourceCulture);
    }

    public static string LocalizedText2032495474()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032495474), resourceCulture);
    }

    public static string LocalizedText2032495468()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032495468), resourceCulture);
    }

    public static string LocalizedText2032495361()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032495361), resourceCulture);
    }

    public static string LocalizedText2032495401()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032495401), resourceCulture);
    }

    public static string LocalizedText2032495840()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032495840), resourceCulture);
    }

    public static string LocalizedText2032495821()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032495821), resourceCulture);
    }

    public static string LocalizedText2032495865()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032495865), resourceCulture);
    }

    public static string LocalizedText2032495849()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032495849), resourceCulture);
    }

    public static string LocalizedText2032495773()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032495773), resourceCulture);
    }

    public static string LocalizedText2032495754()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032495754), resourceCulture);
    }

    public static string LocalizedText2032495805()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032495805), resourceCulture);
    }

    public static string LocalizedText2032495698()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032495698), resourceCulture);
    }

    public static string LocalizedText2032495686()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032495686), resourceCulture);
    }

    public static string LocalizedText2032495740()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032495740), resourceCulture);
    }

    public static string LocalizedText2032495718()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032495718), resourceCulture);
    }

    public static string LocalizedText2032495620()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032495620), resourceCulture);
    }

    public static string LocalizedText2032495669()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032495669), resourceCulture);
    }

    public static string LocalizedText2032496084()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032496084), resourceCulture);
    }

    public static string LocalizedText2032496070()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032496070), resourceCulture);
    }

    public static string LocalizedText2032496100()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032496100), resourceCulture);
    }

    public static string LocalizedText2032496031()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032496031), resourceCulture);
    }

    public static string LocalizedText2032496060()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032496060), resourceCulture);
    }

    public static string LocalizedText2032495958()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032495958), resourceCulture);
    }

    /// <summary>
    /// The key -2032478363 lies in the -20324783xx range, and the methods right around it use
    /// -20324959xx values. resourceCulture is read at call time and not captured, so this method
    /// can return a string for a different culture from one call to the next if the field is
    /// changed in between.
    /// </summary>
    public static string LocalizedText2032478363()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032478363), resourceCulture);
    }

    public static string LocalizedText2032495988()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032495988), resourceCulture);
    }

    public static string LocalizedText2032495972()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032495972), resourceCulture);
    }

    public static string LocalizedText2032478342()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032478342), resourceCulture);
    }

    public static string LocalizedText2032495900()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032495900), resourceCulture);
    }

    public static string LocalizedText2032495921()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032495921), resourceCulture);
    }

    public static string LocalizedText2032495919()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032495919), resourceCulture);
    }

    public static string LocalizedText2032496323()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032496323), resourceCulture);
    }

    public static string LocalizedText2032496384()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032496384), resourceCulture);
    }

    /// <summary>
    /// The key here is -2032478295, again a value apart from its -20324962xx neighbours. The method
    /// is static, so callers need no instance of the class. Because the class is internal, this
    /// public method can still only be reached from code in the same assembly.
    /// </summary>
    public static string LocalizedText2032478295()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032478295), resourceCulture);
    }

    public static string LocalizedText2032496288()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032496288), resourceCulture);
    }

    public static string LocalizedText2032496320()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032496320), resourceCulture);
    }

    public static string LocalizedText2032496210()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032496210), resourceCulture);
    }

    public static string LocalizedText2032496241()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032496241), resourceCulture);
    }

    public static string LocalizedText2032496232()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032496232), resourceCulture);
    }

    public static string LocalizedText2032496160()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032496160), resourceCulture);
    }

    public static string LocalizedText2032496177()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032496177), resourceCulture);
    }

    public static string LocalizedText2032496163()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032496163), resourceCulture);
    }

    /// <summary>
    /// LocalizedText2032496593 and the next method, LocalizedText2032496592, pass keys that differ
    /// by exactly 1 (-2032496593 and -2032496592). They are still two separate methods that go to
    /// two separate entries. Treating them as one, or swapping their literals, would change which
    /// string each caller receives.
    /// </summary>
    public static string LocalizedText2032496593()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032496593), resourceCulture);
    }

    /// <summary>
    /// This is the second of the pair whose keys differ by 1. The key -2032496592 goes through the
    /// same two-step path: LookupString first, then GetString with the current resourceCulture.
    /// Nothing this method returns is shared with the method above it.
    /// </summary>
    public static string LocalizedText2032496592()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032496592), resourceCulture);
    }

    public static string LocalizedText2032496619()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032496619), resourceCulture);
    }

    public static string LocalizedText2032496543()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032496543), resourceCulture);
    }

    public static string LocalizedText2032496523()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032496523), resourceCulture);
    }

    public static string LocalizedText2032496569()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032496569), resourceCulture);
    }

    public static string LocalizedText2032496469()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032496469), resourceCulture);
    }

    public static string LocalizedText2032496455()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032496455), resourceCulture);
    }

    public static string LocalizedText2032496484()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032496484), resourceCulture);
    }

    public static string LocalizedText2032496387()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032496387), resourceCulture);
    }

    /// <summary>
    /// The key -2032478305 breaks from the -20324964xx keys on either side of it. Like every method
    /// shown here, it depends on GetResourceManager(), EncodedStringTable.LookupString and
    /// resourceCulture being usable when it is called. It keeps no state of its own between calls.
    /// </summary>
    public static string LocalizedText2032478305()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032478305), resourceCulture);
    }

    public static string LocalizedText2032496437()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032496437), resourceCulture);
    }

    public static string LocalizedText2032496431()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032496431), resourceCulture);
    }

    public static string LocalizedText2032496836()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032496836), resourceCulture);
    }

    public static string LocalizedText2032496845()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032496845), resourceCulture);
    }

    public static string LocalizedText2032496870()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032496870), resourceCulture);
    }

    public static string LocalizedText2032496799()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032496799), resourceCulture);
    }

    public static string LocalizedText2032496821()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032496821), resourceCulture);
    }

    public static string LocalizedText2032496814()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032496814), resourceCulture);
    }

    public static string LocalizedText2032496709()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032496709), resourceCulture);
    }

    public static string LocalizedText2032496739()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032496739), resourceCulture);
    }

    public static string LocalizedText2032496667()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032496667), resourceCulture);
    }

    public static string LocalizedText2032496692()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032496692), resourceCulture);
    }

    public static string LocalizedText2032496677()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032496677), resourceCulture);
    }

    public static string LocalizedText2032497092()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032497092), resourceCulture);
    }

    public static string LocalizedText2032497151()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032497151), resourceCulture);
    }

    public static string LocalizedText2032497041()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032497041), resourceCulture);
    }

    public static string LocalizedText2032497039()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032497039), resourceCulture);
    }

    public static string LocalizedText2032497061()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032497061), resourceCulture);
    }

    public static string LocalizedText2032496961()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032496961), resourceCulture);
    }

    public static string LocalizedText2032496996()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032496996), resourceCulture);
    }

    public static string LocalizedText2032496925()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032496925), resourceCulture);
    }

    public static string LocalizedText2032496953()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032496953), resourceCulture);
    }

    /// <summary>
    /// From here the keys move into the -20324973xx range: -2032497364 is 411 below the -2032496953
    /// of the method before. The change of range has no effect on how the method works. The only
    /// difference between methods is the literal passed to LookupString.
    /// </summary>
    public static string LocalizedText2032497364()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032497364), resourceCulture);
    }

    public static string LocalizedText2032497348()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032497348), resourceCulture);
    }

    public static string LocalizedText2032497395()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032497395), resourceCulture);
    }

    public static string LocalizedText2032497383()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032497383), resourceCulture);
    }

    public static string LocalizedText2032497311()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032497311), resourceCulture);
    }

    public static string LocalizedText2032497344()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032497344), resourceCulture);
    }

    public static string LocalizedText2032497326()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032497326), resourceCulture);
    }

    public static string LocalizedText2032497224()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032497224), resourceCulture);
    }

    public static string LocalizedText2032497270()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032497270), resourceCulture);
    }

    public static string LocalizedText2032497264()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032497264), resourceCulture);
    }

    public static string LocalizedText2032497159()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032497159), resourceCulture);
    }

    public static string LocalizedText2032497192()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032497192), resourceCulture);
    }

    public static string LocalizedText2032497628()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032497628), resourceCulture);
    }

    public static string LocalizedText2032497611()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032497611), resourceCulture);
    }

    public static string LocalizedText2032497640()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032497640), resourceCulture);
    }

    public static string LocalizedText2032497645()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032497645), resourceCulture);
    }

    public static string LocalizedText2032497549()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032497549), resourceCulture);
    }

    public static string LocalizedText2032497598()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032497598), resourceCulture);
    }

    public static string LocalizedText2032497503()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032497503), resourceCulture);
    }

    public static string LocalizedText2032497484()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032497484), resourceCulture);
    }

    public static string LocalizedText2032497525()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032497525), resourceCulture);
    }

    public static string LocalizedText2032497426()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032497426), resourceCulture);
    }

    public static string LocalizedText2032497459()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032497459), resourceCulture);
    }

    public static string LocalizedText2032497452()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032497452), resourceCulture);
    }

    public static string LocalizedText2032497861()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032497861), resourceCulture);
    }

    public static string LocalizedText2032497891()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032497891), resourceCulture);
    }

    public static string LocalizedText2032497816()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032497816), resourceCulture);
    }

    public static string LocalizedText2032497807()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032497807), resourceCulture);
    }

    public static string LocalizedText2032497827()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032497827), resourceCulture);
    }

    public static string LocalizedText2032497752()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032497752), resourceCulture);
    }

    public static string LocalizedText2032497737()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032497737), resourceCulture);
    }

    public static string LocalizedText2032497766()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032497766), resourceCulture);
    }

    public static string LocalizedText2032497666()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032497666), resourceCulture);
    }

    public static string LocalizedText2032497720()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032497720), resourceCulture);
    }

    public static string LocalizedText2032498131()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032498131), resourceCulture);
    }

    public static string LocalizedText2032498121()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032498121), resourceCulture);
    }

    public static string LocalizedText2032498155()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032498155), resourceCulture);
    }

    public static string LocalizedText2032498059()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032498059), resourceCulture);
    }

    public static string LocalizedText2032498081()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032498081), resourceCulture);
    }

    public static string LocalizedText2032497987()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032497987), resourceCulture);
    }

    public static string LocalizedText2032498018()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032498018), resourceCulture);
    }

    public static string LocalizedText2032497944()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032497944), resourceCulture);
    }

    public static string LocalizedText2032497930()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032497930), resourceCulture);
    }

    public static string LocalizedText2032497974()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032497974), resourceCulture);
    }

    public static string LocalizedText2032497961()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032497961), resourceCulture);
    }

    public static string LocalizedText2032498376()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032498376), resourceCulture);
    }

    /// <summary>
    /// The key -2032523580 is 25204 below the -2032498376 used just before. It is one of the few
    /// keys here that fall below the run around it, and not above it. It is still looked up the
    /// same way.
    /// </summary>
    public static string LocalizedText2032523580()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032523580), resourceCulture);
    }

    public static string LocalizedText2032498405()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032498405), resourceCulture);
    }

    public static string LocalizedText2032498327()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032498327), resourceCulture);
    }

    public static string LocalizedText2032498362()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032498362), resourceCulture);
    }

    public static string LocalizedText2032498263()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032498263), resourceCulture);
    }

    public static string LocalizedText2032498255()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032498255), resourceCulture);
    }

    public static string LocalizedText2032498303()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032498303), resourceCulture);
    }

    /// <summary>
    /// The key -2032478261 sits among -20324982xx neighbours. When adding or checking a method,
    /// compare the name number with the literal digit by digit. A single wrong digit, such as
    /// -2032478216, still compiles and reaches whatever entry LookupString maps that value to.
    /// </summary>
    public static string LocalizedText2032478261()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032478261), resourceCulture);
    }

    public static string LocalizedText2032498288()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032498288), resourceCulture);
    }

    public static string LocalizedText2032498201()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032498201), resourceCulture);
    }

    public static string LocalizedText2032498191()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032498191), resourceCulture);
    }

    public static string LocalizedText2032498219()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032498219), resourceCulture);
    }

    public static string LocalizedText2032498656()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032498656), resourceCulture);
    }

    public static string LocalizedText2032498636()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032498636), resourceCulture);
    }

    public static string LocalizedText2032498679()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032498679), resourceCulture);
    }

    public static string LocalizedText2032498659()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032498659), resourceCulture);
    }

    public static string LocalizedText2032498586()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032498586), resourceCulture);
    }

    public static string LocalizedText2032498572()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032498572), resourceCulture);
    }

    public static string LocalizedText2032498598()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032498598), resourceCulture);
    }

    public static string LocalizedText2032498522()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032498522), resourceCulture);
    }

    public static string LocalizedText2032498545()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032498545), resourceCulture);
    }

    public static string LocalizedText2032498537()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032498537), resourceCulture);
    }

    public static string LocalizedText2032498443()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032498443), resourceCulture);
    }

    public static string LocalizedText2032498485()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032498485), resourceCulture);
    }

    public static string LocalizedText2032498474()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032498474), resourceCulture);
    }

    public static string LocalizedText2032498883()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032498883), resourceCulture);
    }

    public static string LocalizedText2032498936()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032498936), resourceCulture);
    }

    public static string LocalizedText2032498916()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032498916), resourceCulture);
    }

    public static string LocalizedText2032498833()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032498833), resourceCulture);
    }

    public static string LocalizedText2032498868()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032498868), resourceCulture);
    }

    public static string LocalizedText2032498863()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032498863), resourceCulture);
    }

    public static string LocalizedText2032498764()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032498764), resourceCulture);
    }

    public static string LocalizedText2032498788()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032498788), resourceCulture);
    }

    public static string LocalizedText2032498713()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032498713), resourceCulture);
    }

    public static string LocalizedText2032498746()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032498746), resourceCulture);
    }

    public static string LocalizedText2032499160()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032499160), resourceCulture);
    }

    public static string LocalizedText2032499145()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032499145), resourceCulture);
    }

    public static string LocalizedText2032499196()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032499196), resourceCulture);
    }

    public static string LocalizedText2032499183()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032499183), resourceCulture);
    }

    public static string LocalizedText2032499080()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032499080), resourceCulture);
    }

    public static string LocalizedText2032499111()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032499111), resourceCulture);
    }

    public static string LocalizedText2032499029()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032499029), resourceCulture);
    }

    public static string LocalizedText2032499010()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032499010), resourceCulture);
    }

    public static string LocalizedText2032499055()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032499055), resourceCulture);
    }

    public static string LocalizedText2032498952()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032498952), resourceCulture);
    }

    public static string LocalizedText2032498978()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032498978), resourceCulture);
    }

    public static string LocalizedText2032499418()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032499418), resourceCulture);
    }

    public static string LocalizedText2032499404()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032499404), resourceCulture);
    }

    /// <summary>
    /// This method passes -2032478698, 20757 more than the -2032499455 that follows it. The sealed
    /// class cannot be subclassed, so this method cannot be overridden or hidden from outside.
    /// Callers always reach exactly this body.
    /// </summary>
    public static string LocalizedText2032478698()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032478698), resourceCulture);
    }

    public static string LocalizedText2032499455()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032499455), resourceCulture);
    }

    public static string LocalizedText2032499349()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032499349), resourceCulture);
    }

    /// <summary>
    /// The key -2032478615 lies outside the -20324993xx run of the methods next to it. Two calls in
    /// a row to this method do the full lookup twice. A caller that needs the same text many times
    /// within one culture can keep the returned string instead of calling again.
    /// </summary>
    public static string LocalizedText2032478615()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032478615), resourceCulture);
    }

    public static string LocalizedText2032499339()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032499339), resourceCulture);
    }

    public static string LocalizedText2032499363()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032499363), resourceCulture);
    }

    public static string LocalizedText2032499281()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032499281), resourceCulture);
    }

    public static string LocalizedText2032499269()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032499269), resourceCulture);
    }

    public static string LocalizedText2032499323()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032499323), resourceCulture);
    }

    public static string LocalizedText2032499305()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032499305), resourceCulture);
    }

    public static string LocalizedText2032499231()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032499231), resourceCulture);
    }

    public static string LocalizedText2032499213()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032499213), resourceCulture);
    }

    public static string LocalizedText2032499235()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032499235), resourceCulture);
    }

    public static string LocalizedText2032499678()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032499678), resourceCulture);
    }

    public static string LocalizedText2032499661()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032499661), resourceCulture);
    }

    public static string LocalizedText2032499690()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032499690), resourceCulture);
    }

    public static string LocalizedText2032499595()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032499595), resourceCulture);
    }

    public static string LocalizedText2032499641()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032499641), resourceCulture);
    }

    public static string LocalizedText2032478594()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032478594), resourceCulture);
    }

    public static string LocalizedText2032499549()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032499549), resourceCulture);
    }

    public static string LocalizedText2032499569()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032499569), resourceCulture);
    }

    public static string LocalizedText2032499557()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032499557), resourceCulture);
    }

    public static string LocalizedText2032499482()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032499482), resourceCulture);
    }

    public static string LocalizedText2032499507()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032499507), resourceCulture);
    }

    public static string LocalizedText2032499499()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032499499), resourceCulture);
    }

    public static string LocalizedText2032478642()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032478642), resourceCulture);
    }

    public static string LocalizedText2032499916()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032499916), resourceCulture);
    }

    public static string LocalizedText2032499938()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032499938), resourceCulture);
    }

    public static string LocalizedText2032499866()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032499866), resourceCulture);
    }

    public static string LocalizedText2032499894()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032499894), resourceCulture);
    }

    public static string LocalizedText2032499886()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032499886), resourceCulture);
    }

    public static string LocalizedText2032499782()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032499782), resourceCulture);
    }

    public static string LocalizedText2032499809()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032499809), resourceCulture);
    }

    public static string LocalizedText2032499717()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032499717), resourceCulture);
    }

    public static string LocalizedText2032499746()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032499746), resourceCulture);
    }

    public static string LocalizedText2032500163()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032500163), resourceCulture);
    }

    public static string LocalizedText2032500213()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032500213), resourceCulture);
    }

    public static string LocalizedText2032500122()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032500122), resourceCulture);
    }

    public static string LocalizedText2032478629()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032478629), resourceCulture);
    }

    public static string LocalizedText2032500149()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032500149), resourceCulture);
    }

    public static string LocalizedText2032500052()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032500052), resourceCulture);
    }

    public static string LocalizedText2032500047()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032500047), resourceCulture);
    }

    public static string LocalizedText2032500076()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032500076), resourceCulture);
    }

    public static string LocalizedText2032499975()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032499975), resourceCulture);
    }

    public static string LocalizedText2032500003()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032500003), resourceCulture);
    }

    /// <summary>
    /// The key -2032469058 is 31362 more than the -2032500420 of the method after it. That is one
    /// of the largest jumps between neighbours in this run, and it matters only for finding the
    /// method, not for how it runs.
    /// </summary>
    public static string LocalizedText2032469058()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032469058), resourceCulture);
    }

    public static string LocalizedText2032500420()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032500420), resourceCulture);
    }

    public static string LocalizedText2032500475()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032500475), resourceCulture);
    }

    public static string LocalizedText2032500369()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032500369), resourceCulture);
    }

    public static string LocalizedText2032500367()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032500367), resourceCulture);
    }

    public static string LocalizedText2032500389()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032500389), resourceCulture);
    }

    public static string LocalizedText2032500313()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032500313), resourceCulture);
    }

    public static string LocalizedText2032500341()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032500341), resourceCulture);
    }

    public static string LocalizedText2032500246()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032500246), resourceCulture);
    }

    public static string LocalizedText2032500280()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032500280), resourceCulture);
    }

    public static string LocalizedText2032500698()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032500698), resourceCulture);
    }

    public static string LocalizedText2032500723()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032500723), resourceCulture);
    }

    /// <summary>
    /// The key -2032478530 is another value apart from its -20325007xx neighbours. The resource
    /// name comes from LookupString and not from a literal in this file. Renaming a resource has to
    /// be matched by whatever LookupString maps this key to, or GetString is asked for a name that
    /// is no longer there.
    /// </summary>
    public static string LocalizedText2032478530()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032478530), resourceCulture);
    }

    public static string LocalizedText2032500713()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032500713), resourceCulture);
    }

    public static string LocalizedText2032500623()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032500623), resourceCulture);
    }

    public static string LocalizedText2032500645()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032500645), resourceCulture);
    }

    public static string LocalizedText2032500551()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032500551), resourceCulture);
    }

    public static string LocalizedText2032500598()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032500598), resourceCulture);
    }

    public static string LocalizedText2032478588()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032478588), resourceCulture);
    }

    public static string LocalizedText2032500581()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032500581), resourceCulture);
    }

    public static string LocalizedText2032500509()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032500509), resourceCulture);
    }

    public static string LocalizedText2032500489()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032500489), resourceCulture);
    }

    public static string LocalizedText2032500541()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032500541), resourceCulture);
    }

    /// <summary>
    /// This method and those just after it use keys around -20324845xx and -20324844xx. The methods
    /// just before used keys around -20325005xx. For example, -2032484573 is 15968 more than the
    /// -2032500541 of the method before it.
    /// </summary>
    public static string LocalizedText2032484573()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032484573), resourceCulture);
    }

    public static string LocalizedText2032484606()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032484606), resourceCulture);
    }

    public static string LocalizedText2032484508()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032484508), resourceCulture);
    }

    public static string LocalizedText2032484529()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032484529), resourceCulture);
    }

    public static string LocalizedText2032484525()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032484525), resourceCulture);
    }

    public static string LocalizedText2032484426()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032484426), resourceCulture);
    }

    public static string LocalizedText2032484479()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032484479), resourceCulture);
    }

    public static string LocalizedText2032484369()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032484369), resourceCulture);
    }

    public static string LocalizedText2032478475()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032478475), resourceCulture);
    }

    public static string LocalizedText2032484382()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032484382), resourceCulture);
    }

    /// <summary>
    /// The key -2032523535 is 39153 below the -2032484382 used just before. It is the same kind of
    /// outlier as the -2032523580 key used earlier, and it is handled by the same two-step lookup.
    /// </summary>
    public static string LocalizedText2032523535()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032523535), resourceCulture);
    }

    public static string LocalizedText2032484406()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032484406), resourceCulture);
    }

    public static string LocalizedText2032484398()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032484398), resourceCulture);
    }

    public static string LocalizedText2032484829()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032484829), resourceCulture);
    }

    public static string LocalizedText2032484851()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032484851), resourceCulture);
    }

    public static string LocalizedText2032484836()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032484836), resourceCulture);
    }

    public static string LocalizedText2032484754()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032484754), resourceCulture);
    }

    public static string LocalizedText2032484743()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032484743), resourceCulture);
    }

    public static string LocalizedText2032484792()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032484792), resourceCulture);
    }

    public static string LocalizedText2032484696()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032484696), resourceCulture);
    }

    public static string LocalizedText2032484676()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032484676), resourceCulture);
    }

    public static string LocalizedText2032484685()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032484685), resourceCulture);
    }

    public static string LocalizedText2032484730()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032484730), resourceCulture);
    }

    public static string LocalizedText2032484720()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032484720), resourceCulture);
    }

    public static string LocalizedText2032484640()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032484640), resourceCulture);
    }

    public static string LocalizedText2032484659()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032484659), resourceCulture);
    }

    public static string LocalizedText2032484650()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032484650), resourceCulture);
    }

    /// <summary>
    /// From here the keys move into the -20324850xx range. -2032485060 is 410 below the -2032484650
    /// of the method before. As elsewhere, the size of the jump says nothing about the text
    /// returned.
    /// </summary>
    public static string LocalizedText2032485060()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032485060), resourceCulture);
    }

    public static string LocalizedText2032485114()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032485114), resourceCulture);
    }

    public static string LocalizedText2032485093()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032485093), resourceCulture);
    }

    public static string LocalizedText2032484999()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032484999), resourceCulture);
    }

    public static string LocalizedText2032485025()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032485025), resourceCulture);
    }

    public static string LocalizedText2032484956()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032484956), resourceCulture);
    }

    public static string LocalizedText2032484980()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032484980), resourceCulture);
    }

    public static string LocalizedText2032484966()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032484966), resourceCulture);
    }

    public static string LocalizedText2032484895()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032484895), resourceCulture);
    }

    public static string LocalizedText2032484918()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032484918), resourceCulture);
    }

    public static string LocalizedText2032484912()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032484912), resourceCulture);
    }

    /// <summary>
    /// The final method passes -2032485319, 407 below the -2032484912 of the method before. It
    /// follows the same rules as every other method here: it reads resourceCulture afresh, it does
    /// the key-to-name lookup before the string lookup, and it returns the result unchanged.
    /// </summary>
    public static string LocalizedText2032485319()
    {
        return GetResourceManager().GetString(EncodedStringTable.LookupString(-2032485319), resourceCulture);
    }
}
