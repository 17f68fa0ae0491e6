using System.Collections.ObjectModel;

namespace ZennoVex.Nimbus
{
    /// <summary>
    /// An ordered collection of named model items (parameters, interfaces, ...).
    /// </summary>
    public class NamedItemCollection<T> : Collection<T>
    {
    }
}
