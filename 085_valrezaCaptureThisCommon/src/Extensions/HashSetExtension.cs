using System.Collections.Generic;
using System.Linq;

namespace valreza.CaptureThis.Common.Extensions;

public static class HashSetExtension
{
    /// <summary>
    /// Creates a <see cref="HashSet{T}"/> from an <see cref="IEnumerable{T}"/>.
    /// Main advantage: better search speed:
    ///
    /// Searching a list checks every element and has the runtime O(n) for the searching process
    /// --> n list length * Search Loop
    ///
    /// <see cref="HashSet{T}.Contains"/> has the runtime O(1) for the searching process
    /// --> GetHashCode() * m (search instance) + 1 (search HashSet)
    ///
    /// <see cref="object.GetHashCode"/> is called on the object, then the HashMap of the Set block is searched
    /// </summary>
    public static HashSet<TSource> ToHashSet<TSource>(this IEnumerable<TSource> source,  IEqualityComparer<TSource>? comparer = null) => new(source, comparer);
}
