public class bxj
{
}
