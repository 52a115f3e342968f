/*
 * Singleton that decides when registered favourite points appear on the map. Points register and
 * unregister through the static Add and Remove. When the camera stops, zoom-dependent points
 * inside a padded screen area are collected as on screen. If there are no more of them than
 * TotalShowCount, or the count is zero, each one animates in at once; otherwise a coroutine
 * repeatedly fades them out and shows a random subset. Camera movement ends that cycle, and
 * presenter play shows the points that are not zoom-dependent and hides the rest.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;

public class MapFixedPointController : Single.PrivateSingletonBase<MapFixedPointController>
{
    /// <summary>
    /// Every registered point is kept here, while the on-screen list holds only the zoom-dependent
    /// ones found inside the padded area at the last camera stop.
    /// </summary>
    private readonly List<FavoritePointElement> MapFixedPoints = new List<FavoritePointElement>();
    private readonly List<FavoritePointElement> OnScreenFavoriteElements = new List<FavoritePointElement>();

    /// <summary>
    /// A value of 0 means no limit, so every on-screen point is shown together.
    /// </summary>
    public int TotalShowCount = 8;

    public Altevel.MetropolisConnect.ScriptableData.ZoomScriptableData ZoomData;

    void Start()
    {
        // The zoom threshold, count, easing and interval all come from user settings, so the
        // serialized TotalShowCount is overwritten here.
        minZoomLevelForVisibility = FavoriteElementVisibilityTranslator.GetValue(UserSettings.DefaultFavoriteVisibility);
        TotalShowCount = UserSettings.FixedPointVisibilityCount;

        Easing = UserSettings.FixedPointEasing;
        Time = UserSettings.FixedPointTime;

        EventManager.OnCameraMovementStop += OnCameraStopped_EventHandler;
        EventManager.OnPresenterPlay += OnPresenterPlay_EventHandler;
        EventManager.OnCameraMovementStart += OnCameraMovementStart_EventHandler;
    }

    private void OnPresenterPlay_EventHandler()
    {
        foreach (FavoritePointElement mapFixedPoint in MapFixedPoints)
        {
            // The scale is reset to zero first, so ForcePlayAnimationOn grows each shown point
            // from nothing.
            mapFixedPoint.ChildBackground.transform.localScale = Vector3.zero;

            if (!mapFixedPoint.ZoomDependent)
            {
                ForcePlayAnimationOn(mapFixedPoint);
            }
            else
            {
                mapFixedPoint.ChildBackground.SetActive(false);
            }
        }
    }

    private bool currentlyShows;
    private Ease Easing;
    private int minZoomLevelForVisibility;
    private float Time;
    private bool visibleCount;

    public IEnumerator ShowRandomCorroutine()
    {
        // Each pass starts 0.2 s fades on every on-screen point, then shows up to TotalShowCount
        // of them one every 0.05 s, then waits Time seconds. The query runs right after the tweens
        // start, so it sees alpha values from before this pass's fade.
        while (currentlyShows)
        {
            foreach (var mapFixedPoint in OnScreenFavoriteElements)
            {
                mapFixedPoint.ChildBackground.transform.DOScale(Vector3.zero, 0.2f);
                mapFixedPoint.CanvasGroup.DOFade(0, 0.2f);
            }

            // Ordering by new Guids shuffles the points, and Take caps the subset at
            // TotalShowCount.
            var query = OnScreenFavoriteElements.Where(t => t.CanvasGroup.alpha == 0).OrderBy(t => Guid.NewGuid()).Take(TotalShowCount);

            foreach (var element in query)
            {
                yield return new WaitForSeconds(0.05f);
                CheckPlayAnimationOn(element);
            }

            yield return new WaitForSeconds(Time);
        }
    }

    private void CheckPlayAnimationOn(FavoritePointElement favoritePointElement)
    {
        // Three checks run in order: a scene with point visibility off, a zoom-dependent point
        // below the zoom threshold, and a point not marked Shown. Only a point that passes all
        // three animates.
        if (SceneListView.ActiveScene != null && !SceneListView.ActiveScene.ExtraData.POIVisibility)
        {
            return;
        }

        if (favoritePointElement.ZoomDependent && ZoomData.Zoom < minZoomLevelForVisibility)
        {
            return;
        }

        if (favoritePointElement.Shown == false)
        {
            return;
        }

        ForcePlayAnimationOn(favoritePointElement);
    }

    public void ForcePlayAnimationOn(FavoritePointElement favoritePointElement)
    {
        // The point fades to full alpha and scales to one over 0.5 s with the configured easing,
        // and no visibility checks are made.
        favoritePointElement.ChildBackground.gameObject.SetActive(true);
        favoritePointElement.CanvasGroup.DOFade(1, 0.5f);
        favoritePointElement.ChildBackground.transform.DOScale(Vector3.one, 0.5f).SetEase(Easing);
    }

    private void OnCameraMovementStart_EventHandler()
    {
        // Clearing the flag is what ends the coroutine's loop, at its next check.
        currentlyShows = false;
        StopCoroutine(nameof(ShowRandomCorroutine));
    }

    private void OnCameraStopped_EventHandler()
    {
        // With no registered points the handler leaves every state as it is.
        if (MapFixedPoints.Count == 0)
        {
            return;
        }

        currentlyShows = false;
        StopAllCoroutines();

        foreach (var mapFixedPoint in OnScreenFavoriteElements)
        {
            if (mapFixedPoint.ZoomDependent)
            {
                mapFixedPoint.DOKill();
                mapFixedPoint.DOKill();
                mapFixedPoint.ChildBackground.gameObject.SetActive(false);
            }
        }

        foreach (var mapFixedPoint in MapFixedPoints)
        {
            if (mapFixedPoint.ZoomDependent)
            {
                var position = mapFixedPoint.transform.position;
                // On a 1920x1080 screen the side padding is 128 and bottomPadding is 135. A point
                // then counts as on screen when x is between 128 and 1792 and y is between 135 and
                // 810, so the top margin is twice the bottom one.
                int padding = Screen.width / 15;
                int bottomPadding = Screen.height / 8;

                if (position.x > padding && position.x < Screen.width - padding && position.y > bottomPadding && position.y < Screen.height - (bottomPadding * 2))
                {
                    // The Contains check keeps duplicates out, and Shown is set only when a point
                    // first enters the list.
                    if (OnScreenFavoriteElements.Contains(mapFixedPoint) == false)
                    {
                        OnScreenFavoriteElements.Add(mapFixedPoint);
                        mapFixedPoint.Shown = true;
                    }
                }
                else
                {
                    // A point leaving the area is hidden at once and dropped from the list.
                    mapFixedPoint.Shown = false;
                    mapFixedPoint.ChildBackground.transform.localScale = Vector3.zero;
                    mapFixedPoint.CanvasGroup.alpha = 0;
                    OnScreenFavoriteElements.Remove(mapFixedPoint);
                }
            }
        }

        foreach (var mapFixedPoint in MapFixedPoints)
        {
            // Like CheckPlayAnimationOn, with no active scene everything may show.
            if (mapFixedPoint.ZoomDependent && (SceneListView.ActiveScene == null || SceneListView.ActiveScene.ExtraData.POIVisibility))
            {
                mapFixedPoint.ChildBackground.gameObject.SetActive(true);
            }
        }

        // With TotalShowCount 8, five points on screen all animate in now, while twelve points
        // start the random cycle.
        if (TotalShowCount >= OnScreenFavoriteElements.Count || TotalShowCount == 0)
        {
            foreach (var mapFixedPoint in OnScreenFavoriteElements)
            {
                if (!mapFixedPoint.Shown)
                {
                    mapFixedPoint.ChildBackground.transform.localScale = Vector3.zero;
                    mapFixedPoint.CanvasGroup.alpha = 0;
                }
            }

            foreach (var mapFixedPoint in OnScreenFavoriteElements)
            {
                CheckPlayAnimationOn(mapFixedPoint);
            }

            currentlyShows = false;
        }
        else
        {
            currentlyShows = true;
            StartCoroutine(ShowRandomCorroutine());
        }
    }

    /// <summary>
    /// Add and Remove go through Instance, so the singleton must exist before points register.
    /// </summary>
    public static void Add(FavoritePointElement favoritePointElement)
    {
        Instance.MapFixedPoints.Add(favoritePointElement);
    }

    public static void Remove(FavoritePointElement favoritePointElement)
    {
        Instance.MapFixedPoints.Remove(favoritePointElement);
    }

    private void OnDestroy()
    {
        EventManager.OnCameraMovementStop -= OnCameraStopped_EventHandler;
        EventManager.OnPresenterPlay -= OnPresenterPlay_EventHandler;
        EventManager.OnCameraMovementStart -= OnCameraMovementStart_EventHandler;
    }
}
