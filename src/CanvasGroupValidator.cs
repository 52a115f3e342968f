/*
 * Sets a canvas group's raycast blocking and interactability once at Start from one validator,
 * inverted when ReverseValidator is set; later changes are not picked up.
 */
using UnityEngine;
using UnityEngine.UI;

public class CanvasGroupValidator : MonoBehaviour
{
    public CanvasGroup Group;
    public ContextItemValidator Validator;

    public bool ReverseValidator;

    void Start()
    {
        var validate = Validator.IsValid();

        if (ReverseValidator)
        {
            validate = !validate;
        }
        
        Group.blocksRaycasts = validate;
        Group.interactable = validate;

    }
}
