/*
 * A titled value with Min and Max bounds and a change callback, for struct types such as int or
 * float.
 */
using System;

public struct GenericInputData<T> where T : struct,
        IComparable,
        IFormattable,
        IConvertible,
        IComparable<T>,
        IEquatable<T>
{
    public string Title;
    public T Value;
    public T Max;
    public T Min;
    public Action<T> OnValueChanged;
}
