/*
 * Clamps a LeanDrag to slightly less than half the general canvas size, once on Awake. The canvas
 * RectTransform is looked up once and cached statically for all instances.
 */
using Lean.Gui;
using Single;
using UnityEngine;
using UnityEngine.UI;

public class InspectWindowDragClampSetter : MonoBehaviour
{
    [SerializeField]
    private LeanDrag leanDrag;
    
    private static RectTransform generalCanvasRectTransform;

    void Awake()
    {
        if (generalCanvasRectTransform == null)
        {
            generalCanvasRectTransform = RuntimeAssets.Instance.GeneralCanvasTransform.GetComponent<RectTransform>();
        }

        // Dividing by 2.05 keeps a margin. A 1920 by 1080 canvas gives ±936.6 horizontally and
        // -426.8 to 526.8 vertically, with the bottom raised by 100.
        float width = generalCanvasRectTransform.rect.width / 2.05f;
        float height = generalCanvasRectTransform.rect.height / 2.05f;
        leanDrag.VerticalMin = -height + 100;
        leanDrag.VerticalMax =  height + 0;
        leanDrag.HorizontalMin = -width + 0;
        leanDrag.HorizontalMax = width + 0;
        leanDrag.HorizontalClamp = true;
        leanDrag.VerticalClamp = true;
    }
}
