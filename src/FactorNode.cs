public class FactorNode
{
}
