using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// A small clickable icon, such as an alignment choice.
/// </summary>
public class InspectIcon : InspectElement
{
    [SerializeField]
    private Button Button;

    [SerializeField]
    private Image Icon;

    public UnityEvent OnClick = new UnityEvent();

    private void Start()
    {
        Button.onClick.AddListener(() => OnClick.Invoke());
    }

    public void Set(Sprite sprite)
    {
        Icon.sprite = sprite;
    }

    /// <summary>
    /// Scales the picture inside its cell; the cell keeps its size.
    /// </summary>
    public void Scale(float scale)
    {
        Icon.transform.localScale = Vector3.one * scale;
    }
}
