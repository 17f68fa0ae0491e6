using Microsoft.Cci;
using Microsoft.Cci.MutableCodeModel;

/// <summary>
/// Holds an operation such as arraylength, bge_s, br_s, etc...
/// </summary>
class OperationHolder
{
    /// <summary>
    /// Set once in the constructor and only read afterwards.
    /// </summary>
    private IOperation operation;

    public OperationHolder(IOperation operation)
    {
        this.operation = operation;
    }

    public IOperation GetOperation()
    {
        return operation;
    }

}
