/// <summary>
/// State of a repair job; the service reports it as its int value.
/// </summary>
public enum RepairStatus
{
    In_Queue,
    Reading_File,
    Repairing,
    Repair_Success,
    Repair_Failed,
    Inserted,
    Error,
}
