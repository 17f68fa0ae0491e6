namespace ZennoVex.Nimbus.IviCom
{
    /// <summary>
    /// What a property stands for: a plain attribute, or the indexer of a repeated capability.
    /// </summary>
    public enum AttributeKind
    {
        Attribute,
        RepCapIndexer
    }
}
