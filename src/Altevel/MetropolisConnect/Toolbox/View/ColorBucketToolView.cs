/*
 * Shows a colour swatch and forwards its button's clicks through OnClick. The swatch is drawn at
 * full alpha, while SetColor stores the given alpha separately and GetColor puts it back, so a
 * translucent colour comes back unchanged.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Altevel.MetropolisConnect.Toolbox.WrapperInterface;

namespace Altevel.MetropolisConnect.Toolbox.View
{
    public class ColorBucketToolView : ToolView, IColorable
    {
        public Image ColorBox;

        [SerializeField]
        private Button SelectColorButton;
        [System.NonSerialized]
        public readonly UnityEvent OnClick = new UnityEvent();

        private float alpha = 1.0f;

        private void Start()
        {
            SelectColorButton.onClick.AddListener(OnSelectColorClicked);
        }

        private void OnSelectColorClicked()
        {
            this.OnClick.Invoke();
        }

        public void SetColor(Color color)
        {
            this.alpha = color.a;
            ColorBox.color = color.Alpha(1f);
        }

        public Color GetColor()
        {
            return ColorBox.color.Alpha(this.alpha);
        }
    }
}
