// Stand-in for DOTween's UI module (DG.Tweening.DOTweenModuleUI): the CanvasGroup, Graphic (Image, RawImage,
// button graphics), Image gradient and RectTransform shortcuts the program calls.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class DOTweenModuleUI
    {
        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return Tweens.FloatTween(target, () => target.alpha, a => target.alpha = a, endValue, duration, false);
        }

        public static Tweener DOColor(this Graphic target, Color endValue, float duration)
        {
            return Tweens.ColorTween(target, () => target.color, c => target.color = c, endValue, duration);
        }

        // The image's colour runs along the gradient over the duration.
        public static Sequence DOGradientColor(this Image target, Gradient gradient, float duration)
        {
            // One linear tween here sets gradient.Evaluate at each point, so alpha keys count too;
            // DOTween's module instead appends a linear DOColor per colour key, each timed by the
            // gap between keys.
            var colour = new Tweener();
            colour.apply = f => target.color = gradient.Evaluate(Mathf.Clamp01(f));
            colour.SetEase(Ease.Linear);
            TweenManager.Add(colour, target, duration);
            Sequence s = DOTween.Sequence();
            s.target = target;
            return s.Append(colour);
        }

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            return Tweens.FloatTween(target, () => target.anchoredPosition.x, x =>
            {
                Vector2 p = target.anchoredPosition;
                p.x = x;
                target.anchoredPosition = p;
            }, endValue, duration, snapping);
        }

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            return Tweens.FloatTween(target, () => target.anchoredPosition.y, y =>
            {
                Vector2 p = target.anchoredPosition;
                p.y = y;
                target.anchoredPosition = p;
            }, endValue, duration, snapping);
        }

        public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            return Tweens.Vector2Tween(target, () => target.sizeDelta, v => target.sizeDelta = v, endValue, duration, snapping);
        }
    }
}
