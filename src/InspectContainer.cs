/*
 * Inspector element that instantiates child elements into its Container transform and tracks them
 * in a private list under fresh Guids. Lookups such as GetAllChildren flatten nested containers.
 * Interactability is passed down to those descendants, and focus is gathered from them. Each
 * frame, Update reads Tab and Shift+Tab and moves focus forward or backward among the focusable
 * children, wrapping at the ends. Only elements added while the application is playing are
 * tracked; elements created in edit mode are placed under the container but are not listed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public class InspectContainer : InspectElement, IFocusable, Interactable, IEnumerable, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField] public Transform Container;
    private readonly List<InspectElement> childList = new List<InspectElement>();
    protected bool PointerStay;
    public Image Background;
    /// <summary>
    /// -1 means the last focus pass found no focused child.
    /// </summary>
    private int lastFocusedItemIndex = -1;
    private VerticalLayoutGroup layoutGroup;
    private ContentSizeFitter contentSizeFitter;

    public int ChildCount => childList.Count;

    public VerticalLayoutGroup LayoutGroup
    {
        get
        {
            // Fetched from the Container transform on first use and cached; the content size
            // fitter below is read from this object instead.
            if (layoutGroup == null){
                layoutGroup = Container.GetComponent<VerticalLayoutGroup>();
            }
            return layoutGroup;
        }
    }

    public ContentSizeFitter ContentSizeFitter
    {
        get
        {
            if (contentSizeFitter == null){
                contentSizeFitter = GetComponent<ContentSizeFitter>();
            }
            return contentSizeFitter;
        }
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }

    public void SetInteractable(bool intractable)
    {
        foreach (var item in GetAllChildren())
        {
            if (item is Interactable interactable)
            {
                interactable.SetInteractable(intractable);
            }
        }
    }

    public bool IsInteractable()
    {
        // Always reports true, whatever state the children are in.
        return true;
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        PointerStay = true;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        PointerStay = false;
    }

    public virtual T Add<T>() where T : InspectElement
    {
        // Outside play mode the element comes from Resources. The Id is written on that source
        // object before cloning so the copy carries it, and the copy is not added to childList.
        if (!Application.isPlaying)
        {
            // InspectElement単体 -> Resourcesフォルダから生成
            T instVisual = RuntimeInspectEditor.GetInspectFromResources<T>();
            instVisual.Id = System.Guid.NewGuid();
            return Object.Instantiate(instVisual, this.Container);
        }

        // プレハブ
        var storedPrefab = RuntimeInspectEditor.Instance.GetInspectElement<T>();
        // A type with no registered prefab throws here instead of returning null.
        if (storedPrefab == null)
        {
            var type = typeof(T);
            throw new System.NullReferenceException("ArgumentNullException: The Object you want to instantiate is null " + type);
        }

        T inst = Object.Instantiate(storedPrefab, Container);
        inst.Id = System.Guid.NewGuid();
        childList.Add(inst);
        return inst;
    }

    public List<InspectElement> GetAllChildren()
    {
        var all = new List<InspectElement>();
        foreach (var item in childList)
        {
            // Nested containers are replaced by their own descendants and are not listed
            // themselves, so [A, C[B, D]] gives [A, B, D].
            if (item is InspectContainer container)
            {
                foreach (var item2 in container.GetAllChildren())
                {
                    all.Add(item2);
                }
            }
            else
            {
                all.Add(item);
            }
        }

        return all;
    }

    public List<InspectElement> GetChildren()
    {
        // Returns a shallow copy, so callers can change the list without touching childList.
        var children = new List<InspectElement>();
        foreach (var item in childList)
        {
            children.Add(item);
        }

        return children;
    }

    public void Remove(InspectElement element)
    {
        Remove(element.Id);
    }
    
    private void Remove(System.Guid id)
    {
        // Only the first child with a matching Id is removed; an unknown Id does nothing.
        for (var i = 0; i < childList.Count; i++)
        {
            var child = childList[i];
            if (child.Id.Equals(id))
            {
                childList.RemoveAt(i);
                // The child leaves the list at once, while Unity destroys the object at the end of
                // the frame.
                Destroy(child.gameObject);
                return;
            }
        }
    }

    public void Clear()
    {
        foreach (var child in childList)
        {
            Destroy(child.gameObject);
        }

        childList.Clear();
    }

    public IEnumerator<InspectElement> GetEnumerator()
    {
        return childList.GetEnumerator();
    }

    public virtual void Update()
    {
        // Checked first because Tab with Shift held also counts as a Tab press; the return stops
        // the forward branch from moving focus on again.
        if (Input.GetKey(KeyCode.LeftShift) && Input.GetKeyDown(KeyCode.Tab))
        {
            ShiftTabFocus();
            return;
        }
        else if (Input.GetKeyDown(KeyCode.Tab))
        {
            TabFocus();
        }
    }

    public void TabFocus()
    {
        lastFocusedItemIndex = -1;
        var children = this.GetChildrenOfType<IFocusable>();
        // If several children report focus, the last one in the list wins.
        for (var i = 0; i < children.Count; i++)
        {
            if (children[i].IsFocused())
            {
                lastFocusedItemIndex = i;
            }
        }

        // When no child is focused nothing happens; Tab does not start focus on the first child.
        if (lastFocusedItemIndex != -1)
        {
            lastFocusedItemIndex++;
            // Wraps around: with 3 focusables and index 2 focused, index 3 is past the end, so
            // focus goes to index 0.
            if (lastFocusedItemIndex > children.Count - 1)
            {
                lastFocusedItemIndex = 0;
            }

            children[lastFocusedItemIndex].Focus();
        }
    }

    public void ShiftTabFocus()
    {
        lastFocusedItemIndex = -1;
        var children = this.GetChildrenOfType<IFocusable>();

        for (var i = 0; i < children.Count; i++)
        {
            if (children[i].IsFocused())
            {
                lastFocusedItemIndex = i;
            }
        }

        if (lastFocusedItemIndex != -1)
        {
            lastFocusedItemIndex--;
            // Wraps backward: from index 0, focus goes to the last focusable.
            if (lastFocusedItemIndex < 0)
            {
                lastFocusedItemIndex = children.Count - 1;
            }

            children[lastFocusedItemIndex].Focus();
        }
    }

    public void Focus()
    {
        var children = GetAllChildren();
        // Calls Focus on every focusable descendant in order and stores the flattened-list index
        // of the last one.
        for (var i = 0; i < children.Count; i++)
        {
            if (children[i] is IFocusable focusable)
            {
                focusable.Focus();
                lastFocusedItemIndex = i;
            }
        }
    }

    public bool IsFocused()
    {
        var children = GetAllChildren();
        for (var i = 0; i < children.Count; i++)
        {
            // True as soon as any flattened descendant reports focus.
            if (children[i] is IFocusable focusable && focusable.IsFocused())
            {
                return true;
            }
        }

        return false;
    }
}
