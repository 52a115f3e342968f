/*
 * Plays a media file's video with play/pause icons, a seek slider, a time label and a control bar
 * that fades once the mouse rests. SetContext shows the caption, fetches a thumbnail and downloads
 * the video. It then points the player at the downloaded path, either playing at once or preparing
 * paused. Update handles the play/pause key and mouse idling, and FixedUpdate keeps the slider and
 * time in step while playing. The player's start and end events set the aspect ratio and show the
 * replay icon.
 */
using System.Collections;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.Video;
using UnityEngine.UI;

public class VideoView : MediaElement, IVideoPlayer
{
    public TextMeshProUGUI Title;
    public VideoPlayer Player;
    public RawImage Thumbnail;
    public Image PlayIcon;
    public Image PauseIcon;
    public Image RePlayIcon;
    /// <summary>
    /// True once the mouse has rested and an idle check has started; any movement clears it and
    /// restores the controls.
    /// </summary>
    bool mouseStayinglocked = false;
    public float Speed;
    public RawImage TargetRawImage;
    public Slider Slider;
    public TextMeshProUGUI TimeText;
    public GameObject TitleContainer;
    public RectTransform VideoPlayerRectTransform;
    public CanvasGroup TimeSliderCanvasGroup;
    /// <summary>
    /// Last seek time in seconds picked on the slider; -1 until the first seek.
    /// </summary>
    float userValue = -1f;
    /// <summary>
    /// Keeps a single idle-check coroutine running at a time.
    /// </summary>
    bool locked;
    public bool PlayWhenReady;
    AudioSource audioSource;
    void Update()
    {
        if (KeyboardSettings.GetKeyDown(Keys.VideoPlayPause))
        {
            PlayPause();
        }
        // Any nonzero mouse axis counts as movement and shows the time slider at full opacity.
        if (Input.GetAxis("Mouse X") < 0 || Input.GetAxis("Mouse Y") < 0 || Input.GetAxis("Mouse X") > 0 || Input.GetAxis("Mouse Y") > 0)
        {
            mouseStayinglocked = false;
            TimeSliderCanvasGroup.alpha = 1;
        }

        // On a still frame with no check pending, a check starts.
        if (Input.GetAxis("Mouse X") == 0 && Input.GetAxis("Mouse Y") == 0 && !locked && !mouseStayinglocked)
        {
            mouseStayinglocked = true;
            locked = true;
            StartCoroutine(CheckMouseMovements());
        }
    }

    IEnumerator CheckMouseMovements()
    {
        yield return new WaitForSeconds(3);
        locked = false;
        // Fades the controls only if no movement cleared the flag during the 3-second wait.
        if (mouseStayinglocked)
        {
            TimeSliderCanvasGroup.DOFade(0.0f,0.3f);
        }
    }

    public override void SetContext(MediaBoxData mediaBoxData)
    {
        var data = mediaBoxData.MediaDatas[0];

        if (!string.IsNullOrEmpty(data.Description))
        {
            Title.text = data.Description.ToUpperLocal();
        }
        else
        {
            TitleContainer.gameObject.SetActive(false);
            VideoPlayerRectTransform.SetBottom(10);
        }


        // Releases the render texture's contents before the new video is set up.
        Player.targetTexture.Release();

        data.GetPreview<Texture2D>((hasPreview, previewTexture) =>
        {
            if (hasPreview)
                Thumbnail.texture = previewTexture;
        });


        data.DownloadData((isSucceed) =>
        {
            // Player is checked because the download can finish after this object is destroyed.
            if (Player != null)
            {
                if (isSucceed)
                {
                    Player.url = data.ReadDataPath;
                    Slider.onValueChanged.AddListener(OnSliderChanged);
                    Slider.SetValueWithoutNotify(0f);
                    
                    if (PlayWhenReady)
                    {
                        PlayPause();
                    }
                    else
                    {
                        // Without autoplay, an unprepared player is prepared and held paused, so
                        // the first PlayPause starts it.
                        if (!Player.isPrepared)
                        {
                            Player.Prepare();
                            Player.Pause();
                        }
                    }
                   
                }
                else
                {
                    Debug.LogError("Video Error");
                }
            }
        });

        Player.loopPointReached += VideoEnded;
        Player.started += VideoStarted;
        TimeText.enabled = false;
    }

    private void OnSliderChanged(float arg0)
    {
        // Resets the thumb to the current playback fraction; the new position appears on later
        // FixedUpdate frames.
        float value = (float)Player.frame / (float)Player.frameCount;

        // A 120-second clip with the slider at 0.25 seeks to 30 seconds.
        userValue = (float)Player.length * arg0;
        Player.time = userValue;
        Slider.SetValueWithoutNotify(value);
    }

    private void Start()
    {
        // Routes video audio through the AudioSource on the object tagged GlobalCanvas, using
        // track 0.
        audioSource = GameObject.FindWithTag("GlobalCanvas").GetComponent<AudioSource>();
        Player.audioOutputMode = VideoAudioOutputMode.AudioSource;
        Player.SetTargetAudioSource((ushort)0, audioSource);
    }

    private void VideoStarted(VideoPlayer source)
    {                
        // Each playback start sets that shared source to 30% volume.
        audioSource.volume = .3f;    
        RePlayIcon.enabled = false;
        AspectRatioFitter aspectRatioFitter = TargetRawImage.GetComponent<AspectRatioFitter>();
        aspectRatioFitter.aspectMode = AspectRatioFitter.AspectMode.FitInParent;
        // A 1280x720 video gives about 1.78, fitted inside its parent.
        aspectRatioFitter.aspectRatio = (float)source.width / source.height;
    }

    private void VideoEnded(VideoPlayer source)
    {
        RePlayIcon.transform.localScale = Vector3.zero;
        RePlayIcon.color = new Color(RePlayIcon.color.r, RePlayIcon.color.g, RePlayIcon.color.b, 1);
        
        RePlayIcon.transform.DOScale(Vector3.one, 0.5f);
        RePlayIcon.enabled = true;
    }

    void FixedUpdate()
    {
        if (!Player.isPaused)
        {
            SetTimeText();

            // Frame progress drives the slider: frame 150 of 600 gives 0.25.
            float value = (float)Player.frame / (float)Player.frameCount;
            Slider.SetValueWithoutNotify(value);
        }
    }

    /// <summary>
    /// Toggles playback and flashes the matching icon, scaling it up from zero over 0.5 s and
    /// fading it over 1 s. On play the thumbnail also fades out.
    /// </summary>
    public void PlayPause()
    {
        // An unprepared player is prepared and paused first, so the branch below finds it paused
        // and starts it.
        if (!Player.isPrepared)
        {
            Player.Prepare();
            Player.Pause();
        }

        if (Player.isPaused)
        {
            Play();
            TimeText.enabled = true;
            PlayIcon.transform.localScale = Vector3.zero;
            PlayIcon.color = new Color(PlayIcon.color.r, PlayIcon.color.g, PlayIcon.color.b, 1);

            PlayIcon.transform.DOScale(Vector3.one, 0.5f);
            PlayIcon.enabled = true;
            PlayIcon.DOColor(new Color(PlayIcon.color.r, PlayIcon.color.g, PlayIcon.color.b, 0), 1);
            Thumbnail.DOColor(new Color(Thumbnail.color.r, Thumbnail.color.g, Thumbnail.color.b, 0), 1);
        }
        else
        {
            PauseIcon.transform.localScale = Vector3.zero;
            PauseIcon.color = new Color(PauseIcon.color.r, PauseIcon.color.g, PauseIcon.color.b, 1);

            PauseIcon.transform.DOScale(Vector3.one, 0.5f);
            PauseIcon.enabled = true;
            PauseIcon.DOColor(new Color(PauseIcon.color.r, PauseIcon.color.g, PauseIcon.color.b, 0), 1);

            PlayIcon.enabled = false;
            Pause();
        }
    }

    public void Pause()
    {
        Player.Pause();
    }

    public void Play()
    {
        Player.Play();
    }

    public void Skip()
    {
        float deltatime = Time.deltaTime;
        // Repeated calls once per frame advance the video at Speed seconds per second; Speed 10 at
        // 60 fps moves about 0.17 s per call.
        Player.time += deltatime * Speed;
        SetTimeText();

    }

    private void SetTimeText()
    {
        // 125.7 s truncates to 125, giving 02:05.
        string min = Mathf.Floor((int)Player.time / 60).ToString("00");
        string sec = ((int)Player.time % 60).ToString("00");

        TimeText.text = min + ":" + sec;
    }

    public void SkipBack()
    {
        float deltatime = Time.deltaTime;
        // Mirrors Skip, moving backward at the same rate.
        Player.time -= deltatime * Speed;
        SetTimeText();
    }

    public void Restart()
    {
        // Seeks to the start and plays, whatever the current state.
        Player.time = 0;
        Player.Play();
    }

    public void Stop()
    {
        Player.Stop();
    }

    public override void Dispose()
    {
        // Only stops the player; event handlers and the slider listener stay attached.
        Player.Stop();
    }
}
