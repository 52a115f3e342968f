/*
 * Cycles the colour and emission of chosen materials on a mesh along gradients and brightness
 * curves, using a timer that runs from 0 to 1 and then restarts.
 */
using UnityEngine;

public class RenkAnimasyonu : MonoBehaviour
{
    const string EMISSION_COLOR_KEY = "_EmissionColor";

    public MeshRenderer model;
    public int[] materyalIndexleri;
    public Gradient[] renkler;
    public AnimationCurve[] parlakliklar;

    [Range(0, 4)]
    public float animasyonHizi;
    private float timer = 0f;

    void Update()
    {
        // The three arrays are parallel: entry i of renkler and of parlakliklar drives the
        // material at materyalIndexleri[i], so both need at least as many entries.
        for (int i = 0; i < materyalIndexleri.Length; i++)
        {
            model.materials[materyalIndexleri[i]].SetColor(EMISSION_COLOR_KEY, renkler[i].Evaluate(timer) * parlakliklar[i].Evaluate(timer));
            model.materials[materyalIndexleri[i]].color = renkler[i].Evaluate(timer);
        }
        // At speed 2 a cycle lasts about half a second, and speed 0 freezes it.
        timer += Time.deltaTime * animasyonHizi;
        if (timer > 1)
        {
            timer = 0;
        }
    }
}
