/// <summary>
/// The shared state ResourceLoader creates once and hands to every AssemblyInvoker it makes. The
/// protected code that would use it is not part of this build (see ProtectedCode), so it only
/// marks that the invoker's one-time entry point has been set up.
/// </summary>
internal sealed class ResourceContext
{
}

/// <summary>
/// The shared state ResourceLoader creates once and hands to every ScriptHost it makes; like
/// ResourceContext, it carries nothing while the protected code is absent.
/// </summary>
internal sealed class HostContext
{
}
