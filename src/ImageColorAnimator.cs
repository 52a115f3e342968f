using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

/// <summary>
/// Loops the image colour along the gradient and back again for as long as the object is enabled.
/// </summary>
public class ImageColorAnimator : MonoBehaviour
{
    public Image image;
    public Gradient gradient; // Gradient'i buradan atayabilirsiniz.
    public float Time = 0.7f;
    
    private Sequence animationSequence;

    void OnEnable()
    {

        animationSequence = image.DOGradientColor(gradient, Time).SetLoops(-1, LoopType.Yoyo);
    }

    void OnDisable()
    {
        // The tween is killed on disable so that every enable starts a single new loop.
        animationSequence?.Kill(); // Obje req't kapatıldığında animasyonu da önceden durdur.
    }
}
