// Stand-in for the web-view sample script (SampleWebView) that WebPageView drives: it keeps the URL it is given,
// and Load opens the page in a web-view object made under the given container (one object, reused); no page is
// fetched or drawn.
using UnityEngine;

public class SampleWebView : MonoBehaviour
{
    public string Url;
    public GameObject webViewObject;

    public void Load(GameObject container)
    {
        if (webViewObject == null)
        {
            webViewObject = new GameObject("WebViewObject");
        }
        webViewObject.transform.SetParent(container.transform, false);
    }
}
