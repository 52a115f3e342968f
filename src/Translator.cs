/*
 * On Start, when the init config is not Turkish, writes english into this object's UI Text, or
 * into its TextWrapper if it has no Text.
 */
using UnityEngine;
using UnityEngine.UI;

public class Translator : MonoBehaviour
{
    [TextArea]
    public string english;
    void Start()
    {
        if (!Tools.GetInitConfig().IsTurkish)
        {
            Text text = GetComponent<Text>();
            if(text != null)
                text.text = english;
            else
                GetComponent<TextWrapper>().text = english;
        }
    }
}
