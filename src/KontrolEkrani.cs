/*
 * Spins the loading image 4 degrees clockwise per frame, so its speed depends on frame rate.
 */
using UnityEngine;
using UnityEngine.UI;

public class KontrolEkrani : MonoBehaviour
{
    public Image yuklemeResmi;

    void Update()
    {
        yuklemeResmi.transform.eulerAngles += new Vector3(0, 0, -4);
    }
}
