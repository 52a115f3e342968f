/*
 * Writes the app version to a text field once, using the test-server template when the init config
 * asks for it, then removes this component.
 */
using UnityEngine;
using TMPro;

public class VersionView : MonoBehaviour
{
    public TMP_Text View;
    private void Start()
    {
        if (Tools.GetInitConfig().UseTestServer)
        {
            View.text = string.Format(STR.TestDataServer, Application.version);
        }
        else
            View.text = "Metropolis Connect v" + Application.version;

        Destroy(this);
    }
}
