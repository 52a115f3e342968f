/*
 * Shows a web page through a browser view. OpenWebPage and SetContext both activate the container
 * and load the file's data string as the URL. SetContext loads only after GetData reports data,
 * ending the progress indicator either way. Close destroys the web view object, hides the element
 * and clears the current file.
 */
using UnityEngine;
using UnityEngine.UI;
using SimpleWebBrowser;

public class WebPageView : MediaElement
{
    public Text Title;

    public GameObject webElement;
    public GameObject webContainer;

    public SampleWebView sampleWebView;
    public WebBrowser2D webBrowser2D;
    internal XFile currentMediaData;
    private EditorMediaPreviewBox currentPreviewBox;

    public void OpenWebPage(XFile mediaBoxData, bool interactable, EditorMediaPreviewBox currentPreviewBox)
    {
        webElement.gameObject.SetActive(true);
        platformOption();
        currentMediaData = mediaBoxData;
        this.currentPreviewBox = currentPreviewBox;
        WebPageLoad(currentMediaData.DataString);
    }

    void platformOption()
    {
        webContainer.gameObject.SetActive(true);
    }

    public void Close()
    {
        Destroy(sampleWebView.webViewObject);

        webElement.gameObject.SetActive(false);
        currentMediaData = null;
    }

    public void WebPageLoad(string url)
    {
        Title.text = url;
        sampleWebView.Url = url;
        
        // Sizes the page to 80% of the screen, so 1920x1080 gives 1536x864.
        webElement.GetComponent<RectTransform>().sizeDelta = new Vector2(Screen.width - Screen.width / 5, Screen.height - Screen.height / 5);
        sampleWebView.Load(webElement);
    }

    public override void SetContext(MediaBoxData mediaBoxData)
    {
        mediaBoxData.MediaDatas[0].GetData<string>((hasData, dataString) =>
        {
            if (hasData)
            {
                platformOption();
                // Loads DataString from the file instead of using the callback's dataString
                // argument.
                WebPageLoad(mediaBoxData.MediaDatas[0].DataString);
                XProgress.End();
            }
            else
            {
                Debug.Log("Url Not Found!! ");
                XProgress.End();
            }
        },false);
    }
}
