using Microsoft.Cci;

internal static class MethodBodyExtensions
{
    /// <summary>
    /// Calculates the number of IL bytes occupied by the operations of this method body.
    /// </summary>
    internal static uint ComputeBodySize(this Microsoft.Cci.MutableCodeModel.MethodBody methodBody)
    {
        // Null bodies, abstract methods and bodies without operations count as zero bytes.
        if (methodBody == null || methodBody.MethodDefinition.IsAbstract || methodBody.Operations == null)
        {
            return 0;
        }

        uint totalSize = 0;

        foreach (var op in methodBody.Operations)
        {
            // Only a uint[] operand, as for a switch table, adds its entry count to the size; all
            // other operands pass 0.
            totalSize += OperationSizeCalculator.GetOperationSize(op.OperationCode, op.Value is uint[] ? ((uint[])op.Value).Length : 0);
        }

        // return size
        return totalSize;
    }
}
