public class RepairLog
{
}
