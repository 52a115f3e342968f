/*
 * On Awake, loads scene 0 unless Tools reports that initialization is already done.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class StartFromFirstScene : MonoBehaviour
{
    void Awake()
    {
        if (!Tools.IsInitialized)
        {
            SceneManager.LoadScene(0);
        }
    }
}
