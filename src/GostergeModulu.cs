/*
 * Toolbar panel for map markers. On refresh it shows itself only while a scene is active, shows
 * the paste button only when copied markers exist, and refreshes the marker selection panel.
 * Select-all and paste clicks are passed to EditorHaritaModulu.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Altevel.MetropolisConnect;

public class GostergeModulu : SingletonBase<GostergeModulu>
{
    public const string AccessKey = "YOUR_KEY_HERE";

    public Button yapistir_button;

    public override void onRefresh()
    {
        if (SceneListView.ActiveScene != null)
        {
            if (Static.CopiedMapMarkers.Count > 0)
            {
                yapistir_button.gameObject.SetActive(true);
            }
            else
            {
                yapistir_button.gameObject.SetActive(false);
            }

            GostergeSecimModulu.Refresh();

            gameObject.SetActive(true);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    public void tiklandi_tumunu_sec()
    {
        EditorHaritaModulu.Instance.tumunu_sec();
    }

    public void tiklandi_gostergeleri_yapistir()
    {
        // Pasting is skipped unless the active scene allows editing.
        if (!SceneListView.ActiveScene.TryToEdit) { return; }

        EditorHaritaModulu.Instance.yapistir();
    }
}
