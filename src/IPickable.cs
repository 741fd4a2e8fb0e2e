internal interface IPickable {
    int GetPickId();
    uint GetPickMask();
    void SetPickMask(uint p0);
    uint GetPickFlags();
    void SetPickFlags(uint p0);
    void ClearPick();
    bool HasPick(uint p0);
}

// The interface's default method as an extension: the net48 runtime has no default interface methods.
internal static class PickableExtensions {
    /// <summary>
    /// It passes the object to RenderTarget.WriteState, so implementers
    /// get it without writing it themselves.
    /// </summary>
    public static void SetPick(this IPickable pickable) {
        RenderTarget.WriteState(pickable);
    }
}
