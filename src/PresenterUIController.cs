/*
 * Drives the presenter screen: keyboard and button input step through scenes and each scene's
 * media list, a timed auto-run loop steps forward on its own, and a navigation panel slides in and
 * out. MoveNext and MovePrevious keep a small state machine in played, showed, goesFromRight and
 * goesFromLeft, together with the media manager's Ready and Open flags. Each step therefore moves
 * within the media list, opens it, or changes scene. Awake adds EventManager handlers that
 * OnDestroy removes.
 */
using Lean.Transition;
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Altevel.MetropolisConnect.Popup;

public class PresenterUIController : Single.SingletonBase<PresenterUIController>
{
    [SerializeField] GameObject NavigationPanel;
    [SerializeField] PlayerGroupListView groupListView;
    [SerializeField] MediaManager _MediaManager;
    [SerializeField] GameObject IntroGameObject;
    [SerializeField] GameObject SceneNotesContet;

    /// <summary>
    /// Set only when the navigation key opens the panel. CloseNavigation returns to this scene
    /// unless Update has already cleared it.
    /// </summary>
    [NonSerialized] SceneData SelectionStartScene;

    public Transform FilterButtonsContainer;
    public TMP_Text MapCopyrightText;
    /// <summary>
    /// Holds the active scene across the editor load started in LateUpdate, so the editor callback
    /// can reselect it.
    /// </summary>
    public static SceneData sceneData;
    public GameObject PresentationPreviewModeView;
    [NonSerialized] public bool IsNavigationOn;
    /// <summary>
    /// While true, MoveNext and MovePrevious only step the scene list and skip all media handling.
    /// </summary>
    public static bool SelectionMode;
    /// <summary>
    /// False while an AutoRun coroutine is waiting, so LateUpdate runs at most one at a time.
    /// </summary>
    private bool waitControl = true;
    /// <summary>
    /// Records the direction of the last scene change: goesFromRight after a forward change,
    /// goesFromLeft after a backward one. The flag decides whether a closed media list is opened or
    /// skipped.
    /// </summary>
    private bool goesFromRight = true;
    private bool goesFromLeft;
    /// <summary>
    /// Set by EventManager.OnPresenterPlay. Until then MoveNext and MovePrevious do nothing, and
    /// Update handles only the intro keys.
    /// </summary>
    private bool played = false;
    /// <summary>
    /// Marks that the current scene's media list is done, so the next step changes scene; every
    /// scene change clears it.
    /// </summary>
    private bool showed = false;
    public VideoCaptureIsActive videoCapture;
    public GameObject HeaderNavigationButtons;
    public GameObject HeaderButtonsHome;
    public RectTransform HeaderRectTransform;
    public GameObject buttonVideoRecordStop;
    public NavigationController navigationController;
    public BreakCanvas BreakCanvasPrefab;

    /// <summary>
    /// Instance of BreakCanvasPrefab. Unity's null check turns true again once it is destroyed,
    /// which lets the Break key spawn another.
    /// </summary>
    GameObject breakCanvas;
    /// <summary>
    /// Blocks repeat PlayIntro calls; only Escape, pressed before playback starts, clears it.
    /// </summary>
    bool isIntroPlaying;
    public SimplePDF screenShot;


    void Start()
    {
        if (Static.IsUsePdfSave)
        {
            Popup.Pop(STR.AutoPdfcreate, Altevel.MetropolisConnect.Popup.Popup.SuccessColor, 2.0f);
        }
        else if (Static.AutoRun)
        {
            Popup.Pop(STR.AutoPlay, Altevel.MetropolisConnect.Popup.Popup.SuccessColor, 2.0f);
        }
        // The stop-recording button is visible only while screen recording is on.
        buttonVideoRecordStop.gameObject.SetActive(Static.IsScreenRecord);

        // Start reads PreviewMode on the first frame, before AfterStart clears it after its 0.1 s
        // wait.
        if (!NavigationController.PreviewMode)
        {
            Static.IsPresenter = true;
            groupListView.RefreshSequence();
        }

    }
    void OnPresenterPlay()
    {
        played = true;
    }
    /// <summary>
    /// Button steps are ignored while PDF saving is on, as keyboard steps are in Update.
    /// </summary>
    public void MovePrevious_Clicked()
    {
        if (!Static.IsUsePdfSave)
        {
            MovePrevious();
        }
    }
    public void MoveNext_Clicked()
    {
        if (!Static.IsUsePdfSave)
        {
            MoveNext();
        }
    }
    void Update()
    {
        // PDF saving disables every keyboard shortcut here, including Break.
        if (Static.IsUsePdfSave)
        {

            return;
        }
        // The Break key opens one break canvas at a time and ends this frame's input handling.
        if (KeyboardSettings.GetKeyDown(Keys.Break) && breakCanvas == null)
        {
            breakCanvas = Instantiate(BreakCanvasPrefab).gameObject;
            return;
        }

        // Before playback starts, Escape re-arms PlayIntro and the play/pause key starts the
        // intro.
        if (!played)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                isIntroPlaying = false;
            }
            else if (KeyboardSettings.GetKeyDown(Keys.VideoPlayPause))
            {
                PlayIntro();
            }

        }

        if (played)
        {
            // During auto-run, each manual step re-shows the auto-play popup.
            if (KeyboardSettings.GetKeyDown(Keys.Left))
            {
                MovePrevious();
                if (Static.AutoRun)
                {
                    Popup.Pop(STR.AutoPlay, Altevel.MetropolisConnect.Popup.Popup.SuccessColor, 2.0f);
                }
                return;
            }
            if (KeyboardSettings.GetKeyDown(Keys.Right))
            {
                MoveNext();
                if (Static.AutoRun)
                {
                    Popup.Pop(STR.AutoPlay, Altevel.MetropolisConnect.Popup.Popup.SuccessColor, 2.0f);
                }
                return;
            }
            else if (KeyboardSettings.GetKeyDown(Keys.Navigation) && !_MediaManager.Open)
            {
                if (IsNavigationOn)
                {
                    // Closing with the key keeps the scene picked during selection. The start
                    // scene is assigned and then the current one again, and clearing
                    // SelectionStartScene stops CloseNavigation from restoring it. Other close
                    // paths, such as ToggleNavigation, go back to the start scene.
                    if (SelectionStartScene != null)
                    {
                        SelectionMode = false;
                        SceneData buffer = SceneListView.ActiveScene;
                        SceneListView.ActiveScene = SelectionStartScene;
                        SceneListView.ActiveScene = buffer;
                        SelectionStartScene = null;
                    }
                    CloseNavigation();
                }
                else
                {
                    // Opening remembers the current scene so the selection can be undone, and
                    // switches MoveNext and MovePrevious to plain scene stepping.
                    SelectionStartScene = SceneListView.ActiveScene;
                    SelectionMode = true;
                    OpenNavigation();
                }

            }
        }
    }
    /// <summary>
    /// Runs one auto-run step. It optionally captures a PDF screenshot, waits
    /// UserSettings.FixedSceneChangeTime, then starts playback if it has not begun, or otherwise
    /// moves forward unless the last scene is flagged.
    /// </summary>
    IEnumerator AutoRun()
    {
        waitControl = false;
        if (Static.IsUsePdfSave)
        {
            // The screenshot coroutine runs alongside the wait and gets isLastScene as it stands
            // at this moment.
            StartCoroutine(screenShot.ScreenShotStart(isLastScene));
        }
        yield return new WaitForSeconds(UserSettings.FixedSceneChangeTime);

        if (!played)
        {
            navigationController.Play();
        }
        else if (!isLastScene)
        {
            MoveNext();
        }
        waitControl = true;
    }
    /// <summary>
    /// Set by MoveNext when the final scene's media end is reached; LateUpdate then turns auto-run
    /// off.
    /// </summary>
    bool isLastScene;
    void LateUpdate()
    {
        // A new step starts as soon as the previous one finishes. With FixedSceneChangeTime at 5
        // s, the presentation advances about every 5 s, and once isLastScene is set auto-run is
        // switched off.
        if (waitControl && Static.AutoRun)
        {
            StartCoroutine(AutoRun());
        }
        else if (isLastScene)
        {
            Static.AutoRun = false;
        }

        // Holding F10 and pressing F11 opens the editor on the current presentation. The one-shot
        // callback reselects the saved scene and then sets RunOnEditorStart to null, dropping any
        // other handlers too.
        if (Input.GetKey(KeyCode.F10) && Input.GetKeyDown(KeyCode.F11))
        {
            sceneData = SceneListView.ActiveScene;
            Static.LoadEditor(Static.ActivePresent);
            Static.RunOnEditorStart += () =>
            {
                SceneListView.ActiveScene = sceneData;
                Static.RunOnEditorStart = null;
            };
        }
    }

    void Awake()
    {
        // Record mode hides both header button groups and calls SetLeft and SetRight on the header
        // with -120.
        if (UserSettings.SelectedPresentMode == PresentMode.Record)
        {
            HeaderButtonsHome.SetActive(false);
            HeaderNavigationButtons.SetActive(false);
            HeaderRectTransform.SetLeft(-120);
            HeaderRectTransform.SetRight(-120);
        }
        EventManager.OnPresenterPlay += OnPresenterPlay;
        EventManager.OnSceneChanged += OnSceneChanged_EventHandler;
        StartCoroutine(AfterStart());
    }
    IEnumerator AfterStart()
    {
        yield return new WaitForSeconds(0.1f);
        IntroGameObject.SetActive(Static.ActivePresent.Intro.IsValid());
        if (NavigationController.PreviewMode)
        {
            PresentationPreviewModeView.SetActive(true);
            // PreviewMode is consumed here, and the intro stays hidden in preview.
            NavigationController.PreviewMode = false;
            IntroGameObject.gameObject.SetActive(false);
        }
        // Also clears animationInProgress, so the panel starts closed and ready to open.
        DisableNavigationPanel();
        UpdateMapCopyright();
    }

    void OnDestroy()
    {
        EventManager.OnPresenterPlay -= OnPresenterPlay;
        EventManager.OnSceneChanged -= OnSceneChanged_EventHandler;
    }

    void OnSceneChanged_EventHandler()
    {
        // A new scene starts with its media not yet shown and the intro overlay hidden.
        showed = false;
        IntroGameObject.SetActive(false);
        UpdateMapCopyright();
    }

    void UpdateMapCopyright()
    {
        if (Static.ActivePresent != null)
        {
            TileProviderBase tileProvider = MapsConfig.GetSceneTileProvider();
            if (tileProvider != null)
            {
                MapCopyrightText.text = tileProvider.CopyrightNote;
                MapCopyrightText.transform.parent.gameObject.SetActive(true);
            }
            else
            {
                MapCopyrightText.transform.parent.gameObject.SetActive(false);
            }
        }
        else
        {
            MapCopyrightText.transform.parent.gameObject.SetActive(false);
        }
    }


    /// <summary>
    /// Steps forward in one of four ways. In selection mode it only changes scene. A shown or
    /// unready list changes scene, an open list advances one media, and a closed list is opened, or
    /// skipped after a backward move. Example: when MediaList.MoveNext returns false on a middle
    /// scene, the list is disposed, showed is set, and the recursive call takes the scene-change
    /// branch.
    /// </summary>
    public void MoveNext()
    {
        if (!played) return;

        if (SelectionMode)
        {
            groupListView.ChangeScene(true);
            return;
        }

        // Index before any change made in this call, or -1 if the active scene is not in
        // SceneSequence.
        int activeSceneIndex = groupListView.SceneSequence.IndexOf(SceneListView.ActiveScene);

        // At the last scene with its media already shown, there is nothing further to do.
        if (_MediaManager.Ready && showed && activeSceneIndex == groupListView.SceneSequence.Count - 1)
        {
            return;
        }
        if (!_MediaManager.Ready || showed)
        {
            Resources.UnloadUnusedAssets();

            groupListView.ChangeScene(true);
            goesFromRight = true;
            goesFromLeft = false;
            showed = false;
            // A scene with no map markers, no forced camera and at least one media opens its media
            // list at the first item right away.
            if (SceneListView.ActiveScene != null && SceneListView.ActiveScene.MapData.MapMarkers.Count == 0 && SceneListView.ActiveScene.MapData.ForcedCamera == Vector3.zero && SceneListView.ActiveScene.Medias.Count > 0)
            {
                _MediaManager.MediaList.Back = false;
                _MediaManager.MediaList.Index = 0;
                _MediaManager.Open = true;
            }

            // activeSceneIndex still refers to the scene before ChangeScene, so this flags the end
            // when that scene was last and the media index sits at the final item.
            if (activeSceneIndex == groupListView.SceneSequence.Count - 1 && _MediaManager.MediaList.MediaCount - 1 == _MediaManager.MediaList.Index)
            {
                isLastScene = true;
            }
        }
        else
        {
            if (_MediaManager.Open)
            {
                if (_MediaManager.MediaList.MoveNext() == false)
                {
                    // On the last scene, reaching the end of the list only flags isLastScene.
                    // Elsewhere the list is disposed, showed is set, and the recursion moves to
                    // the next scene.
                    if (activeSceneIndex == groupListView.SceneSequence.Count - 1)
                    {
                        isLastScene = true;
                    }
                    else
                    {
                        _MediaManager.MediaList.Dispose();
                        showed = true;
                        MoveNext();
                    }
                }
            }
            else
            {

                // After a forward move, the closed list opens at the first media; an empty list is
                // filled from the active scene's Medias first.
                if (goesFromRight)
                {
                    Resources.UnloadUnusedAssets();
                    if (_MediaManager.MediaList.MediaCount < 1)
                    {
                        _MediaManager.MediaList.Initalize(SceneListView.activeScene.Medias);
                        _MediaManager.Ready = true;
                    }
                    _MediaManager.MediaList.Back = false;
                    _MediaManager.MediaList.Index = 0;
                    _MediaManager.Open = true;
                }
                else
                {
                    // After a backward move, the list is skipped and the scene advances;
                    // goesFromRight is set again unless this was the last scene.
                    Resources.UnloadUnusedAssets();

                    if (activeSceneIndex != groupListView.SceneSequence.Count - 1)
                    {
                        goesFromRight = true;
                    }
                    groupListView.ChangeScene(true);
                    return;
                }
            }
        }
    }
    /// <summary>
    /// Mirrors MoveNext going backward. A shown or unready list changes to the previous scene, an
    /// open list steps back one media, and a closed list is opened from its last media or skipped.
    /// Entering a scene that has medias and whose ExtraData.SceneViewFirstMedia is false recurses,
    /// so the step carries on into that scene.
    /// </summary>
    public void MovePrevious()
    {
        if (!played) return;

        if (SelectionMode)
        {
            groupListView.ChangeScene(false);
            return;
        }
        int activeSceneIndex = groupListView.SceneSequence.IndexOf(SceneListView.ActiveScene);
        // At the first scene, with the list closed and already shown, there is nowhere to go back
        // to.
        if (activeSceneIndex == 0 && !_MediaManager.Open && showed) { return; }
        if (!_MediaManager.Ready || showed)
        {
            groupListView.ChangeScene(false);
            goesFromLeft = true;
            goesFromRight = false;
            showed = false;
            if (SceneListView.ActiveScene != null && SceneListView.ActiveScene.MapData.MapMarkers.Count == 0 && SceneListView.ActiveScene.MapData.ForcedCamera == Vector3.zero && SceneListView.ActiveScene.Medias.Count > 0)
            {
                _MediaManager.MediaList.Back = true;
                // Opens at the last media; Mathf.Max keeps the index at 0 when MediaCount is 0 (4
                // medias give index 3).
                _MediaManager.MediaList.Index = Mathf.Max(0, _MediaManager.MediaList.MediaCount - 1);
                _MediaManager.Open = true;
                if (!SceneListView.ActiveScene.ExtraData.SceneViewFirstMedia)
                {
                    MovePrevious();
                }
            }
            else
            {
                if (SceneListView.ActiveScene.Medias.Count > 0)
                {
                    MovePrevious();
                }
            }
        }
        else
        {
            if (_MediaManager.Open)
            {
                // At the start of the list, the list is disposed and goesFromLeft cleared; only a
                // scene flagged SceneViewFirstMedia changes back here.
                if (_MediaManager.MediaList.MovePrevious() == false)
                {
                    _MediaManager.Open = true;
                    goesFromLeft = false;
                    _MediaManager.MediaList.Dispose();
                    if (SceneListView.ActiveScene.ExtraData.SceneViewFirstMedia)
                    {
                        groupListView.ChangeScene(false);
                    }
                }
            }
            else
            {

                // After a backward scene change, the closed list opens at its last media instead
                // of changing scene.
                if (goesFromLeft)
                {
                    _MediaManager.MediaList.Back = true;
                    _MediaManager.MediaList.Index = Mathf.Max(0, _MediaManager.MediaList.MediaCount - 1);
                    _MediaManager.Open = true;
                    showed = false;
                    return;
                }
                else
                {
                    // At the first scene nothing happens. Otherwise the scene changes back, and
                    // for a scene with medias that does not show its first media, the recursion
                    // continues the step.
                    if (activeSceneIndex != 0)
                    {
                        goesFromLeft = true;
                    }
                    else { return; }
                    groupListView.ChangeScene(false);
                    if (!SceneListView.ActiveScene.ExtraData.SceneViewFirstMedia && SceneListView.ActiveScene.Medias.Count > 0)
                    {
                        MovePrevious();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Stops a new slide from starting while one runs; the open fade's callback or
    /// DisableNavigationPanel clears it.
    /// </summary>
    bool animationInProgress;

    public Transform GroupsParent;
    public Transform ScenesParent;
    public CanvasGroup ScenesCanvasGroup;

    /// <summary>
    /// Slides groups and scenes to x 0 while fading the scenes in. groupListView.OnGroupChanged
    /// runs when the group slide ends, and the fade's completion clears the guard.
    /// </summary>
    public void OpenNavigation()
    {
        if (animationInProgress) return;
        SceneNotesContet.SetActive(false);
        EnableNavigationPanel();
        animationInProgress = true;
        IsNavigationOn = true;
        GroupsParent.DOMoveX(0, 0.2f).SetEase(Ease.Linear).OnComplete(groupListView.OnGroupChanged);
        ScenesParent.DelayTransition(0.1f).DOMoveX(0, 0.2f).SetEase(Ease.Linear);
        ScenesCanvasGroup.DelayTransition(0.1f).DOFade(1, 0.4f).SetEase(Ease.Linear).OnComplete
        (
            () =>
            {
                animationInProgress = false;
            }
        );
    }
    /// <summary>
    /// Any pending selection is dropped by returning to SelectionStartScene. The panel then slides
    /// to x -700 and fades, and on completion DisableNavigationPanel hides it and clears the guard.
    /// </summary>
    public void CloseNavigation()
    {
        if (animationInProgress) return;
        if (SelectionStartScene != null)
        {
            SceneListView.ActiveScene = SelectionStartScene;
            SelectionMode = false;
            SelectionStartScene = null;
        }
        animationInProgress = true;
        IsNavigationOn = false;
        GroupsParent.DOMoveX(-700, 0.2f).SetEase(Ease.Linear);
        ScenesParent.DelayTransition(0.1f).DOMoveX(-700, 0.2f).SetEase(Ease.Linear);
        ScenesCanvasGroup.DelayTransition(0.1f).DOFade(0, 0.4f).SetEase(Ease.Linear).OnComplete(DisableNavigationPanel);
    }

    void EnableNavigationPanel()
    {
        NavigationPanel.gameObject.SetActive(true);
    }
    void DisableNavigationPanel()
    {
        animationInProgress = false;
        NavigationPanel.gameObject.SetActive(false);
    }

    /// <summary>
    /// Starts at most one intro: the callback of DownloadData hands the intro to
    /// PresenterImageViewer.
    /// </summary>
    public void PlayIntro()
    {
        if (!isIntroPlaying)
        {
            isIntroPlaying = true;
            Static.ActivePresent.Intro.DownloadData((isSucceed) =>
              {
                  PresenterImageViewer.Instance.Play(Static.ActivePresent.Intro);
              });
        }
    }
    public void ToggleNavigation()
    {
        if (IsNavigationOn)
        {
            CloseNavigation();
        }
        else
        {
            OpenNavigation();
        }
    }
    /// <summary>
    /// Loads the home screen, then clears the screen and microphone recording flags.
    /// </summary>
    public void OnClickedExit()
    {

        Static.LoadHomeScreen();
        Static.IsScreenRecord = false;
        Static.UseMicrophoneRecord = false;
    }

    /// <summary>
    /// Stops capture, clears both recording flags and hides the stop button, whose visibility
    /// follows IsScreenRecord.
    /// </summary>
    public void StopRecordVideo()
    {
        videoCapture.StopVideoRecord();
        Static.UseMicrophoneRecord = false;
        Static.IsScreenRecord = false;
        buttonVideoRecordStop.gameObject.SetActive(Static.IsScreenRecord);
    }
}
