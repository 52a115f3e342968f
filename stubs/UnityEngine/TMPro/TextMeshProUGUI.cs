// Stand-in for TextMesh Pro's TextMeshProUGUI: the UI text component (see TMP_Text). Nothing is drawn.
using UnityEngine;

namespace TMPro
{
    [DisallowMultipleComponent]
    [RequireComponent(typeof(RectTransform))]
    public class TextMeshProUGUI : TMP_Text
    {
    }
}
