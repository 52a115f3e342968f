// Stand-in for DOTween's TextMesh Pro shortcuts (DG.Tweening): the text colour, and a text typed out letter by
// letter over the duration.
using TMPro;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTweenModuleTMPText
    {
        public static Tweener DOColor(this TMP_Text target, Color endValue, float duration)
        {
            return Tweens.ColorTween(target, () => target.color, c => target.color = c, endValue, duration);
        }

        public static Tweener DOText(this TMP_Text target, string endValue, float duration)
        {
            var t = new Tweener();
            string text = endValue ?? "";
            t.apply = f => target.text = text.Substring(0, Mathf.Clamp(Mathf.RoundToInt(text.Length * f), 0, text.Length));
            t.SetEase(Ease.Linear);
            return TweenManager.Add(t, target, duration);
        }
    }
}
