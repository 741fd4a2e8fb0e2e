internal class BgCodeSection
{
}
