/*
 * On start, asks the validator once and inverts the answer if asked to. It then either sets the
 * object's active state to match, or destroys the object only when the answer is invalid.
 */
using UnityEngine;

public class DestroyValidator : MonoBehaviour
{
	public bool OnlyDisable = true;
	public bool ReverseValidator;
	public ContextItemValidator Validator;

	private void Start()
	{
		var isValid = Validator.IsValid();
		if (ReverseValidator)
			isValid = !isValid;

		if (OnlyDisable)
			gameObject.SetActive(isValid);
		else if (!isValid)
			Destroy(gameObject);
	}
}
