public class abo
{
}
