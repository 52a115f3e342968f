/*
 * Marker that rescales from its Awake-time scale by MarkerScaleRatio, clamped to 0–1, after the
 * base update.
 */
using UnityEngine;

public class Isaretci : OtomatikBoyut
{
    Vector3 baslangicBoyutu;
    void Awake()
    {
        baslangicBoyutu = transform.localScale;
    }

    public override void boyutuGuncelle()
    {
        base.boyutuGuncelle();
        transform.localScale = baslangicBoyutu * Mathf.Clamp(MarkerScaleRatio, 0f, 1f);
    }
}
