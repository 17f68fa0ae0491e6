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
            Microsoft.Cci.MutableCodeModel.Operation op1 = ((Microsoft.Cci.MutableCodeModel.Operation)op);
            // Only a uint[] operand, as for a switch table, adds its entry count to the size; all
            // other operands pass 0.
            totalSize += OperationSizeCalculator.GetOperationSize(op1.OperationCode, (op1.Value != null && op1.Value is uint[]) ? ((uint[])(op1.Value)).Length : 0);
        }

        // return size
        return totalSize;
    }
}
