/*
 * Shows one popup at a time through static Pop overloads, all of which end in the three-argument
 * Pop. That method creates the shared view with a grow-in tween on first use, or replaces the
 * content of the view already showing. It then starts a wait for properties.Time. Waits add to
 * _totalTime and subtract when done. FinishPopup shrinks the view and destroys it once the tween
 * ends, and ForceKillActivePopup stops every wait and destroys the view at once.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace Altevel.MetropolisConnect.Popup
{
    public class PopupManager : Single.PrivateSingletonBase<PopupManager>
    {
        /// <summary>
        /// Views that are already closing are kept here so that the shrink tween's completion, or a
        /// forced finish, can destroy them.
        /// </summary>
        private static readonly List<GameObject> _destroyedPopups = new List<GameObject>();

        /// <summary>
        /// Shared by every caller. A null value means no popup is showing, so the next Pop creates
        /// a new view.
        /// </summary>
        private static PopupView popupView;

        [Header("Prefab")]
        [SerializeField]
        private PopupView ViewPrefab;

        [Header("Default Canvas for View to instantiate")]
        [SerializeField]
        private Transform DefaultContainer;

        [SerializeField] private float PopupPopInAndOutSpeed = .5f;
        
        private float _time;

        private float _totalTime;

        private bool _infinite;

        private IEnumerator WaitCoroutine(float waitTime)
        {
            // For example, Pop with Time 2 and a second Pop with Time 2 one second later raise
            // _totalTime to 4. At two seconds it falls to 2, and at three seconds it reaches 0,
            // which closes the popup.
            _totalTime += waitTime;
            // Each wait overwrites this flag, so the most recent Pop decides it.
            _infinite = waitTime == -1f;
            yield return new WaitForSeconds(waitTime);
            _totalTime -= waitTime;
            // A Time of -1 never closes the popup, and earlier waits do not close it while it is
            // showing, though its wait still adds to and later subtracts from _totalTime.
            if (Mathf.Abs(_totalTime) < float.Epsilon && !_infinite) FinishPopup();
        }

        #region Pop For Text
        public static void Pop(string text)
        {
            Pop(new PopupData(text), PopupProperties.DefaultProperties);
        }

        public static void Pop(string text, Color color)
        {
            // Only the background color is given; text and icon colors and Time take the
            // parameterless constructor's defaults.
            Pop(new PopupData(text), new PopupProperties { BackgroundColor = color });
        }

        public static void Pop(string text, PopupProperties properties)
        {
            Pop(new PopupData(text), properties);
        }
        #endregion

        public static void Pop(string text, Sprite icon, PopupProperties properties)
        {
            Pop(new PopupData(text, icon), properties);
        }

        public static void Pop(PopupData popup, PopupProperties properties)
        {
            Pop(popup, properties, Instance.DefaultContainer);
        }

        public static void Pop(PopupData popup, PopupProperties properties, Transform container)
        {
            if (popup == null) throw new System.NullReferenceException("Popup can't be null");
            if (properties == null)
                throw new System.NullReferenceException($"Properties can't be null, use {nameof(PopupProperties.DefaultProperties)} for default properties.");

            if (popupView == null)
            {
                // The view is created under the container given to this first Pop. Later Pops
                // reuse it whatever container they pass.
                popupView = Instantiate(Instance.ViewPrefab, container.transform);
                popupView.transform.localScale = Vector3.zero;
                popupView.transform.DOMoveY(0, Instance.PopupPopInAndOutSpeed);
                popupView.transform.DOScale(1.2f, Instance.PopupPopInAndOutSpeed).SetEase(Ease.OutFlash);
            }

            popupView.SetContext(popup, properties);

            Instance.StartCoroutine(Instance.WaitCoroutine(properties.Time));
        }

        static void FinishPopup()
        {
            if (popupView != null)
            {
                _destroyedPopups.Add(popupView.gameObject);
                popupView.transform.DOMoveY(0, Instance.PopupPopInAndOutSpeed/2);
                popupView.transform.DOScale(0, Instance.PopupPopInAndOutSpeed/2).OnComplete(()=>
                                                                                                {
                                                                                                    foreach (GameObject go in _destroyedPopups)
                                                                                                    {
                                                                                                        Destroy(go);
                                                                                                    }
                                                                                                });
                // Cleared before the tween ends, so a Pop during the shrink creates a fresh view
                // instead of reusing the closing one.
                popupView          = null;
            }
        }

        static void ForceFinishPopup()
        {
            Instance.StopAllCoroutines();
            // Reset to zero because the stopped waits will never subtract their time.
            Instance._totalTime = 0;
            if (popupView != null) Destroy(popupView.gameObject);
            foreach (GameObject go in _destroyedPopups)
            {
                Destroy(go);
            }
            popupView = null;
        }

        public static void ForceKillActivePopup()
        {
            ForceFinishPopup();
        }

    }
}
