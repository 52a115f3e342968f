/*
 * Shows the active scene's name, or an untitled label when the name is empty, and hides itself
 * when no scene is active. Rename clicks go to the active scene's box, cast to EditorSceneBox.
 */
using UnityEngine;
using UnityEngine.UI;
using Altevel.MetropolisConnect;

public class SceneNameModule : SingletonBase<SceneNameModule>
{
	public Text text_ad;

    public override void onRefresh()
    {
        if(SceneListView.ActiveScene != null)
        {
            if (!string.IsNullOrEmpty(SceneListView.ActiveScene.Name))
            {
                text_ad.text = SceneListView.ActiveScene.Name;
            }
            else
            {
                text_ad.text = STR.UntitledScene;
            }

            gameObject.SetActive(true);
        }
        else
        {
            text_ad.text = string.Empty;
            gameObject.SetActive(false);
        }
    }

    public void tiklandi_duzenle()
    {
        (SceneListView.ActiveScene.SceneBox as EditorSceneBox).OnClicked_RenameScene();
    }
}
