/*
 * Holds one media slot. It creates image elements as its own children and runs the configured Lean
 * transitions for fading in or fading out to the left or right.
 */
using Lean.Transition;
using UnityEngine;

public class MediaHolder : MonoBehaviour
{
    [SerializeField]
    ImageContentElement ImagePrefab;

    [SerializeField]
    LeanMethod FadeInAnimation;
    [SerializeField]
    LeanMethod FadeOutToLeftAnimation;
    [SerializeField]
    LeanMethod FadeOutToRightAnimation;

    public ImageContentElement AddImage()
    {
       // Each call adds a new child instance, and nothing here removes earlier ones.
       return Instantiate(ImagePrefab, transform);
    }
    public void SetAnchorX(float x)
    {
        RectTransform rect = GetComponent<RectTransform>();
        rect.SetX(x);
    }

    public void FadeOutLeft()
    {
        FadeOutToLeftAnimation.BeginAllTransitions();
    }
    public void FadeOutRight()
    {
        FadeOutToRightAnimation.BeginAllTransitions();
    }

    public void FadeIn()
    {
        FadeInAnimation.BeginAllTransitions();
    }
}
