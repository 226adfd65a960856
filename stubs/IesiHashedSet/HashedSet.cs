// Stand-in for HashedSet<T> of the older Iesi.Collections releases (3.x), which the served 4.x package no longer holds.
using System.Collections.Generic;

namespace Iesi.Collections.Generic
{
    public class HashedSet<T> : HashSet<T>
    {
        public HashedSet()
        {
        }

        public HashedSet(IEnumerable<T> items) : base(items)
        {
        }
    }
}
