using System.Collections.Generic;
using System.Linq;

namespace ZennoVex.Nimbus.IviNet
{
    /// <summary>
    /// A method, property or event of a type.
    /// </summary>
    public abstract class IviNetTypeMember
    {
        public string Name { get; internal set; }

        public string HelpSummary { get; internal set; }

        public IviNetTypeMemberContainer ParentType { get; internal set; }

        /// <summary>
        /// For a member of a class, the interfaces of the class that declare a member of the same
        /// name and kind; none for the members of other types.
        /// </summary>
        public IEnumerable<IviNetInterface> GetImplementedInterfaces()
        {
            var parentClass = ParentType as IviNetClass;
            if (parentClass == null)
            {
                return Enumerable.Empty<IviNetInterface>();
            }
            return parentClass.ImplementedInterfaces.Where(i =>
                i.Methods.Concat<IviNetTypeMember>(i.Properties).Concat(i.Events).Any(m => m.Name == Name && m.GetType() == GetType()));
        }
    }
}
