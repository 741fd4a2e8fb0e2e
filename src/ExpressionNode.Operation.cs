internal sealed partial class ExpressionNode
{
    /// <summary>The operator joining the left and right operands of this node.</summary>
    public enum Operation
    {
        Multiply,
        Divide,
        Modulo,
        Power,
        Value
    }
}
