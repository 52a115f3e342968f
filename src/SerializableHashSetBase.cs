/*
 * Non-generic root for serializable hash sets, holding an abstract Storage marker and a HashSet
 * subclass that exposes the serialization constructor.
 */
using System.Runtime.Serialization;

public abstract class SerializableHashSetBase
{
    public abstract class Storage
    {
    }

    protected class HashSet<TValue> : System.Collections.Generic.HashSet<TValue>
    {
        public HashSet()
        {
        }

        public HashSet(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
