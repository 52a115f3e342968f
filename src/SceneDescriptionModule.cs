/*
 * Shows and edits the active scene's description. Refresh shows the description, or a
 * no-description string when it is empty, and hides the panel when no scene is active. Editing
 * opens a long-text prompt limited to 300, writes the result back and saves the scene.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Altevel.MetropolisConnect;

public class SceneDescriptionModule : SingletonBase<SceneDescriptionModule>
{
    public Text text_aciklama;

    public override void onRefresh()
    {
        if (SceneListView.ActiveScene != null)
        {
            if (!string.IsNullOrEmpty(SceneListView.ActiveScene.Description))
            {
                text_aciklama.text = SceneListView.ActiveScene.Description;
            }
            else
            {
                text_aciklama.text = STR.NoDescriptions;
            }

            gameObject.SetActive(true);
        }
        else
        {
            text_aciklama.text = string.Empty;
            gameObject.SetActive(false);
        }
    }

    public void tiklandi_duzenle()
    {
        // Editing needs the active scene to allow edits.
        if (!SceneListView.ActiveScene.TryToEdit) { return; }

        Tools.LongTextPrompt(STR.EditDescription, SceneListView.ActiveScene.Description, metin_girildi, false, 300, false);
    }

    public void metin_girildi(string yeni_aciklama)
    {
        // The label is set directly rather than through onRefresh, so an empty entry shows as
        // empty until the next refresh swaps in the placeholder.
        SceneListView.ActiveScene.Description = yeni_aciklama;
        text_aciklama.text = yeni_aciklama;
        SceneListView.ActiveScene.Save();
    }
}
