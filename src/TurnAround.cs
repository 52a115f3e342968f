/*
 * Spins the object each frame around the selected local axes. If Scale is set, it also grows the
 * object from zero to its original scale when it is enabled.
 */
using DG.Tweening;
using UnityEngine;

public class TurnAround : MonoBehaviour
{
    public bool x;
    public bool y;
    public bool z;
    public float Speed;
    Vector3 localScale;
    public bool Scale;
    Transform thisTransform;

    void OnEnable()
    {
        thisTransform = transform;
        if (Scale)
        {
            this.localScale = this.thisTransform.localScale;
            this.thisTransform.localScale = Vector3.zero;
            transform.DOScale(localScale, 0.5f).OnComplete(
                () =>
                {
                    // At completion the scale is set to the exact captured value, regardless of
                    // where the tween ends.
                    transform.localScale = this.localScale;
                });

        }

    }

    void Update()
    {
        // Example: Speed 1 adds 100 degrees per second, which is about 1.67 degrees per frame at
        // 60 fps.
        var delta = Speed * 100 * Time.deltaTime;

        var angles = thisTransform.localEulerAngles;

        thisTransform.localEulerAngles = new Vector3(x ? angles.x + delta : angles.x,  y ? angles.y + delta : angles.y,  z ? angles.z + delta : angles.z);
    }
}
