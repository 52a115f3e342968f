namespace Single
{
    /// <summary>
    /// The singleton base of the files that import Single. It derives from the global SingletonBase,
    /// so both names reach the same cached instance.
    /// </summary>
    public abstract class SingletonBase<T> : global::SingletonBase<T> where T : global::SingletonBase<T>
    {
    }
}
