/*
 * Provides generic serializable dictionary layers. The two-parameter form keeps values directly in
 * a TValue array. The three-parameter form wraps each value in a TValueStorage object and reads
 * and writes it through its data field. Both override the slot accessors of
 * SerializableDictionaryBase, reading and writing the i-th element. The nested Dictionary subclass
 * re-exposes the framework constructors, including the serialization one, to derived classes.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

public abstract class SerializableDictionaryBase
{
    public abstract class Storage
    {
    }

    protected class Dictionary<TKey, TValue> : System.Collections.Generic.Dictionary<TKey, TValue>
    {
        public Dictionary()
        {
        }

        public Dictionary(IDictionary<TKey, TValue> dict) : base(dict)
        {
        }

        /// <summary>
        /// This constructor lets the framework's ISerializable path rebuild the dictionary from
        /// SerializationInfo.
        /// </summary>
        public Dictionary(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}

public class SerializableDictionary<TKey, TValue> : SerializableDictionaryBase<TKey, TValue, TValue>
{
    public SerializableDictionary()
    {
    }

    public SerializableDictionary(IDictionary<TKey, TValue> dict) : base(dict)
    {
    }

    protected SerializableDictionary(SerializationInfo info, StreamingContext context) : base(info, context)
    {
    }

    protected override TValue GetValue(TValue[] storage, int i)
    {
        return storage[i];
    }

    protected override void SetValue(TValue[] storage, int i, TValue value)
    {
        storage[i] = value;
    }
}

public class SerializableDictionary<TKey, TValue, TValueStorage> : SerializableDictionaryBase<TKey, TValue, TValueStorage>
    where TValueStorage : SerializableDictionary.Storage<TValue>, new()
{
    public SerializableDictionary()
    {
    }

    public SerializableDictionary(IDictionary<TKey, TValue> dict) : base(dict)
    {
    }

    protected SerializableDictionary(SerializationInfo info, StreamingContext context) : base(info, context)
    {
    }

    protected override TValue GetValue(TValueStorage[] storage, int i)
    {
        return storage[i].data;
    }

    protected override void SetValue(TValueStorage[] storage, int i, TValue value)
    {
        // Each write creates a new storage object, so no two slots share a wrapper.
        storage[i] = new TValueStorage();
        storage[i].data = value;
    }
}
