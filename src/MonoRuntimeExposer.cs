/*
 * Base for components that draw a titled settings section into an element's property window.
 */
using UnityEngine;

public abstract class MonoRuntimeExposer : MonoBehaviour
{
	public abstract void OnDraw(RuntimeEditorElement element, InspectContainer editorToDraw);

	public abstract string GetTitle();

	public virtual void Start()
	{
	}
}
