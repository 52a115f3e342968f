/*
 * Altitude-based marker scaling. Each enabled instance registers in the static list hepsi.
 * boyutuYenile recomputes the shared MarkerScaleRatio from the active camera's altitude multiplied
 * by a user factor kept in PlayerPrefs, and raises OnAltitudeChanged when the value changes.
 * Subclasses apply the ratio in their boyutuGuncelle override.
 */
using System.Collections.Generic;
using UnityEngine;
using Single;
public class OtomatikBoyut : MonoBehaviour
{
    public static List<OtomatikBoyut> hepsi = new List<OtomatikBoyut>();
    public static OtomatikBoyut instance;
    public Camera _boyutlandirma_kamerasi;

    /// <summary>
    /// -1 means the value has not been loaded yet; the getter reads PlayerPrefs once, defaulting to
    /// 4.75.
    /// </summary>
    static float userMarkerScaleRatio = -1;

    public static float UserMarkerScaleRatio
    {
        get
        {
            if (userMarkerScaleRatio == -1)
            {
                userMarkerScaleRatio = PlayerPrefs.GetFloat(PrefKey_MarkerScaleRatio, 4.75f);
            }
            return userMarkerScaleRatio;
        }
        set
        {
            userMarkerScaleRatio = value;
            PlayerPrefs.SetFloat(PrefKey_MarkerScaleRatio, value);
        }
    }
    public static float MarkerScaleRatio;
    private const string PrefKey_MarkerScaleRatio = "gb";

    void Awake()
    {
        instance = this;
    }

    public virtual void Start()
    {
        hepsi.Add(this);
        eklendi = true;
    }

    private bool eklendi;

    protected void OnEnable()
    {
        // eklendi stops an enable that comes before Start from adding the instance early, and
        // Contains stops a second entry.
        if (eklendi && !hepsi.Contains(this))
        {
            hepsi.Add(this);
        }
    }

    /// <summary>
    /// Instances are added in Start, removed in OnDisable and added again in OnEnable.
    /// </summary>
    void OnDisable()
    {
        hepsi.Remove(this);
    }

    static float tempOranti = 0;

    public static void boyutuYenile()
    {
        // In the editor the ratio is left unchanged while XCache.FromPreviewReturn holds a
        // non-zero vector.
        if (Static.IsEditor && XCache.FromPreviewReturn != Vector3.zero)
        {
            return;
        }
        if (Static.IsEditor && SingletonBase<EditorCamera>.Instance != null)
        {
            // Example: altitude 100 with a user factor of 4.75 gives 0.0044 × 100 × 4.75 = 2.09.
            // If neither camera exists, the previous ratio is kept.
            MarkerScaleRatio = 0.0044f * SingletonBase<EditorCamera>.Instance.AltitudeTransform.localPosition.y * UserMarkerScaleRatio;
        }
        else if (PresentCamera.Instance != null)
        {
            MarkerScaleRatio = 0.0044f * SingletonBase<PresentCamera>.Instance.AltitudeTransform.localPosition.y * UserMarkerScaleRatio;
        }

        // tempOranti starts at 0, so the first non-zero ratio raises the event, and repeated equal
        // values raise nothing.
        if (tempOranti != MarkerScaleRatio)
        {
            tempOranti = MarkerScaleRatio;
            EventManager.OnAltitudeChanged?.Invoke(tempOranti);
        }
    }

    public virtual void boyutuGuncelle()
    {

    }

    public static void degistir_gosterge_boyutu(float deger)
    {
        // Multiplies the user factor and clamps it to [1.5, 10]: 4.75 × 2 = 9.5, and doubling
        // again gives 19, clamped to 10. The setter also saves the factor, and the ratio is
        // recomputed at once.
        UserMarkerScaleRatio = Mathf.Clamp(UserMarkerScaleRatio * deger, 1.5f, 10f);
        boyutuYenile();
    }
}
