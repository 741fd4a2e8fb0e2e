/// <summary>
/// Runs a method of the program's protected code: code kept encrypted in an embedded resource and
/// called by key (licence checks, branding, some event handlers). That resource is not part of this
/// build and is not decoded here, so every call is refused with NotSupportedException; the licence
/// checks that go through it therefore fail closed.
/// </summary>
internal sealed class ScriptHost
{
    private readonly object context;

    public ScriptHost(object context)
    {
        this.context = context;
    }

    public object Execute(Stream code, string key, object[] args)
    {
        return ProtectedCode.Invoke(code, key, args);
    }

    public object arrw(Stream code, string key, object[] args)
    {
        return ProtectedCode.Invoke(code, key, args);
    }

    public object arwa(Stream code, string key, object[] args)
    {
        return ProtectedCode.Invoke(code, key, args);
    }
}

/// <summary>The second invoker of protected code (ResourceLoader.GetInvoker); refuses like ScriptHost.</summary>
internal sealed class AssemblyInvoker
{
    private readonly object context;

    public AssemblyInvoker(object context)
    {
        this.context = context;
    }

    public object aqky(Stream code, string key, object[] args)
    {
        return ProtectedCode.Invoke(code, key, args);
    }

    public object aqpy(Stream code, string key, object[] args)
    {
        return ProtectedCode.Invoke(code, key, args);
    }
}

internal static class ProtectedCode
{
    public static object Invoke(Stream code, string key, object[] args)
    {
        throw new NotSupportedException("Protected code '" + key + "' is not available in this build.");
    }
}

/// <summary>
/// Opens the encrypted resources of the protected code. Decoding them is not done here: a missing
/// resource gives null, a present one is refused.
/// </summary>
internal static class StreamDecryptor
{
    public static Stream Decrypt(Stream source, byte[] key, string name)
    {
        if (source == null)
            return null;
        throw new NotSupportedException("Encrypted resource '" + name + "' is not decoded in this build.");
    }

    public static Stream dnu(Stream source, byte[] key, string name)
    {
        return Decrypt(source, key, name);
    }
}
