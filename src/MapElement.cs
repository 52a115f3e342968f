/*
 * Base for UI markers that follow a world Transform on screen. Subclasses fill their content in
 * SetContext. OnUpdate, which subclasses may replace, moves the element's anchored position to the
 * target's screen point as seen by the present camera. The RectTransform is fetched once and
 * cached for GetRect and for positioning.
 */
using NaughtyAttributes;
using System;
using UnityEngine;

public abstract class MapElement : MonoBehaviour, IHasRect
{
    /// <summary>
    /// Target is not serialized, so it must be assigned in code before OnUpdate runs.
    /// </summary>
    [NonSerialized] public Transform Target;

    [ShowIf(nameof(CustomContent))] public Transform Content;
    public bool CustomContent;
    public bool DestroyOnTitleChanged;
    public bool OnCameraStop;
    public bool StartActive;

    private RectTransform _rect;

    public RectTransform RectComponent
    {
        get
        {
            if (_rect == null)
            {
                _rect = GetComponent<RectTransform>();
            }

            return _rect;
        }
    }

    public MapMarkerData MapMarkerData
    { get; set; }

    public abstract void SetContext(MapElementData mapPointData);

    public Rect GetRect()
    {
        return RectComponent.rect;
    }

    public virtual void OnUpdate()
    {
        // The cast to Vector2 drops the depth that WorldToScreenPoint returns.
        RectComponent.anchoredPosition = (Vector2)SingletonBase<PresentCamera>.Instance.Camera.WorldToScreenPoint(Target.position);
    }
}
