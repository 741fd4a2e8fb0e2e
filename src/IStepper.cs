/// <summary>
/// Three calls, Begin, Process and End, that take no parameters and return nothing.
/// </summary>
internal interface IStepper
{
    void Begin();

    void Process();

    void End();
}
