// Stand-in for UIEffect's UIShiny (Coffee.UIExtensions): a shine that sweeps once across its graphic when played.
// The sweep's place (0 to 1) moves over game time while the component is enabled; nothing is drawn.
using UnityEngine;

namespace Coffee.UIExtensions
{
    public class UIShiny : MonoBehaviour
    {
        [SerializeField] private float effectFactor;
        [SerializeField] private float duration = 1f;
        private bool playing;

        // Starts the sweep; with reset it begins again from the start.
        public void Play(bool reset = true)
        {
            if (reset) effectFactor = 0f;
            playing = true;
        }

        private void Update()
        {
            if (!playing) return;
            effectFactor = duration > 0f ? Mathf.Min(1f, effectFactor + Time.deltaTime / duration) : 1f;
            if (effectFactor >= 1f) playing = false;
        }
    }
}
