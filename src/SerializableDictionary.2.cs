/// <summary>
/// Nested generic Storage subclass that carries one value of type T in its data field.
/// </summary>
public static class SerializableDictionary
{
	public class Storage<T> : SerializableDictionaryBase.Storage
	{
        public T data;
	}
}
