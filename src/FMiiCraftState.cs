/// <summary>Print state a MiiCraft / DentaMile printer reports (status.print.state).</summary>
public enum FMiiCraftState
{
    Idle = 0,
    Preparing = 1,
    Printing = 2,
    Pause = 3,
    Continue = 4,
    Inspection = 5,
    Finished = 6,
    Stopped = 7,
}
