/*
 * Runs one floating inspector window. On Awake it counts itself, moves to the top of its siblings
 * and hooks scene loads so that a new scene closes it. It closes on its exit button, on Escape or
 * on a left click outside it, but only while it is closable and topmost. Its position is kept per
 * title in a shared static history, loaded in SetContext and saved on destruction. An optional
 * line from the window to a target point is redrawn when the window moves. Closing unregisters the
 * window from RuntimeInspectEditor and raises OnExit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Vectrosity;

[Serializable]
public class InspectWindowHistoryData
{
    public string Name;
    public Vector2 Position;
}

public class InspectWindow : InspectContainer
{
    private string devLog;
    /// <summary>
    /// Raised in Init and lowered in RuntimeInspectEditor.RemoveWindow, so it tracks live windows.
    /// </summary>
    public static int TotalWindowCount = 0;

    [NonSerialized]
    public UnityEvent OnExit = new UnityEvent();

    [SerializeField]
    private Button ExitButton;
    /// <summary>
    /// Set once teardown has run or on application quit, so OnDestroy does not run OnBeforeDestroy
    /// a second time.
    /// </summary>
    private bool safelyClosed;
    
    [SerializeField]
    private TextMeshProUGUI Title;

    [SerializeField]
    public bool IsMiniWindow;

    [SerializeField]
    private Button DevelopmentTagButton;
    
    public VerticalLayoutGroup VerticalLayoutGroup;

    /// <summary>
    /// Shared by all windows and never pruned. It holds at most one entry per title, because
    /// SavePositionToHistory updates an existing entry rather than adding a second one.
    /// </summary>
    public static readonly List<InspectWindowHistoryData> WindowHistory = new List<InspectWindowHistoryData>();

    private Vector2 targetLinePosition;

    private bool drawLine;

    private VectorLine _vectorLine;

    public string DevLog
    {
        get => devLog;
        set { }
    }

    public bool CanClose
    {
        // False when there is no exit button or it is hidden; this blocks TryExit but not Exit.
        get => ExitButton != null && ExitButton.gameObject.activeInHierarchy;

        set => ExitButton.gameObject.SetActive(value);
    }

    public string WindowName
    {
        get => Title.text;

        set => Title.text = value;
    }

    public override float Width
    {
        get => RectTransform.sizeDelta.x;
        set
        {
            RectTransform.sizeDelta = new Vector2(value, RectTransform.sizeDelta.y);
        }
    }

    public override float Height
    {
        get => RectTransform.sizeDelta.y;
        set
        {
            RectTransform.sizeDelta = new Vector2(RectTransform.sizeDelta.x, value);
        }
    }
    
    public void Awake()
    {
        Init();

        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    private void OnSceneLoaded(Scene scene, LoadSceneMode sceneMode)
    {
        Exit();
    }
    
    public void SetLine(Vector3 targetPosition)
    {
        targetLinePosition = targetPosition;
        // Draws from the window's world position to the target using x and y only; LateUpdate
        // keeps the start point following the window.
        _vectorLine = VectorLine.SetLine(new Color(0.0f, 0.49f, 0.52f), new Vector2[]
        {
            new Vector2(transform.position.x, transform.position.y),
            new Vector2(targetPosition.x, targetPosition.y)
        });

        _vectorLine.SetWidth(10, 0);
        _vectorLine.SetWidth(3, 1);
        _vectorLine.smoothWidth = true;
        _vectorLine.Draw();
        drawLine = true;
    }

    private void Init()
    {
        GC.Collect();
        TotalWindowCount++;

        // Makes the window the last sibling, which TryExit requires before it will close.
        transform.SetAsLastSibling();
        if (ExitButton != null)
        {
            ExitButton.onClick.AddListener(TryExit);
        }

        if (IsMiniWindow)
        {
            // The PlayerPrefs key persists across runs, so only the first mini window ever shown
            // shakes.
            if (!PlayerPrefs.HasKey("Shake"))
            {
                PlayerPrefs.SetInt("Shake", 1);
                transform.DOShakePosition(.5f, 10, 10, 90);
            }
        }
    }

    private void OnDevelopmentTagClicked()
    {
        Debug.Log(DevLog);
    }

    public void SetContext(string title)
    {
        SetContext(title, transform.localPosition);
    }

    public void SetContext(string title, Vector2 startPosition)
    {
        WindowName = title;
        SetPosition(startPosition);
        // Runs after SetPosition, so a position saved for this title overrides startPosition.
        LoadPositionFromHistory(title);
    }

    public void LateUpdate()
    {
        // PointerStay is false when the pointer is outside the window, so a left click elsewhere
        // closes it.
        if (Input.GetMouseButtonDown(0) && !PointerStay)
        {
            TryExit();
        }

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            TryExit();
        }

        if (drawLine)
        {
            var pos = transform.position;

            // Only the start point's x is compared with the window's x; when they differ, the
            // points are rebuilt and the line is redrawn.
            if (Math.Abs(_vectorLine.points2[0].x - pos.x) > float.Epsilon)
            {
                _vectorLine.points2 = new List<Vector2>
                {
                    new Vector2(pos.x, pos.y),
                    new Vector2(targetLinePosition.x, targetLinePosition.y)
                };
                _vectorLine.Draw();
            }
        }
    }

    public void SetSpacing(float value)
    {
        VerticalLayoutGroup.spacing = value;
    }

    public void SetPosition(Vector2 localPosition)
    {
        transform.localPosition = localPosition;
    }

    private void SavePositionToHistory()
    {
        // SingleOrDefault would throw on two entries with this title; the add branch below runs
        // only when none exists.
        InspectWindowHistoryData cachedPos = WindowHistory.SingleOrDefault(t => t.Name == Title.text);

        if (cachedPos != null)
        {
            cachedPos.Position = transform.localPosition;
        }
        else
        {
            WindowHistory.Add(new InspectWindowHistoryData
            {
                Name = Title.text,
                Position = transform.localPosition
            });
        }
    }

    private void LoadPositionFromHistory(string title)
    {
        foreach (InspectWindowHistoryData cachedPosition in WindowHistory)
        {
            // There is no break, so if several entries matched, the last one would win.
            if (cachedPosition.Name.Equals(title))
            {
                transform.localPosition = cachedPosition.Position;
            }
        }
    }

    public void TryExit()
    {
        if (!CanClose)
        {
            return;
        }

        // Only the last sibling, which is drawn on top, may close, so a click or Escape closes
        // just the topmost window. The window must have a parent for this check.
        if (transform.GetSiblingIndex() != transform.parent.childCount - 1)
        {
            return;
        }

        Exit();
    }

    private void OnBeforeDestroy()
    {
        SavePositionToHistory();
        RuntimeInspectEditor.RemoveWindow(this);
        OnExit?.Invoke();
        GC.Collect();
    }

    public void OnDestroy()
    {
        SceneManager.sceneLoaded -= OnSceneLoaded;
        // Reached when the object is destroyed without Exit, for example through its parent's
        // destruction. OnApplicationQuit sets the flag first, so quitting skips the history save
        // and the unregistering.
        if (!safelyClosed)
        {
            safelyClosed = true;
            OnBeforeDestroy();
        }
    }

    private void OnApplicationQuit()
    {
        safelyClosed = true;
    }

    public void Exit()
    {
        if (drawLine)
        {
            drawLine = false;
            VectorLine.Destroy(ref _vectorLine);
        }

        SceneManager.sceneLoaded -= OnSceneLoaded;
        safelyClosed = true;
        // Destroy is deferred to the end of the frame, so OnBeforeDestroy below still runs on a
        // live object. safelyClosed is set first, which stops OnDestroy from repeating it.
        Destroy(gameObject);
        OnBeforeDestroy();
    }
}
