/*
 * Controls how a presentation starts. Before the first start, the PageDown, Left or Right key, a
 * scene-change event, or a direct call to Play can start it. Starting hides the intro and the play
 * button, shows the arrow buttons on mobile, and raises OnPresenterPlay. The playedOnce flag lets
 * this happen at most once. Only the Play path also moves the presenter controller one step
 * forward.
 */
using DG.Tweening;
using NaughtyAttributes;
using Single;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class NavigationController : SingletonBase<NavigationController>
{
    public GameObject LeftButton;
    public GameObject RightButton;
    public GameObject IntroObject;
    [SerializeField]
    private PresenterUIController controller;
    public static bool PreviewMode = false;
    private bool playedOnce = false;


    public Button PlayButton;

    public void Start()
    {
        EventManager.OnSceneChanged += Play;
        // With an empty scene sequence there is nothing to play, so the play button is hidden from
        // the start.
        if (SingletonBase<GroupListView>.Instance.SceneSequence.Count == 0)
            PlayButton.gameObject.SetActive(false);
    }
    private void OnDestroy()
    {
        EventManager.OnSceneChanged -= Play;
    }

    void OnPlayed()
    {
        if (Static.IsMobile)
        {
            LeftButton.gameObject.SetActive(true);
            RightButton.gameObject.SetActive(true);
        }
        playedOnce = true;
        IntroObject.SetActive(false);
        PlayButton.gameObject.SetActive(false);
        EventManager.OnPresenterPlay?.Invoke();

    }


    public void Update()
    {
        if (!playedOnce)
        {
            if (Input.GetKeyDown(KeyCode.PageDown) || Input.GetKeyDown(KeyCode.RightArrow) || Input.GetKeyDown(KeyCode.LeftArrow))
            {
                PlayedFromKeyboard();
            }
        }
    }

    private void PlayedFromKeyboard()
    {
        if (playedOnce)
            return;

        OnPlayed();
    }

    private void PlayedFromMouse()
    {
        if (playedOnce)
            return;
        OnPlayed();
        // Only this path advances the controller after starting. The keyboard path starts the
        // presentation without moving it forward.
        controller.MoveNext();
    }

    public void Play()
    {
        PlayedFromMouse();
    }
}
