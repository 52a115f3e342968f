/*
 * A live Dictionary holds the pairs, and every IDictionary member forwards to it. The engine calls
 * OnBeforeSerialize, which flattens the pairs into parallel keys and values arrays through the
 * subclass's SetValue. After loading, OnAfterDeserialize rebuilds the dictionary from those arrays
 * through GetValue.
 */
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;
using UnityEngine;

/// <summary>
/// A dictionary the engine can serialize: before serialization its pairs are copied into a key
/// array and a value-storage array, and after deserialization they are read back. Subclasses say
/// how a value sits in its storage slot.
/// </summary>
public abstract class SerializableDictionaryBase<TKey, TValue, TValueStorage> : SerializableDictionaryBase, IDictionary<TKey, TValue>, ISerializationCallbackReceiver
{
    /// <summary>
    /// This dictionary is the working store; the two arrays exist only around serialization.
    /// </summary>
    private Dictionary<TKey, TValue> dict;
    [SerializeField] private TKey[] keys;
    [SerializeField] private TValueStorage[] values;

    public SerializableDictionaryBase()
    {
        dict = new Dictionary<TKey, TValue>();
    }

    public SerializableDictionaryBase(IDictionary<TKey, TValue> dict)
    {
        this.dict = new Dictionary<TKey, TValue>(dict);
    }

    protected SerializableDictionaryBase(SerializationInfo info, StreamingContext context)
    {
        dict = new Dictionary<TKey, TValue>(info, context);
    }

    protected abstract TValue GetValue(TValueStorage[] storage, int i);
    protected abstract void SetValue(TValueStorage[] storage, int i, TValue value);

    public void OnBeforeSerialize()
    {
        // The arrays are rebuilt at the current count each time, so an empty dictionary yields two
        // zero-length arrays.
        keys = new TKey[dict.Count];
        values = new TValueStorage[dict.Count];
        int i = 0;
        // Each pair fills slot i in both arrays, so keys[i] always lines up with values[i].
        foreach (var pair in dict)
        {
            keys[i] = pair.Key;
            SetValue(values, i, pair.Value);
            i++;
        }
    }

    /// <summary>
    /// The arrays are dropped once read, so the dictionary is the only copy while in use.
    /// </summary>
    public void OnAfterDeserialize()
    {
        // Missing arrays, or arrays of unequal length such as 3 keys and 2 values, leave the
        // dictionary as it was.
        if (keys == null || values == null || keys.Length != values.Length)
        {
            return;
        }

        // The dictionary is cleared first so that entries from before deserialization do not
        // survive.
        dict.Clear();
        for (int i = 0; i < keys.Length; i++)
        {
            // Indexer assignment is used, so a repeated key keeps its last value instead of
            // throwing as Add would.
            dict[keys[i]] = GetValue(values, i);
        }
        keys = null;
        values = null;
    }

    public TValue this[TKey key]
    {
        get => dict[key];
        set => dict[key] = value;
    }

    public ICollection<TKey> Keys => dict.Keys;
    public ICollection<TValue> Values => dict.Values;
    public int Count => dict.Count;
    public bool IsReadOnly => false;

    public void Add(TKey key, TValue value) => dict.Add(key, value);
    public bool ContainsKey(TKey key) => dict.ContainsKey(key);
    public bool Remove(TKey key) => dict.Remove(key);
    public bool TryGetValue(TKey key, out TValue value) => dict.TryGetValue(key, out value);
    public void Clear() => dict.Clear();

    /// <summary>
    /// Dictionary implements these ICollection members explicitly, so the cast is needed to reach
    /// them.
    /// </summary>
    public void Add(KeyValuePair<TKey, TValue> item) => ((ICollection<KeyValuePair<TKey, TValue>>)dict).Add(item);
    public bool Contains(KeyValuePair<TKey, TValue> item) => ((ICollection<KeyValuePair<TKey, TValue>>)dict).Contains(item);
    public void CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex) => ((ICollection<KeyValuePair<TKey, TValue>>)dict).CopyTo(array, arrayIndex);
    public bool Remove(KeyValuePair<TKey, TValue> item) => ((ICollection<KeyValuePair<TKey, TValue>>)dict).Remove(item);

    public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator() => dict.GetEnumerator();
    IEnumerator IEnumerable.GetEnumerator() => dict.GetEnumerator();
}
