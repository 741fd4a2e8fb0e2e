public class IrregularNestingLayout
{
}
