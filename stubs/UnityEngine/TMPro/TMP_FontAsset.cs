// Stand-in for TextMesh Pro's TMP_FontAsset: a named font asset. No glyphs are loaded.
using UnityEngine;

namespace TMPro
{
    public class TMP_FontAsset : ScriptableObject
    {
    }
}
