public class HoleExtrusionPanel
{
}
