/*
 * One row of location search results, holding the found Feature and the LocationSearcher that
 * created it. Any left mouse press, anywhere on screen, makes the row ask its searcher to hide the
 * whole list 0.1 seconds later, which hides every row at once.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class LocationSearchResultView : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public TMP_Text Title;
    public TMP_Text SceneIsNotSelectedHelperText;
    public Button Button;
    public Button AddKml;

    [System.NonSerialized]
    public Feature Feature;
    [System.NonSerialized]
    public LocationSearcher Searcher;

    public void OnPointerEnter(PointerEventData eventData)
    {
    }

    public void OnPointerExit(PointerEventData eventData)
    {
    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            StartCoroutine(SendCloseInNextFrame());
        }
    }

    IEnumerator SendCloseInNextFrame()
    {
        yield return new WaitForSeconds(0.1f);
        Searcher.HideList();
    }
}
