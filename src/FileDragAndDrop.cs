/*
 * Installs a native drag-and-drop hook while enabled and removes it on disable, with a fresh hook
 * on each enable. Every file drop goes to all registered containers in registration order, and the
 * drop position is ignored.
 */
using System.Collections.Generic;
using UnityEngine;
using B83.Win32;

public class FileDragAndDrop : MonoBehaviour
{
	private UnityDragAndDropHook hook;

	List<IDragFromOutside> DropContainers = new List<IDragFromOutside>();

	void OnEnable()
	{
		hook = new UnityDragAndDropHook();
		hook.InstallHook();
		hook.OnDroppedFiles += OnFiles;
	}

	public void Register(IDragFromOutside idragFromOutside)
	{
		DropContainers.Add(idragFromOutside);
	}

	public void UnRegister(IDragFromOutside idragFromOutside)
	{
		DropContainers.Remove(idragFromOutside);
	}

	void OnDisable()
	{
		hook.UninstallHook();
	}

	public void OnFiles(List<string> aFiles, POINT aPos)
	{
		for (var i = 0; i < DropContainers.Count; i++)
		{
			// A new array is built per container, so one handler changing its paths does not
			// affect the others.
			DropContainers[i].OnDropFromOutside(aFiles.ToArray());
		}
	}
}
