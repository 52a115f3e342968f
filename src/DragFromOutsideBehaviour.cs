/*
 * Base for components that take files dropped from outside the app. Each one finds the scene's
 * drop hook lazily, registers on start and unregisters on destroy. Subclasses handle the dropped
 * paths.
 */
using UnityEngine;

public abstract class DragFromOutsideBehaviour : MonoBehaviour, IDragFromOutside
{
	private FileDragAndDrop fileDragAndDrop;

	public FileDragAndDrop FileDragAndDrop
	{
		get
		{
			// A failed search leaves the field null, so the lookup runs again on every later
			// access.
			if (fileDragAndDrop == null)
				fileDragAndDrop = FindObjectOfType<FileDragAndDrop>();

			return fileDragAndDrop;
		}
	}

	public abstract void OnDropFromOutside(string[]  paths);

	public virtual void Start()
	{
		if (FileDragAndDrop != null)
			FileDragAndDrop.Register(this);
	}

	public virtual void OnDestroy()
	{
		if (FileDragAndDrop != null)
			FileDragAndDrop.UnRegister(this);
	}

}
