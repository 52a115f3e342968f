/*
 * Displays one popup's content with DOTween. It shows the icon and title only when they are
 * present, and tweens the text, icon and background colors over 0.2 seconds. It also spins or
 * stops the icon as the properties request.
 */
using System;
using Coffee.UIExtensions;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Altevel.MetropolisConnect.Popup
{
    public class PopupView : MonoBehaviour
    {
        public Image ImageBackground;
        public TMP_Text TextTitle;
        public Image ImageIcon;
        bool            isPlayingAnAnimation = false;
        
        public UIShiny Shiny;

        public void SetContext(PopupData data, PopupProperties properties)
        {
            if (data.Icon != null)
            {
                ImageIcon.gameObject.SetActive(true);
                ImageIcon.sprite = data.Icon;
            }
            else
            {
                ImageIcon.gameObject.SetActive(false);
            }

            if (!string.IsNullOrEmpty(data.Title))
            {
                TextTitle.gameObject.SetActive(true);
                // The title is revealed with DOText over 0.2 seconds instead of being set at once.
                TextTitle.DOText(data.Title,
                                 .2f);
                TextTitle.DOColor(properties.TextColor, .2f);
            }
            else
            {
                TextTitle.gameObject.SetActive(false);
            }

            ImageIcon.DOColor(properties.IconColor, .2f);
            ImageBackground.DOColor(properties.BackgroundColor, .2f);

            if (properties.IconIsLoading)
            {
                // Makes a relative 360 degree turn every half second, looped Int32.MaxValue times
                // with linear ease.
                ImageIcon.transform.DORotate(new Vector3(0, 0, 360), .5f, RotateMode.FastBeyond360)
                         .SetLoops(Int32.MaxValue)
                         .SetRelative()
                         .SetEase(Ease.Linear);
            }
            else
            {
                // Resets the angle and kills the icon transform's tweens. PopupManager reuses the
                // view, so this stops a spin started by an earlier call.
                ImageIcon.transform.localEulerAngles = Vector3.zero;
                ImageIcon.transform.DOKill();
            }
            
            Shiny.Play(true);
        }
    }
}
