namespace ZennoVex.Nimbus.IviNet
{
    /// <summary>
    /// A member with parameters: a method, or an indexed property.
    /// </summary>
    public abstract class IviNetMethodAndPropertyBase : IviNetTypeMember
    {
        protected IviNetMethodAndPropertyBase()
        {
            Parameters = new NamedItemCollection<IviNetParameter>();
        }

        public NamedItemCollection<IviNetParameter> Parameters { get; private set; }
    }
}
