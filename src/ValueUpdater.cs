/// <summary>
/// Sends a float to the base feature's uniform location, doing nothing when that location is
/// negative.
/// </summary>
internal sealed class ValueUpdater : ProgramFeature {
    public ValueUpdater(string name) : base(name) { }


    public void UpdateValue(float _Value) {
        if (this.UniformLocation < 0) {
            return;
        }
        AppHost.GetDrawCommandSink().SetUniform(this.UniformLocation, _Value);
    }
}
