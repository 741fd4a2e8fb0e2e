internal interface IPickable {
    int GetPickId();
    uint GetPickMask();
    void SetPickMask(uint p0);
    uint GetPickFlags();
    void SetPickFlags(uint p0);
    void ClearPick();
    bool HasPick(uint p0);

    /// <summary>
    /// Default interface method. It passes this object to RenderTarget.WriteState, so implementers
    /// get it without writing it themselves.
    /// </summary>
    public void SetPick() {
        RenderTarget.WriteState(this);
    }
}
