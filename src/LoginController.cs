/*
 * On Start, loads the login scene in Single mode, replacing all currently loaded scenes.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoginController : MonoBehaviour
{
    public static bool AskForLogin = false;

    void Start()
    {
        SceneManager.LoadScene(STR.SceneLogin, LoadSceneMode.Single);
    }
}
