/*
 * Moves one float shader property on every material of the attached LineRenderer toward 0
 * (Decrease) or toward 1 (any other type) over time. OnEnable puts each material at the opposite
 * end and registers the component with MaterialDissolver.Instance, and OnDisable unregisters it.
 * OnUpdate advances the value by one frame's step and sets done once an end is reached.
 */
using UnityEngine;

[RequireComponent(typeof(LineRenderer))]
public class Dissolver : MonoBehaviour
{
    LineRenderer lineRenderer;
    [System.NonSerialized]
    public Material[] targetMaterials;
    [System.NonSerialized]
    public int MaterialNameID;

    public DissolveType Type;
    public string MaterialName;
    public float Speed = 0.5f;
    public bool done;

    void Awake()
    {

        // Unity runs Awake before OnEnable, so the property ID is ready when OnEnable writes the
        // starting values.
        MaterialNameID = Shader.PropertyToID(MaterialName);
    }
    private void OnDisable()
    {
        if (MaterialDissolver.Instance != null)
            MaterialDissolver.Instance.Remove(this);
    }
    private void OnEnable()
    {
        done = false;
        lineRenderer = GetComponent<LineRenderer>();
        // Renderer.materials returns per-renderer instances, so changing these values leaves the
        // shared material assets untouched.
        targetMaterials = lineRenderer.materials;
       
        foreach (var item in targetMaterials)
        {
            if (Type == DissolveType.Decrease)
                item.SetFloat(MaterialNameID, 1);
            else
                item.SetFloat(MaterialNameID, 0);
        }
        MaterialDissolver.Instance.Add(this);
    }
    public void OnUpdate()
    {
        float value;
        // Example: Speed 0.5 at 60 fps gives a step of about 0.0083, so the full 0 to 1 range
        // takes two seconds.
        float time = Time.deltaTime * Speed;
        for (int i = 0; i < targetMaterials.Length; i++)
        {
            Material mat = targetMaterials[i];

            value = mat.GetFloat(MaterialNameID);
           
            if (Type == DissolveType.Decrease)
            {
                value = Mathf.MoveTowards(value, 0, time);
                if (value <= 0)
                {
                    value = 0;
                    // done turns true as soon as any single material reaches its end value, and
                    // only OnEnable clears it again.
                    done = true;
                }
            }
            else
            {
                value = Mathf.MoveTowards(value, 1, time);
                if (value >= 1)
                {
                    value = 1;
                    done = true;
                }
            }
            mat.SetFloat(MaterialNameID, value);
        }
        
    }
}
