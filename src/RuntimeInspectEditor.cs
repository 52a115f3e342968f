/*
 * Singleton that creates inspector UI. It instantiates element prefabs found by exact type in its
 * serialized list, and opens windows, reusing and clearing any open window with the same name.
 * Open windows sit in a static list that windows remove themselves from when closed. The current
 * RuntimeSelectable selection is static: the previous one is unselected on change, and it is
 * cleared while the right mouse button is held. On destroy it tries to close all windows and
 * destroys tracked elements.
 */
using System.Collections.Generic;
using System.Linq;
using NaughtyAttributes;
using Single;
using UnityEngine;
using UnityEngine.Events;

public class RuntimeInspectEditor : SingletonBase<RuntimeInspectEditor>, IInspectCreator
{
	[ReorderableList]
	[SerializeField]
	List<InspectElement> InspectorElements = new List<InspectElement>();

	public InspectWindow WindowPrefab;
	public InspectWindow MiniWindowPrefab;

	public static readonly List<InspectWindow> InstantiatedWindows = new List<InspectWindow>();
	
	private static readonly List<InspectElement> InstantiatedObjects = new List<InspectElement>();

	public static UnityEvent ActiveSelectionOnChanged = new UnityEvent();

	private bool beginDraw;
	private static RuntimeSelectable _activeSelection;

	void OnDestroy()
	{
		DestroyInstantiatedWindowsAndElements();
	}

	public static RuntimeSelectable ActiveSelection
	{
		get { return _activeSelection; }
		set
		{
			// Setting the current value again does nothing and raises no event. Otherwise the old
			// selection is unselected before the change is announced.
			if (_activeSelection != value)
			{
				if (_activeSelection != null)
					_activeSelection.Unselect();

				_activeSelection = value;
				ActiveSelectionOnChanged?.Invoke();
			}
		}
	}

	public static void NotifySelected(RuntimeSelectable runtimeEditorElement)
	{
		ActiveSelection = runtimeEditorElement;
	}

	public static void NotifyUnSelected(RuntimeSelectable runtimeEditorElement)
	{
	}
	
	public T Draw<T>(Transform content) where T : InspectElement
	{
		T drawnObject = Instantiate(GetInspectElement<T>(), content, false);
		return drawnObject;
	}

	public InspectWindow DrawWindow(string windowName)
	{
		return DrawWindow(windowName, RuntimeAssets.Instance.GeneralCanvasTransform);
	}

	public InspectWindow DrawWindow(string windowName, Transform parent, bool miniWindow = false)
	{
		InspectWindow inspectWindow = InstantiateInspectWindow(windowName, parent, miniWindow);
		inspectWindow.SetContext(windowName);
		return inspectWindow;
	}

	public InspectWindow DrawWindow(string windowName, Vector2 startPosition, Transform parent, bool miniWindow = false)
	{
		InspectWindow inspectWindow = InstantiateInspectWindow(windowName, parent, miniWindow);
		// Shifts x left by half the window width: a start of (400, 200) with a 300-wide window
		// becomes (250, 200). SetContext may still replace this with a saved position.
		float newX = startPosition.x - (inspectWindow.RectTransform.rect.width / 2);
		startPosition = new Vector2(newX, startPosition.y);
		inspectWindow.SetContext(windowName, startPosition);
		return inspectWindow;
	}

	public InspectWindow DrawWindow(string windowName, Vector2 startPosition, bool miniWindow = false)
	{
		return DrawWindow(windowName, startPosition, RuntimeAssets.Instance.GeneralCanvasTransform, miniWindow);
	}

	private InspectWindow InstantiateInspectWindow(string windowName, Transform parent, bool miniWindow = false)
	{
		foreach (InspectWindow inspectWindow in InstantiatedWindows)
		{
			// A window with the same name is cleared and returned as it is, so parent and
			// miniWindow are ignored on reuse.
			if (inspectWindow.WindowName.Equals(windowName))
			{
				inspectWindow.Clear();
				return inspectWindow;
			}
		}

		var window = Instantiate(miniWindow ? MiniWindowPrefab : WindowPrefab, parent);
		InstantiatedWindows.Add(window);

		return window;
	}

	public T GetInspectElement<T>() where T : InspectElement
	{
		foreach (InspectElement inspectorElement in InspectorElements)
		{
			// Uses an exact type comparison, so a subclass prefab does not match a request for its
			// base type; returns null if nothing matches.
			if (inspectorElement.GetType() == typeof(T))
			{
				return (T)inspectorElement;
			}
		}

		return null;
	}

	public static void DestroyInstantiatedWindowsAndElements()
	{
		for (var index = 0; index < InstantiatedWindows.Count; index++)
		{
			var instantiatedWindow = InstantiatedWindows[index];
			if (instantiatedWindow != null && instantiatedWindow.gameObject != null)
			{
				// TryExit applies the window's own closability and topmost checks; both lists are
				// emptied afterwards regardless.
				instantiatedWindow.TryExit();
			}
		}

		foreach (var instantiatedObject in InstantiatedObjects)
		{
			if (instantiatedObject != null && instantiatedObject.gameObject != null)
			{
				Destroy(instantiatedObject.gameObject);
			}
		}

		InstantiatedWindows.Clear();
		InstantiatedObjects.Clear();
	}

	public static void RemoveWindow(InspectWindow inspectWindow)
	{
		InstantiatedWindows.Remove(inspectWindow);
		// Pairs with the increment in InspectWindow.Init.
		InspectWindow.TotalWindowCount--;
	}

	public virtual void Update()
	{
		// GetMouseButton is true on every frame the right button is held.
		if (Input.GetMouseButton(1))
		{
			ActiveSelection = null;
		}
	}

	public InspectWindow GetLastWindow()
	{
		if (InstantiatedWindows.Count > 0)
		{
			return InstantiatedWindows.Last();
		}

		return null;
	}

	public static T GetInspectFromResources<T>() where T : InspectElement
	{
		// Loads from a Resources folder named InspectElements and returns only an object of
		// exactly type T.
		Object[] inspectElements = Resources.LoadAll("InspectElements", typeof(T));
		
		foreach (Object inspectorElement in inspectElements)
		{
			if (inspectorElement.GetType() == typeof(T))
			{
				return inspectorElement as T;
			}
		}
		
		return null;
	}

	public T Create<T>(IInspectDrawTarget target) where T : InspectElement
	{
		T component = Instantiate(GetInspectElement<T>(), target.Content);
		return component;
	}
}
