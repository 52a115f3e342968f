/*
 * Declares the option sets for UI effects: blur strength, color blending, effect area, shadow
 * style and image effect mode. It also declares an interface that ties an effect to a slot index
 * in a shared ParameterTexture.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Coffee.UIExtensions
{
    public enum BlurMode
    {
        None,
        FastBlur,
        MediumBlur,
        DetailBlur,
    }

    public enum ColorMode
    {
        Multiply,
        Fill,
        Add,
        Subtract,
    }

    public enum EffectArea
    {
        RectTransform,
        Fit,
        Character,
    }

    public interface IParameterTexture
    {
        int parameterIndex { get; set; }
        ParameterTexture ptex { get; }
    }

    public enum ShadowStyle
    {
        None,
        Shadow,
        Outline,
        Outline8,
        Shadow3,
    }

    public enum EffectMode
    {
        None,
        Grayscale,
        Sepia,
        Nega,
        Pixel,
    }
}
