internal sealed class MaxGroundConnectDepth
{
}
