internal sealed class SmallPillarDiameterSettings
{
}
