/// <summary>
/// State of a repair job; the service and the local tool report it as its int value. The order
/// matters: every state up to Repairing means "still working" (the poll loop compares with <=),
/// and Inserted is the default (0), shown like In_Queue.
/// </summary>
public enum RepairStatus
{
    Inserted,
    In_Queue,
    Reading_File,
    Repairing,
    Repair_Success,
    Repair_Failed,
    Error,
}
