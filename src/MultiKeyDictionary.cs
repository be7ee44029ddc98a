/*
 * Two-level dictionary keyed by T1, then T2. Reading an unknown first key through the indexer adds
 * and returns an empty inner dictionary, so the read never throws.
 */
using System.Collections.Generic;

public class MultiKeyDictionary<T1, T2, T3> :
    Dictionary<T1, Dictionary<T2, T3>>
{

    public new Dictionary<T2, T3> this[T1 key]
    {
        get
        {
            if (!ContainsKey(key))
                Add(key, new Dictionary<T2, T3>());
            Dictionary<T2, T3> value;
            TryGetValue(key, out value);

            return value;
        }
    }

    public bool ContainsKey(T1 key1, T2 key2)
    {
        Dictionary<T2, T3> firstDictionary;
        TryGetValue(key1, out firstDictionary);
        // The pair check returns false for an unknown first key without creating an entry.
        if (firstDictionary == null)
            return false;
        return firstDictionary.ContainsKey(key2);
    }
}
