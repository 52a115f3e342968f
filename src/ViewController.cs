/*
 * Two abstract bases that apply data of type T: a plain class that requires T to have a
 * parameterless constructor, and an inspector element.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public abstract class ViewContext<T> where T : new()
{
    public abstract void ApplyData(T data);
}

public abstract class ViewContextController<T> : InspectElement
{
    public abstract void ApplyData(T data);
}
