public class RepairActionView
{
}
