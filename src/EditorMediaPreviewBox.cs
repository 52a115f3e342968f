/*
 * A preview tile for one media item in the editor. Init binds the tile to a file, preferring the
 * matching entry in the upload list, and loads its preview image. It then picks an icon and hint
 * for the media type, shows a shortened description and starts the upload animator once progress
 * overlays are gone. OnPreviewClicked opens a viewer or editor chosen by media type, downloading
 * video and table data first when no local copy is ready. Description edits go from a prompt into
 * OnEditDescriptionAccepted, which saves the file and the active scene, then refreshes the label
 * and the button colours.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class EditorMediaPreviewBox : MonoBehaviour
{
    public MediaType MediaType;
    public XFile XFile;

    public RawImage RawImage;
    public UploadAnimator UploadAnimator;

    public Color aciklamaBosNormal, aciklamaBosPressed;
    public Color aciklamaDoluNormal, aciklamaDoluPressed;
    public Button aciklamaButonu;

    public List<GameObject> overlays;

    public Image PreviewImageIcon;
    public Button PreviewButton;
    public YardimMesaji PreviewMessage;

    public TextMeshProUGUI Description;

    private bool isNew;
    /// <summary>
    /// Longer descriptions are cut to this many characters plus "..."; with 30, a 40-character
    /// description shows its first 30 characters followed by "...".
    /// </summary>
    public int MaxDescriptionLength = 30;

    public void Init(XFile xFile, MediaType mediaType)
    {
        MediaType = mediaType;
        // When the upload list already holds an entry for this file, the XFile field is set to
        // that entry, so the animator and preview attach to the instance being uploaded; otherwise
        // the passed file is used.
        if (!xFile.GetXFileFromUploadList(out XFile))
        {
            XFile = xFile;
        }

        // The animator is attached to the file before any loading starts, so upload progress on
        // the file can drive this tile's animation.
        XFile.UploadAnimator = UploadAnimator;

        XFile.AsyncLoadPreviewAt(RawImage, mediaType);

        // This check stands apart from the if/else chain below, and none of that chain's branches
        // match WebPage, so its search icon is not overridden; types matched by neither keep the
        // prefab's icon and hint.
        if (mediaType == MediaType.WebPage)
        {
            PreviewImageIcon.sprite = RuntimeAssets.Instance.Search;
            PreviewMessage.SetCustom(STR.Edit);
        }

        if (mediaType == MediaType.Text)
        {
            PreviewImageIcon.sprite = RuntimeAssets.Instance.SpecialPage;
            PreviewMessage.SetCustom(STR.Edit);
        }
        else if (mediaType == MediaType.Chart)
        {
            PreviewImageIcon.sprite = RuntimeAssets.Instance.ChartIcon;
            PreviewMessage.SetCustom(STR.Edit);
        }
        else if (mediaType == MediaType.Video)
        {
            // A video shows a play icon only when its data is already stored locally; otherwise it
            // offers a download, which OnPreviewClicked performs.
            if (XFile.IsLocalDataReady())
            {
                PreviewImageIcon.sprite = RuntimeAssets.Instance.PlayIcon;
                PreviewMessage.SetCustom(STR.Play);
            }
            else
            {
                PreviewImageIcon.sprite = RuntimeAssets.Instance.DownloadIcon;
                PreviewMessage.SetCustom(STR.Download);
            }
        }

        SetDescriptionText(XFile.Description);

        aciklamaIconuGuncelle();

        // Coroutines cannot start on an inactive GameObject, so an inactive tile initialises its
        // animator at once instead of waiting.
        if (gameObject.activeInHierarchy)
        {
            StartCoroutine(AfterXProgress());
        }
        else
        {
            UploadAnimator?.Init();
        }
    }
    
    private IEnumerator AfterXProgress()
    {
        // XProgress do not wait on preview image.
        yield return new WaitUntil(() => !XProgress.Instance.Root.activeSelf && (ProgressBar.instance == null || !ProgressBar.instance.gameObject.activeInHierarchy));
        // The tile may be destroyed during the wait; a destroyed Unity object tests false here, so
        // the animator is not touched.
        if (this)
        {
            UploadAnimator?.Init();
        }
    }

    private void aciklamaIconuGuncelle()
    {
        // Text items hide the description button altogether, because their note is edited through
        // OnEditDescriptionClicked's Text branch.
        if (MediaType == MediaType.Text)
        {
            aciklamaButonu.gameObject.SetActive(false);
            return;
        }

        if (aciklamaButonu != null)
        {
            // Empty and filled descriptions get different colour pairs; the "Pressed" colour is
            // applied to the button's highlighted state.
            if (XFile.Description.IsNullOrEmpty())
            {
                var tmpColorMode = aciklamaButonu.colors;
                tmpColorMode.normalColor = aciklamaBosNormal;
                tmpColorMode.highlightedColor = aciklamaBosPressed;
                aciklamaButonu.colors = tmpColorMode;
            }
            else
            {
                var tmpColorMode = aciklamaButonu.colors;
                tmpColorMode.normalColor = aciklamaDoluNormal;
                tmpColorMode.highlightedColor = aciklamaDoluPressed;
                aciklamaButonu.colors = tmpColorMode;
            }
        }
    }

    public void OnPreviewClicked()

    {
        if (MediaType == MediaType.Picture || MediaType == MediaType.ComparePicture)
        {
            // The sprite loads asynchronously; the picture panel opens only when loading reports
            // success.
            XFile.GetData<Sprite>((hasSprite, sprite) =>
                                      {
                                          if (hasSprite)
                                              EditorBaslikModulu.Instance.resimOnizlemePaneli.PictureShow(sprite, XFile.Description, XFile);
                                      });
        }
        else if (MediaType == MediaType.Chart)
        {
            MediaChartEditor.Instance.OpenChart(XFile, true, this);
        }

        // The WebPage and Text checks follow the picture/chart chain as separate ifs, but each
        // media type matches at most one branch, so only one action runs per click.
        if (MediaType == MediaType.WebPage)
            EditorGaleriModulu.OnWebPageEditor_Edit(XFile, previewBox: this);

        if (MediaType == MediaType.Text)
            EditorGaleriModulu.OnTextEditor_Edit(XFile);
        else if (MediaType == MediaType.Video)
        {
            if (XFile.IsLocalDataReady())
            {
                PresenterImageViewer.Instance.Play(XFile);
            }
            else
            {
                // The button is disabled and the icon hidden while downloading, so a second click
                // cannot start another download; both outcomes of the callback restore them.
                PreviewButton.interactable = false;
                PreviewImageIcon.gameObject.SetActive(false);
                XFile.DownloadData((isSucceed) =>
                                    {
                                        if (isSucceed)
                                        {
                                            PreviewImageIcon.gameObject.SetActive(true);
                                            PreviewButton.interactable = true;
                                            PreviewImageIcon.sprite = RuntimeAssets.Instance.PlayIcon;
                                            PreviewMessage.SetCustom(STR.Play);
                                        }
                                        else
                                        {
                                            PreviewImageIcon.gameObject.SetActive(true);
                                            PreviewButton.interactable = true;
                                            PreviewImageIcon.sprite = RuntimeAssets.Instance.ErrorIcon;
                                            PreviewMessage.SetCustom(STR.Error);
                                        }
                                    });
            }
        }
        else if (MediaType == MediaType.Table)
        {
            if (XFile.IsLocalDataReady())
            {
                // The table loads from DataPath_Id first and falls back to DataPath_CacheId; when
                // neither file exists only an error is logged.
                if (File.Exists(XFile.DataPath_Id))
                {
                    TableView.Instance.ShowTable(FileWizard.ExcelLoader(XFile.DataPath_Id));
                }
                else if (File.Exists(XFile.DataPath_CacheId))
                {
                    TableView.Instance.ShowTable(FileWizard.ExcelLoader(XFile.DataPath_CacheId));
                }
                else
                {
                    Debug.LogError("Table file not found!");
                }
            }
            else
            {
                PreviewButton.interactable = false;
                PreviewImageIcon.gameObject.SetActive(false);
                XFile.DownloadData((isSucceed) =>
                                    {
                                        if (isSucceed)
                                        {
                                            PreviewImageIcon.gameObject.SetActive(true);
                                            PreviewButton.interactable = true;
                                            // After a table download succeeds, the tile shows the
                                            // play icon with the Preview hint.
                                            PreviewImageIcon.sprite = RuntimeAssets.Instance.PlayIcon;
                                            PreviewMessage.SetCustom(STR.Preview);
                                        }
                                        else
                                        {
                                            PreviewImageIcon.gameObject.SetActive(true);
                                            PreviewButton.interactable = true;
                                            PreviewImageIcon.sprite = RuntimeAssets.Instance.ErrorIcon;
                                            PreviewMessage.SetCustom(STR.Error);
                                        }
                                    });
            }
        }
    }

    public void OnEditDescriptionClicked()

    {
        // Text notes and other descriptions are limited to 140 characters; for a web page the
        // prompt edits the URL held in the file's data, up to 2048 characters.
        if (MediaType == MediaType.Text)
        {
            Tools.LongTextPrompt(STR.AddNote, XFile.Description, OnEditDescriptionAccepted, false, 140);
        }
        else if (MediaType == MediaType.WebPage)
        {
            XFile.GetData<string>((hasData, dataString) =>
                                  {
                                      Tools.LongTextPrompt("URL Girin", dataString, OnEditDescriptionAccepted,
                                          karakterSiniri: 2048);
                                  });
        }
        else
        {
            Tools.LongTextPrompt(STR.AddDescription, XFile.Description, OnEditDescriptionAccepted, false, 140);
        }
    }

    public void OnEditDescriptionAccepted(string yeni_aciklama)

    {
        // Nothing is written unless the active scene allows editing.
        if (!SceneListView.ActiveScene.TryToEdit)
            return;
        
        // For a web page the entered text replaces the data string and the description stays
        // unchanged; the label below still shows the entered text.
        if (MediaType == MediaType.WebPage)
        {
            XFile.DataString = yeni_aciklama;
        }
        else
        {
            XFile.Description = yeni_aciklama;
        }

        // The file is saved before the scene, then the label and button colours are refreshed from
        // the new value.
        XFile.SaveData(true);

        SceneListView.ActiveScene.Save();

        SetDescriptionText(yeni_aciklama);
        aciklamaIconuGuncelle();
    }

    void SetDescriptionText(string mediaDataDescription)
    {
        // A null or empty description returns without touching the label, so any earlier text
        // stays visible.
        if (string.IsNullOrEmpty(mediaDataDescription))
            return;

        if (mediaDataDescription.Length > MaxDescriptionLength)
            mediaDataDescription = mediaDataDescription.Substring(0, MaxDescriptionLength) + "...";

        Description.text = mediaDataDescription;
    }

    public void ShowHideOverlays(bool val)
    {
        // Every overlay in the list is switched to the same state.
        overlays.ForEach(it => it.SetActive(val));
    }
}
