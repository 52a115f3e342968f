using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Altevel.MetropolisConnect;

public class SceneNotesModule : SingletonBase<SceneNotesModule>
{
	public Text text_notlar;
    public Button ButtonShowInfo;
    public GameObject NotesContent;

    public override void onRefresh()
    {
        if (SceneListView.ActiveScene != null)
        {
            if (!string.IsNullOrEmpty(SceneListView.ActiveScene.Notes))
            {
                text_notlar.text = SceneListView.ActiveScene.Notes;
                ButtonShowInfo.gameObject.SetActive(true);
                SingletonBase<PresenterUIController>.Instance.CloseNavigation();
            }
            else
            {
                text_notlar.text = STR.NoNotes;
                ButtonShowInfo.gameObject.SetActive(false);
            }
        }
        else
        {
            text_notlar.text = string.Empty;
        }
        NotesContent.SetActive(false);
    }

    public void ButtonClickedShowInfo()
    {
        // Toggles only when the label text is non-empty.
        if (!text_notlar.text.IsNullOrEmpty())
        {
            NotesContent.SetActive(!NotesContent.activeSelf);
        }
    }

    public void tiklandi_duzenle()
    {
        if (!SceneListView.ActiveScene.TryToEdit) { return; }

        // Opens a long-text prompt limited to 1000, and only when the active scene allows edits.
        Tools.LongTextPrompt(STR.EditNotes, SceneListView.ActiveScene.Notes, metin_girildi, false, 1000, false);
    }

    public void metin_girildi(string yeni_notlar)
    {
        SceneListView.ActiveScene.Notes = yeni_notlar;
        // The label is set directly, then the scene is saved, as in the description module.
        text_notlar.text = yeni_notlar;
        SceneListView.ActiveScene.Save();
    }

    private void Update()
    {
        if(Input.GetKeyDown(KeyCode.I) && SceneListView.ActiveScene != null && !string.IsNullOrEmpty(SceneListView.ActiveScene.Notes))
        {
            NotesContent.SetActive(!NotesContent.activeSelf);
        }
    }
}
