/*
 * Shows one media item at a time and animates between items. MediaList holds the items and a
 * cursor; moving the cursor raises OnIndexChanged, and MediaManager handles it by disposing and
 * animating out the shown element, then instantiating the prefab registered for the new item's
 * media type and animating it in. Opening moves the cursor onto the first item when none is
 * selected. Disposing the list closes the view, leaves overlay mode and destroys the shown
 * element. Overlay mode moves the shown element into a full-stretch overlay canvas, keeping its
 * previous rect layout so it can be restored.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Links a media type to the prefab that MediaManager instantiates for items of that type.
/// </summary>
[Serializable]
public class MediaKeyPair
{
    public MediaType Type;
    public MediaElement Prefab;
}

/// <summary>
/// Cursor over media items; Index -1 means nothing is selected, and reading Current then would
/// index out of range.
/// </summary>
public class MediaList
{
    private int index = -1;
    private List<MediaBoxData> _medias = new List<MediaBoxData>();
    /// <summary>
    /// Navigation and Current use this list; Init fills it with the same items as _medias.
    /// </summary>
    private List<MediaBoxData> filteredMedias = new List<MediaBoxData>();

    /// <summary>
    /// When set, the next index change plays the reverse animation; the manager's handler clears it
    /// after that one use.
    /// </summary>
    public bool Back;

    public int Index
    {
        get => index;
        // Raises OnIndexChanged only on a real change and reports an old index of -1 as 0, so
        // moving from -1 to 0 reports (0, 0), which the handler treats as forward.
        set
        {
            int oldIndex = index;
            if (index != value)
            {
                index = value;
                if (OnIndexChanged != null)
                    OnIndexChanged(oldIndex == -1 ? 0 : oldIndex, index);
            }
        }
    }

    public event Action<int, int> OnIndexChanged;
    public event Action OnAfterDispose;
    public event Action OnInitialized;
    public MediaBoxData Current => filteredMedias[Index];
    public int MediaCount => filteredMedias.Count;

    /// <summary>
    /// Returns false without touching Index at the last item or on an empty list: with Index -1 and
    /// no items, 0 &gt; -1 stops it.
    /// </summary>
    public bool MoveNext()
    {
        int newIndex = Index + 1;

        if (newIndex > filteredMedias.Count - 1)
            return false;

        Index = newIndex;

        return true;
    }

    public bool MovePrevious()
    {
        int newIndex = Index - 1;

        if (newIndex < 0)
            return false;

        Index = newIndex;

        return true;
    }

    /// <summary>
    /// Writes the field, not the property, so no OnIndexChanged fires and no element is created or
    /// removed.
    /// </summary>
    public void Reset()
    {
        index = -1;
    }

    /// <summary>
    /// Resets the cursor before clearing so Current is not used on an empty list, then raises
    /// OnAfterDispose, which closes the view and destroys the shown element.
    /// </summary>
    public void Dispose()
    {
        Reset();

        _medias.Clear();
        filteredMedias.Clear();

        OnAfterDispose?.Invoke();
    }

    /// <summary>
    /// Replaces the contents of both lists but leaves Index as it was, then raises OnInitialized.
    /// </summary>
    public void Initalize(List<MediaBoxData> mediaBoxData)
    {
        Init(mediaBoxData);

        OnInitialized?.Invoke();
    }

    private void Init(List<MediaBoxData> mediaBoxDatas)
    {
        _medias.Clear();
        filteredMedias.Clear();

        _medias.AddRange(mediaBoxDatas);
        filteredMedias.AddRange(mediaBoxDatas);
    }
}

/// <summary>
/// Set of media types taken from the params array; ContainsFilter does a linear LINQ Contains over
/// it.
/// </summary>
public struct MediaFilter
{
    private readonly MediaType[] types;

    public MediaFilter(params MediaType[] filters)
    {
        types = filters;
    }

    public bool ContainsFilter(MediaType type)
    {
        return types.Contains(type);
    }
}

public class MediaManager : MonoBehaviour
{
    /// <summary>
    /// Inspector table from media type to prefab, searched in order by FindPairFor.
    /// </summary>
    [SerializeField]
    private List<MediaKeyPair> MediaTypes = new List<MediaKeyPair>();
    public MediaList MediaList = new MediaList();
    [SerializeField]
    private Transform MediaContent;
    [SerializeField]
    private Transform OverlayContent;
    [SerializeField]
    private GameObject OverlayCanvas;
    [SerializeField]
    private GameObject FullScreenPanel;
    public bool Ready;
    [SerializeField]
    private Image _Fader;

    private bool _overlayMode;
    private MediaElement _currentMediaElement;

    /// <summary>
    /// Rect layout of the shown element just before it entered overlay mode, written on entering
    /// and read back on leaving.
    /// </summary>
    private RectPack _currentMediaRectValues;

    /// <summary>
    /// Acts only on a real change. With no shown element only the flag flips and the overlay canvas
    /// is not toggled. Entering saves the layout before reparenting and stretching; leaving
    /// reparents first and then restores the saved layout.
    /// </summary>
    public bool OverlayMode
    {
        get { return _overlayMode; }
        set
        {
            if(_overlayMode != value)
            {
                _overlayMode = value;
                if (_currentMediaElement != null)
                {
                    if (_overlayMode)
                    {
                        OverlayCanvas.SetActive(true);

                        SaveOverlayRectValues(_currentMediaElement);

                        _currentMediaElement.transform.SetParent(OverlayContent);
                        SetOverlayRectValues(_currentMediaElement);
                    }
                    else
                    {
                        _currentMediaElement.transform.SetParent(MediaContent);
                        LoadOverlayRectValues(_currentMediaElement);

                        OverlayCanvas.SetActive(false);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Stretches the element over its whole parent: anchors at both corners, centred pivot, zero
    /// offsets on all four sides and unit scale.
    /// </summary>
    public void SetOverlayRectValues(MediaElement element)
    {
        var rect = element.GetComponent<RectTransform>();

        rect.anchorMin = new Vector2(0f, 0f);
        rect.anchorMax = new Vector2(1f, 1f);
        rect.pivot = new Vector2(0.5f, 0.5f);
        rect.transform.localPosition = Vector2.zero;
        rect.transform.position = Vector2.zero;
        rect.transform.localScale = Vector3.one;
        rect.SetLeft(0);
        rect.SetRight(0);
        rect.SetTop(0);
        rect.SetBottom(0);
        rect.transform.localPosition = Vector2.zero;
    }

    /// <summary>
    /// Also resets the scale to one, so the overlay starts from unit scale.
    /// </summary>
    private void SaveOverlayRectValues(MediaElement element)
    {
        var rect = element.GetComponent<RectTransform>();

        _currentMediaRectValues.anchorMin = rect.anchorMin;
        _currentMediaRectValues.anchorMax = rect.anchorMax;
        _currentMediaRectValues.pivot = rect.pivot;
        _currentMediaRectValues.offsetMax = rect.offsetMax;
        _currentMediaRectValues.offsetMin = rect.offsetMin;
        _currentMediaRectValues.anchoredPosition = rect.anchoredPosition;
        _currentMediaRectValues.sizeDelta = rect.sizeDelta;

        rect.transform.localScale = Vector3.one;
    }

    private void LoadOverlayRectValues(MediaElement element)
    {
        var rect = element.GetComponent<RectTransform>();

        rect.anchorMin = _currentMediaRectValues.anchorMin;
        rect.anchorMax = _currentMediaRectValues.anchorMax;
        rect.pivot = _currentMediaRectValues.pivot;
        rect.offsetMax = _currentMediaRectValues.offsetMax;
        rect.offsetMin = _currentMediaRectValues.offsetMin;
        rect.anchoredPosition = _currentMediaRectValues.anchoredPosition;
        rect.sizeDelta = _currentMediaRectValues.sizeDelta;

        rect.transform.localScale = Vector3.one;
    }

    /// <summary>
    /// Subscribing in Start means index changes before Start create no element.
    /// </summary>
    private void Start()
    {
        MediaList.OnIndexChanged += OnMediaIndexChanged_EventHandler;
        MediaList.OnAfterDispose += OnAfterDispose_EventHandler;
    }

    private void OnDestroy()
    {
        MediaList.OnIndexChanged -= OnMediaIndexChanged_EventHandler;
        MediaList.OnAfterDispose -= OnAfterDispose_EventHandler;
    }

    private void Update()
    {
        // The full-screen key toggles overlay mode just as an element's overlay button does.
        if (KeyboardSettings.GetKeyDown(Keys.MediaFullScreen))
        {
            ToggleOverlayMode();
        }
    }

    /// <summary>
    /// Forward when the index did not decrease, unless Back forces reverse; e.g. 2→3 is forward and
    /// 3→2 is reverse. The outgoing element gets the new item's animation added as a second
    /// animation component, which makes it count as destroying and move off-screen.
    /// </summary>
    private void OnMediaIndexChanged_EventHandler(int oldIndex, int newIndex)
    {
        bool moveNextAnimation = newIndex - oldIndex >= 0;
        if (MediaList.Back)
        {
            moveNextAnimation = false;
            MediaList.Back = false;
        }
        if (_currentMediaElement != null)
        {
            _currentMediaElement.Dispose();
            if (moveNextAnimation)
                MediaViewAnimation.Instance.PlayAnimationOn(MediaList.Current.Properties.AnimationType, _currentMediaElement.gameObject);
            else
                MediaViewAnimation.Instance.PlayAnimationOn(MediaList.Current.Properties.AnimationType, _currentMediaElement.gameObject, true);
        }

        // CreateMedia replaces _currentMediaElement, so the outgoing object is left to its exit
        // animation.
        GameObject newMedia = CreateMedia(MediaList.Current).gameObject;
        if (moveNextAnimation)
            MediaViewAnimation.Instance.PlayAnimationOn(MediaList.Current.Properties.AnimationType, newMedia);
        else
            MediaViewAnimation.Instance.PlayAnimationOn(MediaList.Current.Properties.AnimationType, newMedia, true);
    }


    /// <summary>
    /// Shows or hides the media content and raises OnOpen or OnClose, only when the value actually
    /// changes.
    /// </summary>
    public bool Open
    {
        get { return open; }
        set
        {
            if (open == value)
                return;

            open = value;
            MediaContent.gameObject.SetActive(open);

            if (open)
            {
                // Relies on MoveNext reaching index 0. With an empty list MoveNext never changes
                // Index, so it stays at -1.
                if (MediaList.Index < 0)
                    MediaList.MoveNext();

                OnOpen?.Invoke();
            }
            else
            {
                OnClose?.Invoke();
            }
        }
    }

    public event Action OnOpen;
    public event Action OnClose;

    private bool open;

    /// <summary>
    /// Requests the item's audio, then instantiates the prefab for its type under the overlay or
    /// normal content, and sets the fader from the first media entry, so MediaDatas needs at least
    /// one entry. If no prefab matches, nothing is created and the previous element is returned.
    /// </summary>
    private MediaElement CreateMedia(MediaBoxData data)
    {
        AudioPlayer.Instance.RequestPlayback(data.Properties.AudioXFile);

        MediaKeyPair pair = FindPairFor(data);

        if(pair != null)
        {
            // Passing true keeps the prefab's world position while parenting; overlay mode then
            // stretches it over the overlay.
            _currentMediaElement = Instantiate(pair.Prefab, OverlayMode ? OverlayContent : MediaContent, true);
            if (_overlayMode)
                SetOverlayRectValues(_currentMediaElement);
            SetBackgroundValue(pair.Type, data.MediaDatas[0].BackgroundValue);
            _currentMediaElement.SetContext(data);
            _currentMediaElement.gameObject.SetActive(true);

            if (_currentMediaElement.OverlayButton != null)
                _currentMediaElement.OverlayButton.onClick.AddListener(ToggleOverlayMode);
        }

        return _currentMediaElement;
    }

    /// <summary>
    /// Picture, compare picture, chart and text use the item's own value; video, table and web page
    /// always use 153; any other type leaves the fader as it is.
    /// </summary>
    private void SetBackgroundValue(MediaType type, int value)
    {
        switch (type)
        {
            case MediaType.Picture:
            case MediaType.ComparePicture:
            case MediaType.Chart:
            case MediaType.Text:
                SetBackgroundAlphaValue(value);
                break;
            case MediaType.Video:
            case MediaType.Table:
            case MediaType.WebPage:
                SetBackgroundAlphaValue(153);
                break;
        }
    }

    /// <summary>
    /// Values of 0 or less or 255 or more fall back to 153; the fader tweens to black at alpha
    /// value/255 over 0.5 s, e.g. 153 gives 0.6.
    /// </summary>
    private void SetBackgroundAlphaValue(int value)
    {
        if(value <= 0 || value >= 255)
        {
            value = 153;
        }

        float valueF = (float)(value / 255.0);
        _Fader.DOColor(new Color(0, 0, 0, valueF), 0.5f);
    }
        
    /// <summary>
    /// Entering overlay hides the full-screen panel; leaving overlay does not show it again.
    /// </summary>
    private void ToggleOverlayMode()
    {
        OverlayMode = !OverlayMode;
        if(OverlayMode)
        {
            HideBackground();
        }
    }

    private void HideBackground()
    {
        FullScreenPanel.SetActive(false);
    }

    /// <summary>
    /// Returns the first entry whose type matches the item's, or null when none does.
    /// </summary>
    private MediaKeyPair FindPairFor(MediaBoxData data)
    {
        for(int i = 0; i < MediaTypes.Count; i++)
        {
            if (MediaTypes[i].Type == data.MediaType)
                return MediaTypes[i];
        }
        return null;
    }

    /// <summary>
    /// Leaves overlay mode before destroying so the element is back under the normal content, then
    /// fades the fader to alpha 1/255, which is within range and so not replaced by 153.
    /// </summary>
    private void OnAfterDispose_EventHandler()
    {
        Open = false;
        OverlayMode = false;
        if (_currentMediaElement != null)
        {
            Destroy(_currentMediaElement.gameObject);
            SetBackgroundAlphaValue(1);
        }
    }
}
