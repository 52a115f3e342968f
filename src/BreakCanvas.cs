/*
 * Shows an overlay that loads the active presentation's logo and destroys itself on the first key
 * press; Start launches the coroutine that arms input, and Update polls for keys once it is armed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BreakCanvas : MonoBehaviour
{
    private bool activeForInput;

    [SerializeField] private RawImage rawImage;
    private Image Background;
    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(BreakCorroutine());
    }

    private IEnumerator BreakCorroutine()
    {
        // Key presses in the first 0.1 seconds are ignored, because activeForInput stays false
        // until this wait ends.
        yield return new WaitForSeconds(0.1f);
        activeForInput = true;
        Static.ActivePresent.Logo.AsyncLoadAt(rawImage, true, (b, m) =>
        {
            if (b)
            {
                // The logo is dimmed only when loading reports success; otherwise the image color
                // is left as it was.
                rawImage.color = rawImage.color.Alpha(0.8f);
            }
        });
        
    }
    // Update is called once per frame
    void Update()
    {
        if (!activeForInput)
        {
            return;
        }
        if (Input.anyKeyDown)
        {
            Destroy(gameObject);
        }
    }
}
