/*
 * Shows the toolbox object only while a scene is active and copies that state into the static IsOn
 * flag for other code to read. It rechecks on every scene-change event until the component is
 * destroyed.
 */
using Altevel.MetropolisConnect.Toolbox;

public class ToolboxBehaviourHelper : UnityEngine.MonoBehaviour
{
    [UnityEngine.SerializeField] private ToolBoxBehaviour toolBoxBehaviour;
    public static bool        IsOn;

    private void Start()
    {
        EventManager.OnSceneChanged += OnSceneChanged;
        // Runs once right away so the starting state is correct before any event fires.
        OnSceneChanged();
    }

    public void OnSceneChanged()
    {
        bool activeSceneExists = SceneListView.ActiveScene != null;
        toolBoxBehaviour.gameObject.SetActive(activeSceneExists);
        IsOn = activeSceneExists;
    }

    public ToolBoxBehaviour GetToolBehaviour() => toolBoxBehaviour;

    private void OnDestroy()
    {
        EventManager.OnSceneChanged -= OnSceneChanged;
    }
}
