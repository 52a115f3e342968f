/*
 * Integer version of the generic number input view, with no extra behavior.
 */
using System;

[Serializable]
public class IntInputView : NumberInputView<int>
{
}
