/*
 * Acts as a drag placeholder for moving a scene to a new position in the active group's scene
 * list. Hazirla removes the original scene box but keeps its SceneData. Each frame, Update
 * raycasts under the pointer and places the placeholder at the sibling index of the scene box it
 * finds. Confirming moves SceneData from its old parent group into GroupListView.ActiveGroup at
 * the placeholder's index, saves both groups and refreshes the views. Both confirming and
 * cancelling clear the list view's MoveMode.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class MoveSceneButton : MonoBehaviour
{
    private EditorSceneBox SceneBox;
    private SceneData SceneData;

    public GameObject gorunurluk;

    private GraphicRaycaster graphicRaycaster;
    private PointerEventData m_pointerEventData;
    private EventSystem eventSystem;
    private EditorSceneBox TargetedSceneBox;

    private EditorSceneListView sceneListView;

    public MoveSceneButton Hazirla(EditorSceneListView sceneListView, EditorSceneBox sceneBox)
    {
        this.sceneListView = sceneListView;
        SceneData = sceneBox.SceneData;
        SceneBox = sceneBox;
        // The original box is removed straight away; only its SceneData is carried forward to the
        // move.
        SceneBox.gameObject.DisableAndDestroy();

        eventSystem = FindObjectOfType<EventSystem>();
        graphicRaycaster = FindObjectOfType<GraphicRaycaster>();

        return this;
    }

    private void Update()
    {
        if (GetTargetSceneBox(out TargetedSceneBox))
        {
            // The placeholder becomes visible only once the pointer is over a scene box.
            yerlestirmeModu(true);
            transform.SetParent(TargetedSceneBox.transform.parent);
            transform.SetSiblingIndex(TargetedSceneBox.transform.GetSiblingIndex());
            TargetedSceneBox = null;
        }

        if (Input.GetKeyDown(KeyCode.Escape) || Input.GetMouseButtonDown(1))
        {
            tiklandi_iptal_et();
        }
    }

    public void yerlestirmeModu(bool deger)
    {
        if (deger)
        {
            gorunurluk.gameObject.SetActive(true);
        }
        else
        {
            gorunurluk.gameObject.SetActive(false);
            // When hidden, the placeholder is parked under the ObjectPool object, away from the
            // list.
            transform.SetParent(FindObjectOfType<ObjectPool>().transform);
        }
    }

    /// <summary>
    /// OnGroupChanged is raised only when the scene belongs to the active group, whose list lost
    /// the original box.
    /// </summary>
    public void tiklandi_iptal_et()
    {
        gameObject.DisableAndDestroy();

        if (SceneData.ParentGroup == GroupListView.ActiveGroup)
            EventManager.OnGroupChanged?.Invoke();

        sceneListView.MoveMode = false;
    }

    public void tiklandi_buraya_tasi()
    {
        Confirmed_MoveHere();
    }

    public void Confirmed_MoveHere()
    {
        // The scene is removed and the old group saved before it is inserted. When the old group
        // and the active group are the same, this amounts to a reorder inside one list.
        SceneData.ParentGroup.Scenes.Remove(SceneData);
        SceneData.ParentGroup.Save();
        SceneData.ParentGroup = GroupListView.ActiveGroup;

        // Uses the placeholder's sibling index as the list position. For example, a placeholder at
        // index 0 puts the scene first in ActiveGroup.Scenes.
        SceneData.ParentGroup.Scenes.Insert(transform.GetSiblingIndex(), SceneBox.SceneData);
        SceneData.ParentGroup.Save();

        gameObject.DisableAndDestroy();
        GroupListView.Instance.isSequenceReady = false;
        GroupListView.Instance.RefreshSequence();
        GroupListView.Instance.UpdateSceneIndexFor(SceneData);
        EventManager.OnGroupChanged?.Invoke();

        // The moved scene becomes the active scene once the lists are refreshed.
        SceneListView.ActiveScene = SceneData;

        sceneListView.MoveMode = false;
    }

    /// <summary>
    /// Works only while the pointer is over UI. The first raycast hit whose grandparent has an
    /// EditorSceneBox is returned. RaycastAll clears and refills the shared results list each time.
    /// </summary>
    private bool GetTargetSceneBox(out EditorSceneBox target)
    {
        if (eventSystem.IsPointerOverGameObject())
        {
            m_pointerEventData = new PointerEventData(eventSystem);
            m_pointerEventData.position = Input.mousePosition;
            eventSystem.RaycastAll(m_pointerEventData, results);
            EditorSceneBox box = null;

            foreach (var result in results)
            {
                if (result.gameObject.transform.parent != null)
                {
                    if (result.gameObject.transform.parent.parent != null)
                    {
                        box = result.gameObject.transform.parent.parent.GetComponent<EditorSceneBox>();
                    }
                }

                if (box != null)
                {
                    target = box;
                    return true;
                }
            }
        }
        target = null;
        return false;
    }
    List<RaycastResult> results = new List<RaycastResult>();
}
