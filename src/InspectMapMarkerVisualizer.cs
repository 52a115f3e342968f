/*
 * Inspector element that exposes a map marker's background colour, outline colour and stroke
 * visibility as plain properties over three serialized images.
 */
using UnityEngine;
using UnityEngine.UI;
using Color = UnityEngine.Color;

public class InspectMapMarkerVisualizer : InspectElement
{
    [SerializeField] private Image Background;
    [SerializeField] private Image Outline;
    [SerializeField] private Image Stroke;

    public Color BackgroundColor
    {
        get { return Background.color; }
        set { Background.color = value; }
    }

    public bool StrokeEnabled
    {
        // IsActive also requires the stroke to be active in the hierarchy, so this can read false
        // after being set true if a parent is inactive.
        get { return Stroke.IsActive(); }
        set { Stroke.gameObject.SetActive(value); }
    }

    public Color OutlineColor
    {
        get { return Outline.color; }
        set { Outline.color = value; }
    }
}
