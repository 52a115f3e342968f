/*
 * Keeps its transform at a uniform TargetScale, applied in OnUpdate only when Parent is set and
 * the value is finite, and stays registered with LocalScaler for its lifetime. StartSizeLoop adds
 * an endless pulse that grows the scale and fades a sprite.
 */
using DG.Tweening;
using Unity.Mathematics;
using UnityEngine;


public class HaveYourOwnScale : MonoBehaviour
{
    [System.NonSerialized]
    public float TargetScale = 1f;
    public Transform Parent;
    
    private bool scaleAnimation;
    private float beginScale;
    private Tweener tweener;
    float alpha;

    void Start()
    {
        LocalScaler.Instance.AddScaler(this);
    }
    void OnDestroy()
    {
        LocalScaler.Instance?.RemoveScaler(this);
        tweener?.Kill(); tweener = null;
    }
    public void OnUpdate()
    {
        if (Parent == null) {  return; }
        if (float.IsInfinity(TargetScale)) { return; }
        
        transform.localScale = TargetScale * Vector3.one;
    }

    public void StartSizeLoop(float shapeSize,SpriteRenderer spriteRenderer)
    {
        // These fields are set before the guard, so a second call while the tween runs changes
        // beginScale for the running loop, which reads the field on each step. The sprite renderer
        // from the first call stays in use.
        TargetScale = shapeSize;
        beginScale = shapeSize;
        scaleAnimation = true;

        if (scaleAnimation)
        {
            if (tweener != null) return;
            // Each 2.5 s loop scales from beginScale to 2.5 times it while alpha falls from 1 to
            // 0; with shapeSize 2, f = 0.5 gives scale 3.5 and alpha 0.5.
            tweener = DOVirtual.Float(0, 1f, 2.5f, delegate (float f)
            {
                TargetScale = Mathf.Lerp(beginScale, beginScale * 2.5f, f);
                alpha = Mathf.Lerp(1, 0, f);
                spriteRenderer.color = new Color(spriteRenderer.color.r, spriteRenderer.color.g, spriteRenderer.color.b, alpha);
            }).SetLoops(-1);
        }
    }
}
