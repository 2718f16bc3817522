using System.Collections.Generic;

namespace Melvinor.Collections
{
    /// <summary>
    /// A list that keeps each item once, in the order of its first adding.
    /// </summary>
    public class UniqueList<T> : List<T>
    {
        public new void Add(T item)
        {
            if (!Contains(item))
                base.Add(item);
        }
    }
}
