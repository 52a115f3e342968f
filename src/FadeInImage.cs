/*
 * Fades the image's alpha in steps of 0.05 per fixed update: it rises toward EndAlpha after
 * enabling, or falls toward StartAlpha after FadeOut. From 0 to 0.7, that is about 14 steps.
 */
using UnityEngine;
using UnityEngine.UI;

public class FadeInImage : MonoBehaviour
{
	public float StartAlpha = 0f;
	public float EndAlpha = 0.7f;
	public Image ImageComponent;
	private Color color;

	private bool Done;
	private bool FadeIn;

	void OnEnable()
	{
		FadeIn = true;
		// Alpha always restarts at 0 on enable, whatever StartAlpha is.
		ImageComponent.color = ImageComponent.color.SetAlpha(0f);
		color = ImageComponent.color;
		Done = false;
	}

	/// <summary>
	/// Reverses from the current alpha rather than jumping, so a fade-in cut short fades out from
	/// where it stopped.
	/// </summary>
	public void FadeOut()
	{
		FadeIn = false;
		Done = false;
	}

	private void FixedUpdate()
	{
		if (!Done)
		{
			if (FadeIn)
			{
				if (color.a < EndAlpha)
				{
					color = color.SetAlpha(color.a + 0.05f);
					ImageComponent.color = color;
				}
				else
				{
					Done = true;
				}
			}
			else
			{
				if (color.a > StartAlpha)
				{
					color = color.SetAlpha(color.a - 0.05f);
					ImageComponent.color = color;
				}
				else
				{
					Done = true;
				}
			}
		}
	}
}
