/*
 * Base for canvas objects that can be selected: in editor mode enabling or clicking selects,
 * holding the right mouse button unselects every frame, and each change toggles the highlight and
 * notifies the inspector.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public abstract class RuntimeSelectable : MonoBehaviour, IPointerDownHandler, INspectSelectable
{
	public bool Selected;

	public Image SelectImage;

	public virtual void Update()
	{
		if (Input.GetMouseButton(1))
		{
			Unselect();
		}
	}

	public virtual void OnEnable()
	{
		if (Static.IsEditor)
			Select();
	}

	public virtual void OnDestroy()
	{
		Unselect();
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		if (Static.IsEditor)
			Select();
	}

	public virtual void Select()
	{
		SelectImage.gameObject.SetActive(true);
		Selected = true;
		RuntimeInspectEditor.NotifySelected(this);
	}

	public virtual void Unselect()
	{
		SelectImage.gameObject.SetActive(false);
		Selected = false;
		RuntimeInspectEditor.NotifyUnSelected(this);
	}
}
